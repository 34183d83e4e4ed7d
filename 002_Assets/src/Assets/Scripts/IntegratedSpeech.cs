// The device's speech recognition, which is not available here: it never recognizes.
public class IntegratedSpeech
{
	private static IntegratedSpeech instance;

	public static IntegratedSpeech Instance
	{
		get
		{
			if (instance == null) instance = new IntegratedSpeech();
			return instance;
		}
	}

	public bool Recognizing
	{
		get { return false; }
	}
}
