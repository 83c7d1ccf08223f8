/// <summary>
/// Unit categories; NONE is -1, then land and air from 0.
/// </summary>
public enum UNIT_CATEGORY
{
	NONE = -1,
	LAND,
	AIR,
}
