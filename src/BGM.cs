public enum BGM
{
    /// <summary>
    /// Set to -1 so the first real track lands on index 0.
    /// </summary>
    NONE = -1,
    ATK,    //index 0
    BASE,   //index 1
    MISSION,//index 2
}
