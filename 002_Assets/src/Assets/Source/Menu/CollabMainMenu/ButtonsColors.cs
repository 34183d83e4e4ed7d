/// <summary>
/// Holds one integer constant, which C# copies into each caller when compiled.
/// </summary>
public class ButtonsColors
{
	public const int RedButton = 1;
}
