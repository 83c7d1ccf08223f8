/// <summary>
/// Faction sides: NEUTRAL is 0 and so is the default, then OFFENSE and DEFENSE.
/// </summary>
public enum FACTION
{
    NEUTRAL,
    OFFENSE,
    DEFENSE,
}
