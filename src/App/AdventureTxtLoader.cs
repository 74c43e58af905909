/*
 * Loads a localized adventure text sequence from the pack file cache group "Adventure" and passes
 * the decoded UTF-8 XML to AdventureSystem; Initialize clears that group's cache, and
 * SetupDownload runs the load as a coroutine.
 */
using System.Text;
using UberLogger;
using Zenlavan;

namespace App
{
    public class AdventureTxtLoader
	{
        public const string GROUP_ADVENTURE = "Adventure";
		public AdventureTxtLoader () {}


		public static void Initialize()
		{
			var	packFileManager = Singleton<PackFileManager>.GetInstance();
			packFileManager.ClearCacheGroup(GROUP_ADVENTURE);
		}


        static private EnhancedEnumerator loadData(string localizedType, string name)
		{
			var	packFileManager = Singleton<PackFileManager>.GetInstance();
			// The file id joins the language code and the name, so language "ja" with advID "12"
			// gives "ja/Txt_VSequence_12".
			return packFileManager.GetDataFromFileId(GROUP_ADVENTURE, localizedType + "/" + name);
		}


		static private EnhancedEnumerator load (string advID)
		{
			LocalizeManager loc = LocalizeManager.GetInstance();
			AdventureSystem advManager = LocalSystem<AdventureSystem>.Instance;
			string adv_name = string.Format("Txt_VSequence_{0}", advID);
			return CoroutineManager.BeginSerializer()
				.Add(loadData(loc.LanguageCode, adv_name), data => {
					byte[] array = data as byte[];
					// Anything other than a byte array counts as missing: the error is logged and
					// the adventure text is left unchanged.
					if (array == null) {
						DebugLog.PrintError("App", "Not found  {0}", adv_name);
						return null;
					}
					advManager.SetTextFromXml(Encoding.UTF8.GetString(array));
					return null;
				})
				.GetEnumerator();
		} // load ()


		public static EnhancedEnumerator SetupDownload (string advID)
		{
			return CoroutineManager.Coroutine(() => load(advID));
		}
	} // class AdventureTxtLoader
}
