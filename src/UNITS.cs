/// <summary>
/// Unit types; NONE is -1, so real types index arrays from 0.
/// </summary>
public enum UNITS
{
	NONE = -1,
	AIR_APACHE,
	AIR_F15,
	AIR_F16,
}
