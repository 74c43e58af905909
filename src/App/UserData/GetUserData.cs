/*
 * Decrypts server user data, maps it onto typed objects, and then holds the user's profile and
 * point balances. CryptUserData.Decode runs as an enumerator. When a data stream is present, it
 * decrypts it with a key built from the static appId, the session key and the data size.
 * JobManager then turns the JSON into the requested type, and the final EndEnumerator carries the
 * result. GetUserData is the profile record, with helpers for point totals, a hyphenated public ID
 * and a shallow copy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;

namespace App.UserData
{
	[Serializable]
	public abstract class CryptUserData : Zenlavan.WebAPI.Response.CryptBase
	{
		[SLua.DoNotToLua]
		public CryptUserData ()
		{
		}

		/// <summary>
		/// Serialization constructor that passes the stored data on to the base class.
		/// </summary>
		[SLua.DoNotToLua]
		public CryptUserData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context)
		{
			
		}

		/// <summary>
		/// IDナンバー.
		/// </summary>
		public static string		appId	= string.Empty;

		/// <summary>
		/// 復号鍵.
		/// </summary>
		/// <param name="sessionKey">Session key.</param>
		protected virtual string getDecodeKey(string sessionKey)
		{
            // appId must be set before decoding; for example, appId "A", session "s" and dataSize
            // 128 give the key "A s 128".
            return string.Format("{0} {1} {2}", appId, sessionKey, this.dataSize);
		}

		/// <summary>
		/// 復号
		/// </summary>
		/// <typeparam name="T">復号したデータに変換するクラス.</typeparam>
		/// <param name="sessionKey">復号コード.</param>
		public EnhancedEnumerator Decode<T>(string sessionKey)where T : CryptUserData
		{
			return Decode(typeof(T), sessionKey);
		}

		/// <summary>
		/// 復号
		/// </summary>
		/// <param name="type">復号したデータに変換するタイプ.</param>
		/// <param name="sessionKey">復号コード.</param>
		public EnhancedEnumerator Decode(Type type, string sessionKey)
		{
			return decodeData(type, sessionKey).AsEnhanced();
		}

		/// <summary>
		/// データの復号.
		/// </summary>
		protected virtual IEnumerator decodeData(Type type, string sessionKey)
		{
			// With no data stream, or when decryption yields empty text, the enumerator ends with
			// this object unchanged.
			CryptUserData result = this;

			//設定データが存在している時、設定データを復号.
			if(this.dataStream != null){
				//データを復号と取得.
				var decoder = decode(getDecodeKey(sessionKey));
				// The last Current of the decrypt enumerator is the plain JSON string.
				while(decoder.MoveNext()){
					yield return decoder.Current;
				}

				//取得データをJson化.
				string json = (decoder.Current as string);

				if(!string.IsNullOrEmpty(json))
				{
					//復号したJsonをClassに変換.
					decoder = jsonToObject(type, json);
					while(decoder.MoveNext()){
						yield return decoder.Current;
					}
					result = decoder.Current as CryptUserData;
				}
			}
            yield return new EndEnumerator(result);
		}

		/// <summary>
		/// jsonをctype Objectに変換.
		/// </summary>
		protected EnhancedEnumerator jsonToObject( Type type, string json )
		{
			return _jsonToObject(type,json).AsEnhanced();
		}
		protected virtual IEnumerator _jsonToObject(Type type, string json)
		{

			//Jsonに変換を開始のTask取得.
			var task = Singleton<JobManager>.GetInstance().AddCreateTaskJsonToObject(type, json);

			// A null task ends with a null result; otherwise the job is polled on each step until
			// it completes.
			if(task != null){
				CriticalEnumerator ce = new CriticalEnumerator();
				
				//Jsonが変更終わるまで待つ.
				while(!task.IsCompleted){
					yield return ce;
				}
				
                yield return new EndEnumerator(task.Object);
			}else{
                yield return new EndEnumerator(null);
			}
		}
	}


	public class ClearStateLimitMissionIds
	{
		public string date_id;	//! ミッションID(履歴.md)
		public int mission_detail_id;	//! ミッションID
	}


	//複雑なデータ情報は、それ用のクラスを作ったほうがわかりやすいし実装不要なものもあるので簡単にしてる.
	public class GetUserData : CryptUserData,System.ICloneable
	{
		public string gameuserId;	//! ゲームユーザーID
		public string nickname;	//! ニックネーム
		public int rank;	//! ランク
		public int rankRate;	//! ランク帯
		public string viewUserUid;	//! 公開 ユーザーID
		public int money;	//! ゲーム内通過
		public int freePoint;	//! 課金ポイント
		public int paidPoint;	//! 課金ポイント
		public int friendPoint;	//! フレンドポイント
		public int rrkPoint;	//! リアル連携ポイント
		public int maxCard;	//! カード枠
		public int mainDeckId;	//! メイン編成ID
		public int loginCountDay;	//! ログインカウント
		public Zenlavan.WebAPI.DateTimePHP lastUpdateLoginCountDay;	//! ログイン時間
		public int missionNotification;	//! ミッション通知
		public string tutorialStep;
		public int titleId;	//! 称号
		public Zenlavan.WebAPI.DateTimePHP lastExpireDate;
		public Zenlavan.WebAPI.DateTimePHP lastPaymentDate;
		public int periodPaymentPrice;	//! 期間以内の課金ポイント
		public Zenlavan.WebAPI.DateTimePHP nowDate;
		public string initClientVersion;	//! 初回登録バージョン
		public Zenlavan.WebAPI.DateTimePHP updateDate;
		public Zenlavan.WebAPI.DateTimePHP createDate;	//! 作成日時
		public int homeCharaId;	//! ホーム.キャラクタID
		public int homeCardCategory;	//! ホーム.カードカテゴリ
		public int homeCardId;	//! ホーム.カードID
		public int auxiliaryLevel;	//! 補助クーポン 効果レベル
		public int sphereMasterNum;	//! スフィアマスター解放数(スフィア配置変化メッセージ)
		public Zenlavan.WebAPI.DateTimePHP normalNextLoginBonusDate;	//! 通常ログインボーナス 次回表示可能日時
		public Zenlavan.WebAPI.DateTimePHP eventNextLoginBonusDate;	//! イベントログインボーナス 次回表示可能日時
		public int clearStateMissionNum;	//! クリアステートミッション内容表示用
		public int[] clearStateMissionIds;	//! クリアステートミッションID(主に名前表示用)
		public ClearStateLimitMissionIds[] clearStateLimitMissionIds;	//! クリアステートミッションID(日付ごと)
		public int successionLoginCountDay;	//! 継続ログイン日数
		public int presentNum;	//! プレゼントの数
		public int friendRequestNum;	//! 承認待ちフレンド数

		public GetUserData(){}

		/// <summary>
		/// 課金ポイントの合計を取得
		/// </summary>
		public int GetPaidTotalPoint()
		{
			return freePoint + paidPoint;
		}

		/// <summary>
		/// 複製.
		/// </summary>
		public object Clone () {
			// Shallow copy: the arrays are shared with the original.
			return MemberwiseClone ();
		}

		/// <summary>
		/// Rebuilds the span from its day, hour, minute and second parts, dropping fractions of a
		/// second; 1.02:03:04.5 becomes "1.02:03:04" and parses back to 1.02:03:04.
		/// </summary>
		private TimeSpan convertToDateFormat(TimeSpan span)
		{
			int second = 0;
			int minutes = 0;
			int hour = 0;

			int day = span.Days;
			hour = span.Hours;
			minutes = span.Minutes;
			second = span.Seconds;

			string spanStr;

			if(day > 0)
			{
				spanStr = String.Format("{0}.{1:00}:{2:00}:{3:00}", day, hour, minutes, second);
			}
			else
			{
				spanStr = String.Format("{0:00}:{1:00}:{2:00}", hour, minutes, second);
			}
				
			return TimeSpan.Parse(spanStr);
		}

		/// <summary>
		/// 公開オーナーIDを取得
		/// </summary>
		public string getFormatViewUserUid()
		{
			string tempID = viewUserUid;
			// IDs of 12 or more characters get hyphens; inserting at 8 before 4 keeps the first
			// index valid, so "123456789012" becomes "1234-5678-9012". Shorter IDs return
			// unchanged, and viewUserUid must not be null.
			if(12 <= tempID.Length)
			{
				tempID = tempID.Insert(8, "-");
				tempID = tempID.Insert(4, "-");
			}
			return tempID;
		}

		/// <summary>
		/// 合計ポイントを取得
		/// </summary>
		public int getTotalPoint()
		{
			// Same sum as GetPaidTotalPoint.
			return freePoint + paidPoint;
		}

		/// <summary>
		/// 所持カードの合計枚数
		/// </summary>
		public int getHaveCardNum()
		{
			// Counts from the card store in UserDataManager, not from fields of this object.
			return Zenlavan.SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetCardAllCount();
		}
	}
}
