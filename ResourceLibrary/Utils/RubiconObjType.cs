namespace ResourceLibrary.Utils
{
    /// <summary>
    /// Kind of object chosen when a new panel is added to the tree.
    /// </summary>
    public enum RubiconObjType
    {
        KD2Std,
        KD2,
        PPK,
        ZDV
    }
}
