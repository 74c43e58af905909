/*
 * Keeps a registry of master-data access objects, keyed by a name that defaults to the object's
 * type full name, and runs coroutines that fetch newer data from the Web API or load it from a
 * local file. Objects must be registered first through EntryAccessObject or
 * EntryAccessObjectWithType, because GetMasterData, LoadMasterData and ClearMasterData find their
 * entry by the same key. A fetch sends the accessor's version, waits for the API call, and hands
 * the response to a caller callback or to the accessor's processing. When the entry also supplies
 * file info, that processing is wrapped in cache fetching, file saving and cache flushing. The
 * manager doubles as the default IBinaryConverter, turning objects into bytes and back through
 * JobManager tasks that it polls until they complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Object = System.Object;
using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;
using GetMasterDataRequest = Zenlavan.WebAPI.Request.GetMasterDataRequest;

namespace Zenlavan
{
	/// <summary>
	/// マスタデータ管理
	/// </summary>
	public class MasterDataManager : Singleton<MasterDataManager>, IBinaryConverter, ISingleton
	{
		#region Enum Define

		#endregion

		#region Constants

		/// <summary>
		/// One registry entry holding the same registered object three ways: as accessor, as file
		/// info (null when it does not implement IMasterDataFileInfo) and as itself.
		/// </summary>
		private class MasterDataInfo
		{
			public IMasterDataAccess accessor;
			public IMasterDataFileInfo fileinfo;
			public Object instance;
		}
		#endregion

		#region Member

		//マスタデーターの管理を行う辞書
		Dictionary<string, MasterDataInfo> _manageRoot = new Dictionary<string, MasterDataInfo> ();
		#endregion

		#region Events & Delegate

		#endregion

		#region Serialize

		#endregion

		#region Properties

		#endregion

		#region Unity Events

		#endregion

		#region Public Methods(including Coroutine)

		public MasterDataManager ()
		{
			//empty
		}

		/// <summary>
		/// These explicit interface members let the manager be passed as the converter whenever
		/// callers give none; they only wrap the private coroutines below.
		/// </summary>
		EnhancedEnumerator IBinaryConverter.ObjectToBinary (Object obj)
		{
			return _ObjectToBinary (obj).AsEnhanced ();
		}

		EnhancedEnumerator IBinaryConverter.BinaryToObject (byte[] binary)
		{
			return _BinaryToObject (binary).AsEnhanced ();
		}

		/// <summary>
		/// Registers under key, or under the object's type full name when key is null or empty,
		/// which is the key that the typed and WithType lookups compute. It returns false for a
		/// null object or one not implementing IMasterDataAccess. A duplicate key keeps the first
		/// entry, logs a warning and still returns true.
		/// </summary>
		public bool EntryAccessObject (string key, Object accessObject)
		{
			var access_object = accessObject as IMasterDataAccess;
			if (accessObject == null) {
				return false;
			}

			if (string.IsNullOrEmpty (key)) {
				key = accessObject.GetType ().FullName;
			}

			if (access_object == null) {
				DebugLog.PrintErrorZenlavan ("`{0} is not implement IMasterDataAccess", accessObject.GetType ());
				return false;
			}

			if (_manageRoot.ContainsKey (key)) {
				DebugLog.PrintWarningZenlavan ("`{0}` already exists", key);
				return true;
			}

			var info = new MasterDataInfo ();
			info.instance = accessObject;
			info.accessor = accessObject as IMasterDataAccess;
			// fileinfo may be null; fetches then skip file caching, and loads end without reading
			// anything.
			info.fileinfo = accessObject as IMasterDataFileInfo;

			_manageRoot [key] = info;
			return true;
		}

		public bool EntryAccessObject (Object accessObject)
		{
			return EntryAccessObject (null, accessObject);
		}

		/// <summary>
		/// The key is checked before creating an instance, so an already registered type is not
		/// instantiated again; Activator.CreateInstance needs a public parameterless constructor.
		/// </summary>
		public bool EntryAccessObjectWithType (Type accessObjectType)
		{
			if (accessObjectType == null) {
				return false;
			}

			if (_manageRoot.ContainsKey (accessObjectType.FullName)) {
				return true;
			}

			return EntryAccessObject (Activator.CreateInstance (accessObjectType));
		}

		/// <summary>
		/// Returns null for an empty key or a missing entry, logging a warning only in the missing
		/// case.
		/// </summary>
		public Object GetAccessObject (string key)
		{
			if (string.IsNullOrEmpty (key)) {
				return null;
			}

			MasterDataInfo info;
			if (!_manageRoot.TryGetValue (key, out info)) {
				DebugLog.PrintWarningZenlavan ("`{0}` not found", key);
				return null;
			}

			return info.instance;
		}

		/// <summary>
		/// key defaults to TObject's full name, so a type registered without an explicit key can be
		/// found by type alone. A missing entry and an entry of another type both give null plus an
		/// error log.
		/// </summary>
		public TObject GetAccessObject<TObject> (string key = null) where TObject : class
		{
			string name = typeof(TObject).FullName;
			if (string.IsNullOrEmpty (key)) {
				key = name;
			}

			var accessObj = GetAccessObject (key) as TObject;
			if (accessObj == null) {
				DebugLog.PrintErrorZenlavan ("`{0}` not found [ type : {1} ]", key, name);
			}

			return accessObj;
		}

		public Object GetAccessObjectWithType (Type accessObjectType)
		{
			return accessObjectType != null ? GetAccessObject (accessObjectType.FullName) : null;
		}

		public bool GetInterface (string key, out IMasterDataAccess accessor)
		{
			accessor = null;
			if (string.IsNullOrEmpty (key)) {
				return false;
			}

			MasterDataInfo info;
			if (!_manageRoot.TryGetValue (key, out info)) {
				return false;
			}

			accessor = info.accessor;
			return true;
		}

		/// <summary>
		/// Returns true whenever the key exists, even when the entry's file info is null, so
		/// callers must still check the out value.
		/// </summary>
		public bool GetInterface (string key, out IMasterDataFileInfo fileinfo)
		{
			fileinfo = null;
			if (string.IsNullOrEmpty (key)) {
				return false;
			}

			MasterDataInfo info;
			if (!_manageRoot.TryGetValue (key, out info)) {
				return false;
			}

			fileinfo = info.fileinfo;
			return true;
		}

		#region public Get

		//マスタデータを取得
		public EnhancedEnumerator GetMasterDataWithType (
			Type type, GetMasterDataRequest request, Func<Object[], Object, EnhancedEnumerator> func, Object funcArg, IBinaryConverter iConverter = null,
			Func<APIResponse, IBinaryConverter, IMasterDataAccess, IMasterDataFileInfo, EnhancedEnumerator> completeCB = null)
		{
			return _GetMasterData (type != null ? type.FullName : null, request, func, funcArg, iConverter, completeCB).AsEnhanced ();
		}
		public EnhancedEnumerator GetMasterData (
			string key, GetMasterDataRequest request, Func<Object[], Object, EnhancedEnumerator> func, Object funcArg, IBinaryConverter iConverter = null,
			Func<APIResponse, IBinaryConverter, IMasterDataAccess, IMasterDataFileInfo, EnhancedEnumerator> completeCB = null)
		{
			return _GetMasterData (key, request, func, funcArg, iConverter, completeCB).AsEnhanced ();
		}
		/// <summary>
		/// Sends the accessor's current version, waits for the API, then hands the response either
		/// to completeCB alone or, for an empty result_info, to the decode-and-process path with
		/// file saving on success. OnGetMasterData runs for any registered entry. The coroutine
		/// ends with the entry's instance, or with null for an unknown key. A null request stops at
		/// once without any EndEnumerator.
		/// </summary>
		protected IEnumerator _GetMasterData (string key,
		                                      GetMasterDataRequest request,
		                                      Func<Object[], Object, EnhancedEnumerator> func,
		                                      Object funcArg,
		                                      IBinaryConverter iConverter,
		                                      Func<APIResponse, IBinaryConverter, IMasterDataAccess, IMasterDataFileInfo, EnhancedEnumerator> completeCB)
		{
			bool updateFromAPI = false;
			bool sameVersion = false;
			bool isCompleteCB = false;

			MasterDataInfo info = null;
			Object resultInstance = null;

			if (request == null) {
				DebugLog.PrintErrorZenlavan ("GetMasterDataRequest is null");
				yield break;
			} else {
				if (!getMasterDataInfo (key, out info)) {
					DebugLog.PrintErrorZenlavan ("`{0} ` : master data object not found", key);
				} else {
					bool islist;

					// The accessor supplies the version and decides whether this is a list
					// request; islist also selects the response type and processing method below.
					var version = info.accessor.GetVersion (out islist);
					if (islist) {
						request.SetParam ("list", version);
					} else {
						request.SetParam ("version", version);
					}
					request.IsDataDump = false;

					var proxy = info.accessor.UseProxyType;
					var iterator = APICallInterface.EntryRequestCoroutine (request, null, proxy);
					// Steps of the API coroutine are relayed as plain null yields, so only its
					// final Current is used, read as the response.
					while (iterator.MoveNext ()) {
						yield return null;
					}

					var response = iterator.Current as APIResponse;
					// With no response, the instance is reported unchanged and updateFromAPI stays
					// false.
					if (response == null) {
						resultInstance = info.instance;
					} else {
						// The same converter is passed to completeCB, to the cache fetch and to
						// the file save.
						iConverter = iConverter ?? this;

						//完了コールバックが存在する場合は完了コールバックだけ

						if (completeCB != null) {
							// completeCB replaces all parsing, processing and saving below;
							// isCompleteCB tells OnGetMasterData which path ran.
							var coroutine = completeCB (response, iConverter, info.accessor, info.fileinfo);
							while (coroutine.MoveNext ()) {
								yield return coroutine.Current;
							}

							resultInstance = info.instance;
							isCompleteCB = true;
						} else {
							var issuccess = false;

							// Only an empty result_info runs processing; any other value,
							// including same_version, leaves issuccess false, so nothing is saved.
							switch (response.result_info) {
								case "":
									//ここから通常

									IMasterDataFileInfo fileinfo = null;
									// File caching and saving are used only when the accessor sets
									// no proxy.
									if (proxy == ProxyType.None) {
										fileinfo = info.fileinfo;
									}

									Object result_data = null;
									if (fileinfo != null) {
										var coroutine = fileinfo.FetchCache (iConverter);
										while (coroutine.MoveNext ()) {
											yield return coroutine.Current;
										}
									}

									bool isCryptedProcessed = false;
									// Binary (non-JSON) responses under ProxyType.None or
									// PriorityJson are decoded into MasterDataListBase or
									// MasterDataBase and sent to the crypted processing; every
									// other case passes the raw response to ProxyDataProcess.
									if (!response.isFromJson) {
										if (proxy == ProxyType.None || proxy == ProxyType.PriorityJson) {
											{
												var coroutine = islist ? response.GetObjectAsync<Zenlavan.WebAPI.Response.MasterDataListBase> () : response.GetObjectAsync<Zenlavan.WebAPI.Response.MasterDataBase> ();
												while (coroutine.MoveNext ()) {
													yield return coroutine.Current;
												}

												result_data = coroutine.Current;
											}

											Nullable<bool> tmp;
											{
												var coroutine = islist ? info.accessor.CryptedMasterDataListProcess (result_data as MasterDataListBase, true, func, funcArg) : info.accessor.CryptedMasterDataProcess (result_data as MasterDataBase, true, func, funcArg);
												while (coroutine.MoveNext ()) {
													yield return coroutine.Current;
												}

												// A final value that is not a bool yields a null
												// Nullable, which counts as failure at the next
												// step.
												tmp = coroutine.Current as Nullable<bool>;
											}

											issuccess = tmp.HasValue ? tmp.Value : false;
											isCryptedProcessed = true;
										}
									}

									if (!isCryptedProcessed) {
										Nullable<bool> tmp1;
										{
											var coroutine = info.accessor.ProxyDataProcess (response, func, funcArg);
											while (coroutine.MoveNext ()) {
												yield return coroutine.Current;
											}

											tmp1 = coroutine.Current as Nullable<bool>;
										}

										issuccess = tmp1.HasValue ? tmp1.Value : false;

										//コールバック内でデータの書き換えが生じる可能性が存在する場合
										if ("same_version" == response.result_info) {
											sameVersion = true;
										}
									}

									//データを保存する前にとっちゃっておく
									if (issuccess && fileinfo != null) {
										var coroutine = fileinfo.SaveToFile (iConverter);
										while (coroutine.MoveNext ()) {
											yield return coroutine.Current;
										}
									}
									result_data = null;

									//1度パースしているのでCacheを保持する必要はない
									if (fileinfo != null) {
										// The cache is flushed whether processing succeeded or
										// not.
										fileinfo.FlushCache ();
									}

									break;
								case "same_version":
									//ここからオフライン時
									break;
							}

							// updateFromAPI is true only when this response was processed
							// successfully on the normal path.
							updateFromAPI = issuccess;
							resultInstance = info.instance;
						}
					}
				}
			}

			if (info != null) {
				// Runs even after a missing or failed response, so the accessor always learns
				// which of the three outcomes happened.
				var coroutine = info.accessor.OnGetMasterData (updateFromAPI, sameVersion, isCompleteCB, resultInstance);
				while (coroutine.MoveNext ()) {
					yield return coroutine.Current;
				}
			}

			yield return new EndEnumerator (info != null ? info.instance : null);
		}

		#endregion

		#region public Load

		//マスタデータをローカルから読み込む
		public EnhancedEnumerator LoadMasterDataWithType (Type type, Func<Object[], Object, EnhancedEnumerator> func, Object funcArg, IBinaryConverter iConverter = null)
		{
			return _LoadMasterData (type != null ? type.FullName : null, func, funcArg, iConverter).AsEnhanced ();
		}
		public EnhancedEnumerator LoadMasterData (string key, Func<Object[], Object, EnhancedEnumerator> func, Object funcArg, IBinaryConverter iConverter = null)
		{
			return _LoadMasterData (key, func, funcArg, iConverter).AsEnhanced ();
		}
		/// <summary>
		/// Reads the entry's local file through its file info and ends with true only when
		/// LoadFromFile's final value is the bool true. An unknown key, or an entry without file
		/// info, ends with no EndEnumerator at all.
		/// </summary>
		protected IEnumerator _LoadMasterData (string key, Func<Object[], Object, EnhancedEnumerator> func, Object funcArg, IBinaryConverter iConverter)
		{
			MasterDataInfo info;
			if (!getMasterDataInfo (key, out info)) {
				DebugLog.PrintErrorZenlavan ("`{0}` : master data object not found", key);
				yield break;
			}

			if (info.accessor == null || info.fileinfo == null) {
				yield break;
			}

			//マスターデータローカルファイルから取得
			var coroutine = info.fileinfo.LoadFromFile (func, funcArg, iConverter ?? this);
			while (coroutine.MoveNext ()) {
				yield return coroutine.Current;
			}

			var isSuccessLoad = coroutine.Current as Nullable<bool>;
			yield return new EndEnumerator (isSuccessLoad.HasValue ? isSuccessLoad.Value : false);
		}

		#endregion

		#region ClearMasterData

		//指定するマスタデータをクリアする
		public void ClearMasterData (string key = null)
		{
			if (key != null) {
				MasterDataInfo info;
				if (!getMasterDataInfo (key, out info)) {
					DebugLog.PrintErrorZenlavan ("`{0}` : master data object not found", key);
					return;
				}

				info.accessor.Clear ();
			} else {
				foreach (var info in _manageRoot.Values) {
					info.accessor.Clear ();
				}
			}
		}

		#endregion

		#region ObjectToBinary/BinaryToObject


		#endregion

		#endregion

		#region Private/Protected Methods(including Coroutine)

		/// <summary>
		/// Treats a null or empty key as missing without logging, so each caller writes its own
		/// message.
		/// </summary>
		private bool getMasterDataInfo (string key, out MasterDataInfo info)
		{
			info = null;
			if (string.IsNullOrEmpty (key) || !_manageRoot.TryGetValue (key, out info)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Queues serialization on JobManager and yields a CriticalEnumerator on each step until
		/// the task completes, then ends with its bytes. If no task is created, it ends without an
		/// EndEnumerator.
		/// </summary>
		protected IEnumerator _ObjectToBinary (Object obj)
		{
			var task = JobManager.GetInstance (true).AddCreateTaskSerializeObject (obj);
			if (task == null) {
				yield break;
			}
			while (!task.IsCompleted) {
				yield return new CriticalEnumerator ();
			}

			yield return new EndEnumerator (task.Bytes);
		}

		/// <summary>
		/// Mirrors _ObjectToBinary, ending with the deserialized object.
		/// </summary>
		private IEnumerator _BinaryToObject (byte[] binary)
		{
			var task = JobManager.GetInstance (true).AddCreateTaskDeserializeObject (binary);
			if (task == null) {
				yield break;
			}
			while (!task.IsCompleted) {
				yield return new CriticalEnumerator ();
			}

			yield return new EndEnumerator (task.Object);
		}
		#endregion
	}
}
