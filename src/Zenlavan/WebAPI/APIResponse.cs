using System;
using System.Collections;
using LitJson;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// API のレスポンス。サーバの JSON から LitJson で作られる
	/// (result_data は JSON 文字列のまま持ち、GetObject で変換する)
	/// </summary>
	public class APIResponse
	{
		public string result;
		public string result_info;
		public int result_code;
		public string result_data;

		public string session_key;
		public string session_id;
		public string session_id2;

		// CreateAccount
		public string app_id;
		public string gameuser_id;
		public string password;
		public string secret_code;
		public string secure_token;
		public string code;

		public JsonData version_info;
		public string privilege_info;

		public bool isFromJson;		// JSON ファイルプロキシからのレスポンス
		public bool jsonNotFound;	// JSON ファイルが無かった

		/// <summary>
		/// JSON パース用
		/// </summary>
		public APIResponse() {}

		public APIResponse( string result, string result_info, string result_data = null )
		{
			this.result = result;
			this.result_info = result_info;
			this.result_data = result_data;
		}

		/// <summary>
		/// result_data を T に変換する
		/// </summary>
		public T GetObject<T>()
		{
			return string.IsNullOrEmpty( result_data ) ? default( T ) : JsonMapper.ToObject<T>( result_data );
		}

		/// <summary>
		/// result_data を別スレッドで T に変換する。最後の Current が結果
		/// </summary>
		public EnhancedEnumerator GetObjectAsync<T>()
		{
			return getObjectAsync( typeof( T ) ).AsEnhanced();
		}

		private IEnumerator getObjectAsync( Type type )
		{
			var task = string.IsNullOrEmpty( result_data ) ? null : Singleton<JobManager>.GetInstance( true ).AddCreateTaskJsonToObject( type, result_data, null );
			if( task == null ){
				yield return new EndEnumerator( null );
				yield break;
			}
			while( !task.IsCompleted ){
				yield return new CriticalEnumerator();
			}
			yield return new EndEnumerator( task.Object );
		}
	}
}
