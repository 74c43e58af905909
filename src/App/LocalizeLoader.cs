/*
 * Loads the localized texts for the current language code, either from a bundled Resources text
 * asset (SetupBuiltin) or from the Localize pack file group (SetupDownload). Both paths parse each
 * line into a category, an id and a text, group the texts by category, and hand each group to the
 * LocalizeManager's text mapper. Both set bLocalizeLoaded once they finish, even when no text was
 * found, so code waiting on the flag does not stall.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Zenlavan;

namespace App
{
	/// <summary>
	/// 現地化テキストの読み込み。標準搭載分はResources/Localize/&lt;言語&gt;、残りはLocalizeパックの
	/// &lt;言語&gt;/Localize.txt。1行1テキストで「カテゴリ.ID(タブ)テキスト」、改行は\n
	/// </summary>
	public static class LocalizeLoader
	{
		public const string GROUP_LOCALIZE = "Localize";

		/// <summary>読み込みが済んだか(NowLoadingが待つ)</summary>
		public static bool bLocalizeLoaded;

		public static EnhancedEnumerator SetupBuiltin()
		{
			return CoroutineManager.Function( () =>
			{
				// Resources.Load takes the path without an extension, so the asset is found under
				// Localize/ by the bare language code.
				TextAsset asset = Resources.Load<TextAsset>( "Localize/" + LocalizeManager.GetInstance().LanguageCode );
				if( asset != null ) setTexts( asset.text );
				bLocalizeLoaded = true;
				return null;
			} );
		}

		public static EnhancedEnumerator SetupDownload()
		{
			return setupDownload().AsEnhanced();
		}

		private static IEnumerator setupDownload()
		{
			// The pack's steps are passed up so the caller's coroutine drives the load; after the
			// last step, Current holds the file's bytes or null.
			EnhancedEnumerator coroutine = Singleton<PackFileManager>.GetInstance().GetDataFromFileId( GROUP_LOCALIZE, LocalizeManager.GetInstance().LanguageCode + "/Localize.txt" );
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			byte[] data = coroutine.Current as byte[];
			// With no data only an error is logged and the mapper keeps whatever texts it had.
			if( data == null ) DebugLog.PrintError( "App", "Localize not found" );
			else setTexts( Encoding.UTF8.GetString( data ) );
			bLocalizeLoaded = true;
		}

		// カテゴリ毎にまとめてTextMapperへ渡す
		private static void setTexts( string text )
		{
			Dictionary<int, Dictionary<string, string>> categories = new Dictionary<int, Dictionary<string, string>>();
			foreach( string line in text.Split( '\n' ) )
			{
				int tab = line.IndexOf( '\t' );
				int dot = line.IndexOf( '.' );
				int category;
				// A line is skipped unless it has a tab, a dot before that tab and an integer
				// before the dot. For example, "3.title(tab)Hello" gives tab 7, dot 1 and category
				// 3.
				if( tab < 0 || dot < 0 || dot > tab || !int.TryParse( line.Substring( 0, dot ), out category ) ) continue;
				Dictionary<string, string> texts;
				if( !categories.TryGetValue( category, out texts ) ) categories[category] = texts = new Dictionary<string, string>();
				// For that example the key is Substring(2, 5), "title". The trailing '\r' of CRLF
				// files is dropped, the two characters backslash and n become a real line break,
				// and a repeated key keeps its last text.
				texts[line.Substring( dot + 1, tab - dot - 1 )] = line.Substring( tab + 1 ).TrimEnd( '\r' ).Replace( "\\n", "\n" );
			}
			LocalizedTextMapper mapper = LocalizeManager.GetInstance().TextMapper;
			foreach( KeyValuePair<int, Dictionary<string, string>> pair in categories ) mapper.SetCategory( pair.Key, pair.Value );
		}
	}
}
