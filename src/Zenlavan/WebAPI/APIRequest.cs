/*
 * Describes one API call: its name, protocol, timeout use and a string parameter table that
 * InitParam fills from the given APIParam list, plus where the form to send comes from and who
 * handles the reply. The notifiers come either as interfaces or as BindFunction objects, and when
 * both are set the interface wins. APIContext calls CallResponseNotification and falls back to its
 * default handler when that returns null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// API のリクエスト情報 (API 名とパラメータ、送受信時の通知先)
	/// </summary>
	public class APIRequest : IEnumerable<KeyValuePair<string, string>>
	{
		private Dictionary<string, string> _params = new Dictionary<string, string>();	// 追加順に列挙される
		private APIParam[] _paramList;
		private IAPIRequestNotification _requestNotification;
		private IAPIResponseNotification _responseNotification;
		private BindFunction _requestBind;
		private BindFunction _responseBind;

		public string APIName { get; private set; }
		public Protocol Protocol { get; private set; }
		public bool IsUseTimeout { get; private set; }
		public bool IsDataDump { get; set; }

		public APIRequest( string apiName, APIParam[] paramList, Protocol protocol, bool isEnableTimeout,
			IAPIRequestNotification requestNotification, IAPIResponseNotification responseNotification, int dummy )
		{
			APIName = apiName;
			_paramList = paramList;
			Protocol = protocol;
			IsUseTimeout = isEnableTimeout;
			_requestNotification = requestNotification;
			_responseNotification = responseNotification;
			// InitParam is virtual and runs here, before any derived constructor body, so an
			// override sees derived fields set only by their initializers.
			InitParam();
		}

		public APIRequest( string apiName, APIParam[] paramList,
			IAPIRequestNotification requestNotification, IAPIResponseNotification responseNotification, int dummy = 0 )
			: this( apiName, paramList, Protocol.Default, true, requestNotification, responseNotification, dummy ) {}

		public APIRequest( string apiName, APIParam[] paramList, BindFunction requestNotification, BindFunction responseNotification )
			: this( apiName, paramList, Protocol.Default, true, null, null, 0 )
		{
			_requestBind = requestNotification;
			_responseBind = responseNotification;
		}

		/// <summary>
		/// パラメータを初期化する (コンストラクタから呼ばれる)。派生クラスは base を呼んでから追加する
		/// </summary>
		public virtual bool InitParam()
		{
			if( _paramList != null ){
				foreach( var param in _paramList ){
					SetParam( param.Key, param.Value );
				}
			}
			return true;
		}

		/// <summary>
		/// パラメータをセットする。null はキーだけ残し、送信時に省かれる (session_id などは送信時に補われる)
		/// </summary>
		public void SetParam( string key, object value, bool overwrite = true )
		{
			if( !overwrite && _params.ContainsKey( key ) ) return;
			// The invariant culture keeps numbers the same on every device, so 1.5 is stored as
			// "1.5"; with overwrite false an existing key is kept even when its value is null.
			_params[key] = ( value == null ) ? null : System.Convert.ToString( value, CultureInfo.InvariantCulture );
		}

		public Dictionary<string, string> GetParams()
		{
			// Returns the live table, so changes made through it change this request's parameters.
			return _params;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _params.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// リクエスト通知からフォームを作る。通知先が無ければ null
		/// </summary>
		public WWWForm CallRequestNotification( SessionData sessionData, StringBuilder outDebugLog )
		{
			if( _requestNotification != null ){
				return _requestNotification.RequestNotifyHandler( this, sessionData, outDebugLog );
			}
			// A bind function whose result is not a WWWForm yields null, as does having no
			// notifier at all.
			return ( _requestBind != null ) ? _requestBind.Call( this, sessionData, outDebugLog ) as WWWForm : null;
		}

		/// <summary>
		/// レスポンス通知を呼ぶ。null ならデフォルトの通知に任せる
		/// </summary>
		public EnhancedEnumerator CallResponseNotification( APIContext context )
		{
			if( _responseNotification != null ){
				return _responseNotification.ResponseNotifyHandler( APIName, context );
			}
			var ret = ( _responseBind != null ) ? _responseBind.Call( APIName, context ) as IEnumerator : null;
			return ( ret != null ) ? ret.AsEnhanced() : null;
		}
	}
}
