/// <summary>
/// Only CENTER (1) is named, so the default value 0 matches no member.
/// </summary>
public enum PopupButonLocation
{
	CENTER = 1
}
