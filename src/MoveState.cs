/// <summary>
/// 移动状态
/// </summary>
[System.Serializable]
public enum MoveState
{
    /// <summary>
    /// Saved as an int, so reordering members changes values in saved scenes and prefabs.
    /// </summary>
    Free, //等待
    Finish,//完成
    Hole//沉默（上升动画过程）
}
