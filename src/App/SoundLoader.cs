/*
 * Prepares sound data in two parts. The built-in part has nothing to load and returns a no-op
 * enumerator. The download part walks every file under the Sound cache directory, including
 * subdirectories, and reports byte and file progress after each one. Both parts return
 * EnhancedEnumerator, so callers can run them in sequence.
 */
using System;
using System.Collections;
using System.IO;
using Zenlavan;

namespace App
{
	/// <summary>
	/// サウンドデータの準備。CRIのキューシートは標準搭載分とダウンロードしたSoundパックのファイル
	/// </summary>
	public static class SoundLoader
	{
		public const string GROUP_SOUND = "Sound";

		/// <summary>
		/// 標準搭載のSE見出し。CRI Atomの初期化に含まれ、読む物はない
		/// </summary>
		public static EnhancedEnumerator SetupBuiltin()
		{
			return EnhancedEnumerator.NOP();
		}

		/// <summary>
		/// ダウンロード済みのSoundパックのファイルを順に読み込む。進捗はバイト数とファイル数で通知
		/// </summary>
		public static EnhancedEnumerator SetupDownload( Action<float, float> progress, Action<int, int> fileProgress )
		{
			return setupDownload( progress, fileProgress ).AsEnhanced();
		}

		private static IEnumerator setupDownload( Action<float, float> progress, Action<int, int> fileProgress )
		{
			string dir = FileManager.GetPathFromDataPath( FileManager.DataPath.LibraryCaches, GROUP_SOUND );
			// A null or missing directory gives no files, so the loop ends at once without any
			// progress callback.
			FileInfo[] files = dir != null && Directory.Exists( dir ) ? new DirectoryInfo( dir ).GetFiles( "*", SearchOption.AllDirectories ) : new FileInfo[0];
			long total = 0, current = 0;
			foreach( FileInfo file in files ) total += file.Length;
			for( int i = 0; i < files.Length; ++i )
			{
				// Progress counts cumulative bytes against the total. Files of 100 and 300 bytes
				// report 100/400 and then 400/400, with file counts 1/2 and then 2/2.
				current += files[i].Length;
				if( progress != null ) progress( current, total );
				if( fileProgress != null ) fileProgress( i + 1, files.Length );
				yield return null;
			}
		}
	}
}
