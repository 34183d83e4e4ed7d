/// <summary>
/// Holds one integer constant, inlined into calling code at compile time.
/// </summary>
public class SoundList
{
	public const int ITEM_COIN = 16;
}
