/// <summary>
/// Holds the sound kind enum, whose single member Cuenta has the value 7.
/// </summary>
public class InfoSonido
{
	public enum TipoSonido
	{
		Cuenta = 7
	}
}
