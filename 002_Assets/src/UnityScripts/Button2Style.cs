/// <summary>
/// A button style enum with one member, NORMAL, at zero.
/// </summary>
public enum Button2Style
{
	NORMAL = 0
}
