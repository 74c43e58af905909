namespace Zenlavan
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;


	/// <summary>
	/// WWW / Resources リリース差分吸収用
	/// </summary>
	public class WWWResources : IDisposable
	{
		/// <summary>
		/// Stays null in Resources mode, and Dispose sets it back to null.
		/// </summary>
		protected WWW _www;
		protected bool _resources;
		protected byte[] _resourcesBytes;
		/// <summary>
		/// Set when a Resources load yields no TextAsset; error then reports it, and
		/// getResourcesTextAsset stops trying again.
		/// </summary>
		protected bool _nullTextAsset;
		protected TextAsset _resourcesTextAsset;
		protected ResourceRequest _resourcesRequest;
		protected string _url;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WWWResources(string url)
		{
			url = initialize(url);
			if (false == _resources) {
				_www = new WWW(url);
			}
		}


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WWWResources(string url, WWWForm form)
		{
			url = initialize(url);
			if (false == _resources) {
				_www = new WWW(url, form);
			}
		}


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WWWResources(string url, byte[] postData)
		{
			url = initialize(url);
			if (false == _resources) {
				_www = new WWW(url, postData);
			}
		}


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WWWResources(string url, byte[] postData, Dictionary<string, string> headers)
		{
			url = initialize(url);
			if (false == _resources) {
				_www = new WWW(url, postData, headers);
			}
		}


		/// <summary>
		/// ロード完了したか
		/// </summary>
		public bool isDone {
			get {
				if (_resources) {
					if (null == _resourcesRequest) {
						return true;
					} else {
						return _resourcesRequest.isDone;
					}
				} else {
					if (null == _www) {
						return true;
					} else {
						return _www.isDone;
					}
				}
			}
		}


		/// <summary>
		/// エラーメッセージ
		/// </summary>
		public string error {
			get {
				if (_resources) {
					// Called first so that a finished async load that produced no TextAsset sets
					// _nullTextAsset before the checks below; while the load is still running, the
					// result is an empty string.
					getResourcesTextAsset();
				}
				if (_nullTextAsset) {
					return "TextAsset is null";
				} else if (_resources) {
					return string.Empty;
				} else if (null == _www) {
					return string.Empty;
				} else {
					return _www.error;
				}
			}
		}


		/// <summary>
		/// データサイズ
		/// </summary>
		public int size {
			get {
				if (_resources) {
					byte[] bytes =  getResourcesBytes();
					return (null != bytes) ? bytes.Length : 0;
				} else if (null == _www) {
					return 0;
				} else {
					return _www.size;
				}
			}
		}


		/// <summary>
		/// バイナリデータを取得
		/// </summary>
		public byte[] bytes {
			get {
				if (_resources) {
					return getResourcesBytes();
				} else if (null == _www) {
					return null;
				} else {
					return _www.bytes;
				}
			}
		}


		/// <summary>
		/// ダウンロード済みのデータ割合を返す
		/// </summary>
		public float progress {
			get {
				if (_resources) {
					if (null != _resourcesRequest) {
						return _resourcesRequest.progress;
					}
				} else {
					if (null != _www) {
						return _www.progress;
					}
				}
				// Reached for a synchronous Resources load, which has no request to report
				// progress on, and after Dispose.
				return 0.0f;
			}
		}


		/// <summary>
		///取得したバイナリデータをテキストで取得する
		/// </summary>
		public string text {
			get {
				if (_resources) {
					TextAsset asset = getResourcesTextAsset();
					if (null != asset) {
						return asset.text;
					}
				} else {
					if (null != _www) {
						return _www.text;
					}
				}
				return string.Empty;
			}
		}


		/// <summary>
		/// url
		/// </summary>
		public string url {
			get {
				return _url;
			}
		}


		/// <summary>
		/// www
		/// </summary>
		public WWW www {
			get {
				return _www;
			}
		}


		/// <summary>
		/// 初期化
		/// </summary>
		private string initialize(string url)
		{
			// URL化
			_url = url;
			url = url.Replace("\\", "/");

			// URL解析
			bool resources_async = url.StartsWith("resources_async://");
			if ((resources_async) || (url.StartsWith("resources://"))) {
				// Resources
				_resources = true;
				// A query part is cut off before the asset path is taken.
				int i = url.IndexOf('?');
				if (0 <= i) {
					url = url.Substring(0, i);
				}
				if (resources_async) {
					_resourcesRequest = Resources.LoadAsync<TextAsset>(url.Substring(18));
					if (null == _resourcesRequest) {
						_nullTextAsset = true;
					}
				} else {
					_resourcesTextAsset = Resources.Load<TextAsset>(url.Substring(12));
					if (null == _resourcesTextAsset) {
						_nullTextAsset = true;
					}
				}
				return null;
			} else {
				// WWW
				bool isWebURL = url.Contains("://");
				if ((false == isWebURL) || (url.StartsWith("jar:file://")) || (url.StartsWith("file://"))) {
					int i = url.IndexOf('?');
					if (0 <= i) {
						url = url.Substring(0, i);
					}
				}
				_resources = false;
				return (isWebURL) ? url : ("file://" + url);
			}
		}


		/// <summary>
		/// ファイナライザ
		/// </summary>
		~WWWResources()
		{
			Dispose(false);
		}


		/// <summary>
		/// インスタンス破棄
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}


		/// <summary>
		/// インスタンス破棄
		/// </summary>
		public virtual void Dispose(bool disposeManagedResources)
		{
			if (_www != null) {
				_www.Dispose();
				_www = null;
			}
			_resourcesRequest = null;
			_resourcesBytes = null;
			_resourcesTextAsset = null;
		}


		/// <summary>
		/// Resourcesのバイナリを取得する
		/// </summary>
		protected byte[] getResourcesBytes()
		{
			// Bytes are read from the asset once and then served from the cache.
			if (_resourcesBytes != null) {
				return _resourcesBytes;
			}
			TextAsset asset = getResourcesTextAsset();
			if (null == asset) {
				return null;
			}
			return _resourcesBytes = asset.bytes;
		}


		/// <summary>
		/// Resourcesのテキストアセットを取得する
		/// </summary>
		protected TextAsset getResourcesTextAsset()
		{
			if (null != _resourcesTextAsset) {
				return _resourcesTextAsset;
			}
			if ((_nullTextAsset) || (null == _resourcesRequest)) {
				return null;
			}
			// An unfinished async load returns null without marking failure, so later calls check
			// again.
			if (false == _resourcesRequest.isDone) {
				return null;
			}
			_resourcesTextAsset = _resourcesRequest.asset as TextAsset;
			if (null == _resourcesTextAsset) {
				_nullTextAsset = true;
				return null;
			}
			return _resourcesTextAsset;
		}
	}
}
