/// <summary>
/// 圆圈方向
/// </summary>
[System.Serializable]
public enum CircleDirection
{
    /// <summary>
    /// Unity stores this enum by its integer value, so keep the member order fixed.
    /// </summary>
    clockwise, //顺时针
    antiClockwise//逆时针
}
