/// <summary>
/// Armament choices: NONE is -1, so MISSLE_1 through MISSLE_4 run 0 to 3.
/// </summary>
public enum ARMAMENT
{
    NONE = -1,
    MISSLE_1,
    MISSLE_2,
    MISSLE_3,
    MISSLE_4,
}
