/// <summary>
/// Names only 1 and 4, so the default 0 and the values 2 and 3 have no name.
/// </summary>
public enum TiposSonidos
{
	FX_CLICK = 1,
	FX_BLOCK_CLICK = 4
}
