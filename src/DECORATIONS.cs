/// <summary>
/// Decoration kinds: NONE is -1, the kinds run from 0, and MAX equals their count, 9.
/// </summary>
public enum DECORATIONS
{
    NONE = -1,
    CAMP,
    CRANE,
    CONTAINER_A,
    CONTAINER_B,
    CRATE,
    EX_TENT,
    EX_CONTAINER,
    EX_BANNER,
    EX_DISPLAY,
    
    MAX,
}
