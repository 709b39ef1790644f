/// <summary>
/// Holds the current language code; created on first use so it also works outside play mode.
/// </summary>
public class LocalisationManager
{
	static LocalisationManager instance;

	public static LocalisationManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LocalisationManager();
			}
			return instance;
		}
	}

	public string language = "en";

	public void SwitchLanguage(string code)
	{
		language = code;
	}
}
