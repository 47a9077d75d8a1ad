/// <summary>
/// 移动的方向类型
/// </summary>
[System.Serializable]
public enum moveType
{
    /// <summary>
    /// Unity saves the index, so add new types only at the end.
    /// </summary>
    horizontal,//水平（跑道式）
    vertical,//竖直
    horizontalAndVertical,//水平加垂直
    circular//圆形
}
