namespace language
{
	/// <summary>
	/// Saved as its number; 1, English, is LanguageManager's default.
	/// </summary>
	public enum Language
	{
		Vietnamese = 0,
		English = 1,
	}
}
