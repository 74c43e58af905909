/*
 * Serves an API request from a local JSON text instead of the network. The request's API name
 * picks a file, which is read either from a pack group or from a plain file path, depending on the
 * proxy settings. The loaded text becomes the result_data of a successful APIResponse wrapped in
 * an EndEnumerator. Failures come back as code "0" responses rather than exceptions.
 */
using System.Collections;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// <para>APIプロキシ for JSON File</para>
	/// <para>APIProxy_TextFileを継承し実装</para>
	/// <para>事前に設定した場所からJSONファイルを読み込みレスポンスを作成</para>
	/// </summary>
	public class APIProxy_JsonFile : APIProxy_TextFile
	{
		/// <summary>
		/// リクエスト情報と処理FIXを引数に仮想のサーバー通信を行う。コルーチン対応
		/// </summary>
		protected override IEnumerator _StartConnect( APIContext context )
		{
			var request = context != null ? context.Request : null;
			var reqApiName = request != null ? request.APIName : null;

			var setting = Settings.SettingObject.GetInstance().Current.NetworkSetting.ApiProxySetting;

			// A missing context, request or API name all reach here, since the lines above turn
			// each of them into null.
			if( string.IsNullOrEmpty( reqApiName ) ){
				yield return new EndEnumerator( new APIResponse( "0", "api_not_found" ) );
				yield break;
			}

			// 元となるテキストデータを読み込む
			EnhancedEnumerator iterator = setting.UsePackFile ?
				LoadTextFromPackFile( setting.PackGroup, getJsonFilename( request ), setting.TextEncoding ) :
				LoadTextFromFile( setting.JsonDataPath, getJsonFilenameWithExtension( request ), setting.TextEncoding );
			while( iterator.MoveNext() ) yield return null;
			
			// Empty text covers both a read failure (null) and an empty file; jsonNotFound lets
			// callers tell this case apart from api_not_found.
			string loadedText = iterator.Current as string;
			if( string.IsNullOrEmpty( loadedText ) ){
				APIResponse errorResponse = new APIResponse( "0", "file_not_found" );
				errorResponse.jsonNotFound = true;
				yield return new EndEnumerator( errorResponse );
				yield break;
			}
			
			APIResponse response = new APIResponse( "1", string.Empty );
			response.result_data = iterator.Current as string;
			response.isFromJson = true;
			
			yield return new EndEnumerator( response );
		}

		/// <summary>
		/// API名からJSONファイル名を返します。パスは含みません
		/// </summary>
		protected virtual string getJsonFilename( APIRequest request )
		{
			return request != null ? request.APIName : null;
		}

		/// <summary>
		/// API名からJSONファイルを返します。パスも含みます
		/// </summary>
		protected virtual string getJsonFilenameWithExtension( APIRequest request )
		{
			var setting = Settings.SettingObject.GetInstance().Current.NetworkSetting.ApiProxySetting;

			// With FilePath "json", API name "Login" and FileExtension "txt" this gives
			// "json/Login.txt"; an empty extension also drops the dot, giving "json/Login".
			return string.Format( "{0}/{1}{2}{3}",
				setting.FilePath,
				getJsonFilename( request ),
				string.IsNullOrEmpty( setting.FileExtension ) ? string.Empty : ".",
				setting.FileExtension
			);
		}
	}
}
