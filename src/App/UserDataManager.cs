/*
 * Holds one instance of each registered user-data class, keyed by the uint flag that
 * App.UserData.DATA_TYPE.UserDataDic assigns to its type, plus a bit mask of which data needs
 * refreshing. Init must run before GetData, because Init builds the dictionary. GetDataSerializer
 * walks the bits of a request mask and lets each selected data object add its loading steps to a
 * shared coroutine serializer.
 */
using System;
using System.Collections.Generic;
using Zenlavan;

namespace App
{
	public class UserDataManager : SingletonGO<UserDataManager>
	{
		public bool IsLoginBonus
		{
			set;
			get;
		}
		public bool IsEventLoginBonus
		{
			set;
			get;
		}
		
		private Dictionary<uint, IUserDataBase> m_UserDataDic = new Dictionary<uint, IUserDataBase>();
		/// <summary>
		/// Starts with every bit set, so every data type counts as needing an update until its bit
		/// is cleared.
		/// </summary>
		private uint m_NeedUpdateDataF = uint.MaxValue;

		// The scenes' names for the flags of App.UserData.DATA_TYPE
		public static class EUserData
		{
			/// <summary>
			/// Each mask is computed by F during class initialization; a type missing from
			/// UserDataDic throws there, because the indexer is used without a check.
			/// </summary>
			public static readonly uint eUD_PLAYER = F(typeof(UDPlayerData)), eUD_CHARACTER = F(typeof(UDCharacterData)), eUD_CARD = F(typeof(UDCardData)), eUD_DECK = F(typeof(UDDeckData));
		}
		public static class UpdateType
		{
			public static readonly uint Slot = F(typeof(UDCharacterData)), OwnedCard = F(typeof(UDCardData));
		}
		public static class UPDATE_FLAG
		{
			/// <summary>
			/// Combines two flags, so one GetDataSerializer call can request both types.
			/// </summary>
			public static readonly uint API_CARD_GET_ALL = F(typeof(UDCardData)) | F(typeof(UDSupportDeckData));
		}
		public static class DataCheck
		{
			public static readonly uint UserData = F(typeof(UDPlayerData));
		}
		static uint F( Type t ) { return App.UserData.DATA_TYPE.UserDataDic[t]; }

		public void SetNeedUpdateF( uint dataf ) { Utility.orFLAG( ref m_NeedUpdateDataF, dataf ); }
		public bool IsNeedUpdateF( uint dataf ) { return Utility.tstFLAG( m_NeedUpdateDataF, dataf ); }
		public void ClrNeedUpdateF( uint dataf ) { Utility.clrFLAG( ref m_NeedUpdateDataF, dataf ); }

		public void Init()
		{
			// Init also resets the update mask, so after a re-init every type is fetched again.
			m_UserDataDic.Clear();
			m_NeedUpdateDataF = uint.MaxValue;

			foreach(KeyValuePair<Type, uint> item in App.UserData.DATA_TYPE.UserDataDic)
			{
				// When two types share a flag, the first instance is kept and an error is logged.
				if(m_UserDataDic.ContainsKey( item.Value ))
				{
					AppDbg.Debug.LogError( "DATA_TYPE is Contains : {0}", item.Value );
					continue;
				}
				// Activator needs a public parameterless constructor; a type that is not an
				// IUserDataBase gives null and is skipped.
				IUserDataBase data = Activator.CreateInstance(item.Key) as IUserDataBase;
				if(data == null)
				{
					AppDbg.Debug.LogError( "CreateInstance Error : {0}", item.Key );
					continue;
				}
				m_UserDataDic[item.Value] = data;
			}
		}

		/// <summary>
		/// データインスタンスの取得
		/// </summary>
		/// <typeparam name="TData"></typeparam>
		/// <returns></returns>
		public TData GetData<TData>() where TData : class, IUserDataBase
		{
			System.Type dataType = typeof(TData);
			// Returns null and logs an error when the type is unregistered or Init has not created
			// its instance.
			if(!App.UserData.DATA_TYPE.UserDataDic.ContainsKey( dataType ))
			{
				AppDbg.Debug.LogError( "TData is not register : {0}", dataType );
				return null;
			}
			uint dataF = App.UserData.DATA_TYPE.UserDataDic[dataType];
			if(!m_UserDataDic.ContainsKey( dataF ))
			{
				AppDbg.Debug.LogError( "TData flag is not register : {0}", dataType );
				return null;
			}

			return m_UserDataDic[dataF] as TData;
		}
		private IUserDataBase GetData( uint dataf )
		{
			if(!m_UserDataDic.ContainsKey( dataf ))
			{
				AppDbg.Debug.LogError( "flag is not register : {0}", dataf );
				return null;
			}
			return m_UserDataDic[dataf];
		}

		/// <summary>
		/// データ更新コルーチンの取得
		/// </summary>
		/// <param name="dataf">取得するデータのFLAG</param>
		/// <param name="isForceUpdate">すでにデータを保持していても再取得するかどうか</param>
		/// <returns></returns>
		public CoroutineManager.Serializer GetDataSerializer(UInt32 dataf = 1u, bool isForceUpdate = false)
		{
			// The default mask 1u selects only bit 0.
			CoroutineManager.Serializer aSerializer = CoroutineManager.BeginSerializer();
			return GetDataSerializer( aSerializer, dataf, isForceUpdate );
		}
		public CoroutineManager.Serializer GetDataSerializer(CoroutineManager.Serializer aSerializer, UInt32 dataf = 1u, bool isForceUpdate = false)
		{
			if(aSerializer == null)
			{
				aSerializer = CoroutineManager.BeginSerializer();
			}
			// Checks each of the 32 bits of dataf; for example, a mask with bits 0 and 2 set
			// visits two data objects and skips the other 30 bits.
			for(int index = 0; index < 32; ++index)
			{
				uint f = (uint)1 << index;
				if(!Utility.tstFLAG( dataf, f ))
				{
					continue;
				}
				uint searchF	= Utility.tstFLAG2( (uint)dataf, f );
				IUserDataBase data = GetData( searchF );
				if(data == null)
				{
					continue;
				}
				// The need-update mask is read but not cleared here; with isForceUpdate set, every
				// selected object appends its steps.
				if(IsNeedUpdateF( searchF ) || isForceUpdate)
				{
					data.AccessSerializer( aSerializer );
				}
			}
			// The same serializer is returned, so steps from several calls can be chained before
			// it runs.
			return aSerializer;
		}
	}
}
