namespace SymeTro
{
    /// <summary>
    /// 当前工具
    /// </summary>
    public enum MT_Tool
    {
        PEN,
        COLOR_PICKER,
        SPRAYER
    }
}
