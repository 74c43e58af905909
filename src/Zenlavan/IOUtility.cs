using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Settings;

namespace Zenlavan
{
	/// <summary>
	/// Keyword replacement and small file helpers
	/// </summary>
	public static class IOUtility
	{
		/// <summary>
		/// Replaces the setting keywords (global list, then the current environment's list);
		/// exKeyword answers keywords that neither list knows
		/// </summary>
		public static string ReplaceSettingKeyword( string text, Func<string, string> exKeyword = null )
		{
			SettingObject setting = SettingObject.GetInstance();
			List<KeywordData> envKeywords = setting.Current != null ? setting.Current.KeywordSetting.List : null;
			return setting.KeywordSetting.replace( text, envKeywords, exKeyword, 0, string.Empty );
		}

		/// <summary>
		/// As ReplaceSettingKeyword, and also the file keywords &lt;doc&gt;, &lt;lib&gt;, &lt;tmp&gt;, &lt;str&gt;
		/// </summary>
		public static string ReplaceSettingKeywordURL( string url, Func<string, string> exKeyword = null )
		{
			return ReplaceSettingKeyword( url, key =>
			{
				string val = exKeyword != null ? exKeyword( key ) : null;
				if( val == null )
				{
					val = FileManager.GetFileKeyword( key );
					if( val != null ) val = val.Replace( '\\', '/' );
				}
				return val;
			} );
		}

		// 0 when the file is missing
		public static int GetFileSize( string path )
		{
			FileInfo info = new FileInfo( path );
			return info.Exists ? (int)info.Length : 0;
		}

		// Files of dir matching pattern (all when null), less those named in excludes
		public static FileInfo[] GetDirectoryFiles( DirectoryInfo dir, string pattern, string[] excludes )
		{
			FileInfo[] files = dir.GetFiles( pattern ?? "*" );
			if( excludes == null ) return files;
			return Array.FindAll( files, f => Array.IndexOf( excludes, f.Name ) < 0 );
		}

		/// <summary>
		/// Opens, reads whole and closes the file; ends with its bytes, or null on failure
		/// </summary>
		public static EnhancedEnumerator OpenReadCloseFileAsync( FileHandle file )
		{
			return _OpenReadCloseFileAsync( file ).AsEnhanced();
		}

		private static IEnumerator _OpenReadCloseFileAsync( FileHandle file )
		{
			byte[] bytes = null;
			EnhancedEnumerator coroutine = file.OpenAsync( FileHandle.Access.ReadOnly );
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			bool? opened = coroutine.Current as bool?;
			if( opened ?? false )
			{
				coroutine = file.ReadAsync();
				while( coroutine.MoveNext() ) yield return coroutine.Current;
				bytes = coroutine.Current as byte[];
			}
			coroutine = file.CloseAsync();
			while( coroutine.MoveNext() ) yield return coroutine.Current;
			yield return new EndEnumerator( bytes );
		}
	}
}
