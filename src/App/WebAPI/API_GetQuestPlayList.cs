using Zenlavan;
using Zenlavan.WebAPI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace App.WebAPI
{
	public class API_GetQuestPlayList : API_Base<API_GetQuestPlayList.QuestPlayList>
	{
		int _mapId;
		int _partId;

		/// <summary>
		/// The parameterless constructor sends map_id and part_id as 0 and sets no callbacks.
		/// </summary>
		public API_GetQuestPlayList ()
		{
		}

		/// <summary>
		/// Results are filtered by both mapId and partId.
		/// </summary>
		public API_GetQuestPlayList (int mapId, int partId, System.Action<string, int, QuestPlayList> cbComplete, Func<string, int, EnhancedEnumerator> cbError)
		{
			_mapId = mapId;
			_partId = partId;
			this.OnComplete = cbComplete;
			this.OnError = cbError;
		}
		
		/// <summary>
		/// api名称を返します.
		/// </summary>
		/// <value>The name of the API.</value>
		public override string APIName{
			get{ return "GetQuestPlayList";}
		}
		
		/// <summary>
		/// request送る時パラメータ
		/// </summary>
		protected override void setRequestParam (APIRequest request)
		{
			base.setRequestParam (request);
			request.SetParam ("map_id", _mapId);
			request.SetParam ("part_id", _partId);
		}
		
		/// <summary>
		/// クエスト記録を格納し、レスポンスからデータを抽出する
		/// </summary>
		[Serializable]
		public class QuestPlayList
		{
			public List<QuestPartData>	partList;	// パートリスト
			public List<QuestStageData>	questList;	// クエストリスト
		}

		public class QuestPartData
		{
			public int	mapId;		// mapId
			public int	partId;	// パートId
			/// <summary>
			/// isHard and the other flags are ints (0/1), not bools, because they mirror the server
			/// fields.
			/// </summary>
			public int	isHard;	// ハードプレイ可能か：false = 0, true = 1
			public int	status;	// 1:ロックされている, 2:ロック解除
		}

		public class QuestBoostData
		{
			public int type;
			public int value;
		}

		public class QuestStageData
		{
			public string		index;		//	内部管理用id
			public int			mapId;		//	mapId
			public int			partId;		//	パートId
			public int			questId;	//	クエストId
			public int			isHard;		//	ハードプレイ可能か：false = 0, true = 1
			public int			clearCount;	//	クリアカウント
			/// <summary>
			/// The status codes differ from QuestPartData.status, which uses 1 and 2.
			/// </summary>
			public int			status;		//	010:ロックされている, 020:ロック解除, 050 : クリア
			public int			bossEnemyId;		//	ボス敵ID
			public string		rank;		//	最終結果rank
			public int			score;		//	スコア
			public int			time;		//	プレイ時間
			public int			combo;		//	最大コンボ数
			public int			damage;		//	最大ダメージ
			/// <summary>
			/// Rank and repeat rewards have the same shape but are kept as separate types, one per
			/// response field.
			/// </summary>
			public List<QuestRankReward>	rankReward;	//	ランク報酬
			public List<QuestRepeatReward>	repeatReward;		//	リピート報酬
			public List<QuestBoostData> boostList;
			public int			eventPoint;		//	イベントポント付与数
			public int			nextEventPoint;		//	次のランクで貰える報酬の量
			public string		rankOrder;		//	次のランクで貰える報酬の量
		}

		public class QuestRepeatReward
		{
			public int	count;
			/// <summary>
			/// The category codes decide how itemId is read.
			/// </summary>
			public int	category;	//	報酬アイテムカテゴリ: 1:ワールドアイテム(カテゴリはSoshaGallery.dat<0-99>+0を参照), 2:素材, 3:特定ワールドアイテムチケット, 4:カードチケット, 5:キャラ獲得
			public int	itemId;		//	report form master
			public int	num;		//	貰える個数
			public int	isClear;	// クリア済みかどうか
		}

		public class QuestRankReward
		{
			public int	count;
			public int	category;	//	報酬アイテムカテゴリ: 1:ワールドアイテム(カテゴリはSoshaGallery.dat<0-99>+0を参照), 2:素材, 3:特定ワールドアイテムチケット, 4:カードチケット, 5:キャラ獲得
			public int	itemId;		//	report form master
			public int	num;		//	貰える個数
			public int	isClear;	// クリア済みかどうか
		}
	}
}
