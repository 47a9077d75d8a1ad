/*
 * Keeps the player's progress in a GameData object and saves it as XML under
 * Application.persistentDataPath. That progress covers per-level best times, completion and lock
 * state, win and loss counts, a first-run flag and the tilt calibration. Awake builds defaults
 * sized to the level scenes, merges any saved file over them, recomputes locks and saves. Later
 * saves happen on returning to the Menu scene and on quit. The getters and setters used by other
 * scripts change only memory until the next save. Both the save and load paths pass through
 * XmlSerializer and an XML string held in _data.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

[System.Serializable]
public partial class MiscData
{
    public int totalFailures = 0;
    public int totalSuccesses = 0;
    public bool firstTimePlaying = true;
    /// <summary>
    /// Identity by default, so readings are unadjusted until SetCustomCalibration stores a
    /// rotation.
    /// </summary>
    public Quaternion calibrationRoation = Quaternion.identity;
}

[System.Serializable]
public partial class LevelData
{
    public int index;
    /// <summary>
    /// -1 marks a level with no recorded time, which UpdateBestTime checks for.
    /// </summary>
    public float bestTime = -1;
    public bool isLocked = true;
    public bool completed;
}

[System.Serializable]
public partial class GameData
{
    public MiscData _Misc;
    public LevelData [] _levelObjects;

    /// <summary>
    /// Private, so XmlSerializer neither writes nor reads it.
    /// </summary>
    bool isRunning = false; 

    /// <summary>
    /// Gives each level a default entry with its index set, so the array holds lvlCount non-null
    /// entries before any saved data is merged in.
    /// </summary>
    public GameData(int lvlCount) {
        if (!isRunning) {
            _Misc = new MiscData();
            isRunning = true;
        }
        
        _levelObjects = new LevelData[lvlCount];
        for (int i = 0; i < lvlCount; i++)
        {

            _levelObjects[i] = new LevelData();
                _levelObjects[i].index = i;

        }
    }

    /// <summary>
    /// XmlSerializer uses this parameterless constructor and then fills _levelObjects from the XML.
    /// </summary>
    public GameData() {
        if (!isRunning) {
            _Misc = new MiscData();
            isRunning = true;
        }
    }

}

[System.Serializable]
public partial class ExternalGameData : MonoBehaviour
{
    [HideInInspector]
    public GameController gameControllerScript;
    [HideInInspector]
    public int lvlCount;
    string _FileLocation, _FileName = "GameData.xml";
	public GameData myData;
    string _data;

    /// <summary>
    /// Lets the first OnLevelWasLoaded callback pass without saving.
    /// </summary>
    bool dontUpdateData = true;

    public virtual void Awake()
    {
        gameControllerScript = (GameController)GetComponent(typeof(GameController));
        // An instance whose GameController is being destroyed neither loads nor saves.
        if (gameControllerScript.beingDestroyed == false)
        {
            // Counts every scene not listed in nonLevelScenes as a level.
            lvlCount = Application.levelCount - gameControllerScript.nonLevelScenes.Length;
            _FileLocation = Application.persistentDataPath;

            myData = new GameData(lvlCount);

            LoadData(true);
            SetLockedLevels();

            // The stored flag is handed over before being cleared and saved, so the next launch
            // reads false.
            gameControllerScript.isFirstTimePlaying = myData._Misc.firstTimePlaying;

            myData._Misc.firstTimePlaying = false;

            SaveData();
        }
    }

    public virtual void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName == "LevelSelect")
        {
            SetLockedLevels();
        }

        if (dontUpdateData)
        {
            dontUpdateData = false;
        }

        else
        {
            if (Application.loadedLevelName == "Menu")
            {
                SaveData();
            }
        }
    }

    public virtual void OnApplicationQuit()
    {

        SaveData();

    }

    /// <summary>
    /// Walks down from the last level. Everything above the highest completed level stays locked,
    /// except the three levels after it. Everything at or below it is unlocked. Example: with 10
    /// levels and level 4 the highest completed, levels 0 to 7 end unlocked and 8 and 9 locked.
    /// </summary>
    public virtual void SetLockedLevels()
    {
        int _levelBound = -1;

        for (int i = (lvlCount - 1); i > -1; i--)
        {
            if (myData._levelObjects[i].completed == true)
            {
                if (_levelBound == -1)
                {
                    _levelBound = i;
                    if ((i + 1) < lvlCount)
                    {
                        myData._levelObjects[i + 1].isLocked = false;
                        if ((i + 2) < lvlCount)
                        {
                            myData._levelObjects[i + 2].isLocked = false;
                            if ((i + 3) < lvlCount)
                                myData._levelObjects[i + 3].isLocked = false;
                        }
                    }

                }
            }

            if (_levelBound != -1)
            {
                myData._levelObjects[i].isLocked = false;
            }
            else
            {
                myData._levelObjects[i].isLocked = true;
            }
        }

        // The first four levels are open regardless of progress.
        myData._levelObjects[0].isLocked = false;
        myData._levelObjects[1].isLocked = false;
        myData._levelObjects[2].isLocked = false;
        myData._levelObjects[3].isLocked = false;
    }

    public virtual void UpdateBestTime(int index, float time)
    {
        Debug.Log("External data handler recieved finish time of " + time.ToString("F1") + " for level with index " + index);

        float currentBestTime = myData._levelObjects[index].bestTime;
        // Example: with a stored -1, a time of 42.3 is kept; a later 45.0 leaves 42.3 in place.
        if (currentBestTime == -1 || time < currentBestTime)
            myData._levelObjects[index].bestTime = time;
    }

    public virtual float GetBestTime(int index)
    {
        return myData._levelObjects[index].bestTime;
    }


    public virtual void SetLevelComplete(int index)
    {
        myData._levelObjects[index].completed = true;
    }

    public virtual Quaternion GetCustomCalibration() {
        return myData._Misc.calibrationRoation;
    }

    public virtual void SetCustomCalibration(Vector3 cal) {
        // Builds the rotation that carries the captured reading onto (0,0,-1), so that pose then
        // reads as (0,0,-1) after BallMovement.AdjustCalibration.
        Quaternion calRot = Quaternion.FromToRotation(cal, new Vector3(0,0,-1));
        myData._Misc.calibrationRoation = calRot;
    }

    public virtual void UpdateMiscData(int win, int loss)
    {
        // Adds to the running totals rather than replacing them.
        myData._Misc.totalSuccesses += win;
        myData._Misc.totalFailures += loss;
    }

    public virtual void UpdateMiscData(bool firstTime)
    {
        myData._Misc.firstTimePlaying = firstTime;

    }

    public virtual LevelData GetLvlData(int index)
    {
        return myData._levelObjects[index];
    }



    public virtual void ResetData()
    {
        // Deleting the file first makes LoadData's LoadXML write the fresh defaults back out, so
        // memory and disk both return to defaults.
        FileInfo _file = new FileInfo(_FileLocation + "/" + _FileName);

        if (_file.Exists)
        {
            _file.Delete();
        }

        myData = new GameData(lvlCount);
        LoadData();

    }

    public virtual void SaveData()
    {
        Debug.Log("Saving");
        _data = SerializeObject(myData);
        CreateXML();
    }

    public virtual void FillDataGaps(GameData unfilledData)
    {
        // Example: if the file holds 8 levels and lvlCount is now 10, levels 8 and 9 keep their
        // new defaults, and saved entries beyond lvlCount are ignored.
        if (unfilledData._Misc != null)
            myData._Misc = unfilledData._Misc;

        for (int i = (lvlCount - 1); i > -1; i--)
            if (i < unfilledData._levelObjects.Length)
                if (unfilledData._levelObjects[i] != null)
                    myData._levelObjects[i] = unfilledData._levelObjects[i];
    }

    public virtual void LoadData()
    {

        LoadXML();

        if (_data.ToString() != string.Empty)
        {
            // Replaces myData wholesale with the file's contents, whereas LoadData(true) merges
            // them over the defaults.
            myData = (GameData)DeserializeObject(_data);
        }
    }

    public virtual void LoadData(bool fill)
    {
        // Does nothing when fill is false.
        if (fill)
        {
            LoadXML();

            if (_data.ToString() != string.Empty)
            {
                FillDataGaps((GameData)DeserializeObject(_data));
            }
        }
    }

    public virtual void CreateXML()
    {
        StreamWriter writer;
        FileInfo t = new FileInfo(_FileLocation + "/" + _FileName);
        // Either way the file is rewritten from scratch with the whole of _data.
        if (!t.Exists)
        {
            writer = t.CreateText();
            Debug.Log("New file created");
        }
        else
        {
            t.Delete();
            writer = t.CreateText();
        }

        writer.Write(_data);
        writer.Close();

        Debug.Log("File written.");
    }

    public virtual void LoadXML()
    {
        if (File.Exists(_FileLocation + "/" + _FileName))
        {


            StreamReader r = File.OpenText(_FileLocation + "/" + _FileName);
            string _info = r.ReadToEnd();
            r.Close();

            _data = _info;
            Debug.Log("File Read");

        }
        else
        {
            Debug.Log("XML file does not exist!");
            // With no file, the current in-memory data is saved, which also sets _data, so the
            // caller then deserializes that same data.
            SaveData();

        }
    }
    public virtual string UTF8ByteArrayToString(byte[] characters)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        string constructedString = encoding.GetString(characters);
        return (constructedString);
    }

    public virtual byte[] StringToUTF8ByteArray(String pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] byteArray = encoding.GetBytes(pXmlString);
        return byteArray;
    }

    public virtual string SerializeObject(object pObject)
    {
        String XmlizedString = null;
        MemoryStream memoryStream = new MemoryStream();
        // The serializer is built for GameData, so pObject must be a GameData.
        XmlSerializer xs = new XmlSerializer(typeof(GameData));
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xs.Serialize(xmlTextWriter, pObject);
        memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
        XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
        return XmlizedString;
    }

    public virtual object DeserializeObject(String pXmlizedString)
    {
        XmlSerializer xs = new XmlSerializer(typeof(GameData));
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
        XmlTextReader xmlTextReader = new XmlTextReader(memoryStream);
        // A null resolver stops external DTDs or entities from being fetched, and Significant
        // drops whitespace that carries no content.
        xmlTextReader.XmlResolver = null;
        xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
        xmlTextReader.Normalization = true;
        return xs.Deserialize(xmlTextReader);
    }

}
