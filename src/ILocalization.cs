/// <summary>
/// A current language name and a lookup of text by key.
/// </summary>
public interface ILocalization {
	string currentLanguage { get; }
	string Get(string key);
}
