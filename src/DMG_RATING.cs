/// <summary>
/// Damage ratings NO, GOOD and SUPERB are 0 to 2, and MAX equals their count, 3.
/// </summary>
public enum DMG_RATING
{
    NO,
    GOOD,
    SUPERB,
    MAX,
}
