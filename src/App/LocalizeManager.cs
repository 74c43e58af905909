/*
 * Holds the current language code, "ja" until set, and one text mapper that is created with the
 * manager and never replaced.
 */
using Zenlavan;

namespace App
{
	public class LocalizeManager : Singleton<LocalizeManager>, ISingleton
	{
		public string LanguageCode
		{
			get { return _languageCode; }
			set { _languageCode = value; }
		}
		public LocalizedTextMapper TextMapper
		{
			get { return _textMapper; }
		}

		readonly LocalizedTextMapper _textMapper = new LocalizedTextMapper();

		string _languageCode = "ja";
	}
}
