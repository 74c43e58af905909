/*
 * Shows a list of CardData rows in a ListView and rebuilds those rows from scratch on every sort
 * or filter request. Callers hand over the card list and row template through SetCardList, then
 * call ReqSort or ReqFilter, which store the new settings and run UpdateSortAndFilter. That method
 * filters and sorts with deferred LINQ, adds one row per card, and starts a coroutine that
 * repositions the rows over the next frames. While the rebuild is pending, the isSorting flag
 * holds off the base per-frame update, and the finish callback runs only after the coroutine
 * resets it. The filter flag lists are created in initializeListView, so it must run before any
 * sort or filter request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Zenlavan;
using App;
using App.Scene;
using App.WebAPI;

using Debug = AppDbg.Debug;

namespace App
{
	/// <summary>
	/// カードリストコンポーネント
	/// </summary>
	[SLua.DoNotToLua]
	public class UICardListView : ListView
	{
		/// <summary>
		/// カードリストの一覧タイプ
		/// </summary>
		private MenuDefine.eCardListType m_ListType;

		/// <summary>
		/// フィルター情報（属性）
		/// </summary>
		private List<bool> m_FilterFlgCategory;

		/// <summary>
		/// フィルター情報（アクション）
		/// </summary>
		private List<bool> m_FilterFlgAction;

		/// <summary>
		/// フィルター情報（タイプ）
		/// </summary>
		private List<bool> m_FilterFlgType;

		/// <summary>
		/// ソートタイプ
		/// </summary>
		private MenuDefine.eCardSortType m_SortType;

		/// <summary>
		/// 昇順・降順
		/// </summary>
		private bool m_IsDescending = true;


		/// <summary>
		/// 優先装備程リスト
		/// </summary>
		private List<int> _priorityEquipList;

		/// <summary>
		/// 装備リスト
		/// </summary>
		private List<int> _equipedIndexList;

		/// <summary>
		/// 一覧に表示するカードデータリスト
		/// </summary>
		private List<CardData> _cardDataList;

		/// <summary>
		/// リストアイテム
		/// </summary>
		private UnityEngine.Object _listItem;

		/// <summary>
		/// ソート通過フラグ
		/// </summary>
		private bool isSorting = false;

		/// <summary>
		/// カードの数を取得
		/// </summary>
		public int ViewItemCount
		{
			// Set on each rebuild to the number of cards left after filtering; the optional
			// remove-button row is not counted.
			get { return this.viewItemCount;}
		}

		/// <summary>
		/// カード表示数
		/// </summary>
		private int viewItemCount = 0;

		/// <summary>
		/// 優先表示リスト取得のためのDelegate
		/// </summary>
		private System.Func<List<int>> getPriorityEquipList;

		/// <summary>
		/// ソート・フィルター終了時のコールバック
		/// </summary>
		private System.Action onSortFinish;

		/// <summary>
		/// フィルター情報反映時のコールバック
		/// </summary>
		private System.Action<List<CardData>> onFilterCallBack;


		/// <summary>
		/// カードを外すボタン表示
		/// </summary>
		private bool m_RemoveBtn = false;

		/// <summary>
		/// リストタイプ設定
		/// </summary>
		/// <param name="listType"></param>
		public void SetListType( MenuDefine.eCardListType listType )
		{
			AppDbg.Debug.Log( listType.ToString() );
			// Only forwarded to the sort and filter dialog requests; the rebuild itself never
			// reads it.
			m_ListType = listType;
		}

		/// <summary>
		/// リストにデータをセット
		/// </summary>
		/// <param name="cardDataList"></param>
		/// <param name="listItem"></param>
		/// <param name="removeBtn"></param>
		public void SetCardList( ref List<CardData> cardDataList, Object listItem, bool removeBtn = false )
		{
			// The list is kept by reference, not copied, so cards the caller adds to or removes
			// from it appear on the next ReqSort or ReqFilter; nothing is redrawn here.
			_cardDataList = cardDataList;
			// The same object is passed to AddItemData for every row, including the remove-button
			// row.
			_listItem = listItem;
			// When true, each rebuild adds an extra row keyed "0" holding an empty CardData before
			// the card rows.
			m_RemoveBtn = removeBtn;
		}

		/// <summary>
		/// 優先リスト取得関数登録
		/// </summary>
		/// <param name="func"></param>
		public void SetCallBackGetPriorityEquipList( System.Func<List<int>> func )
		{
			// Called once per rebuild, before the query first runs, so the priority list reflects
			// the caller's state at that moment; null turns off the top tier of the Equipment
			// sort.
			getPriorityEquipList = func;
		}

		/// <summary>
		/// ソート・フィルター終了時のコールバックを登録
		/// </summary>
		public void SetSortOrFilterFinishCallback( System.Action action )
		{
			// Runs after the coroutine has repositioned the rows and cleared isSorting; only one
			// callback is held, so a later call replaces it.
			onSortFinish = action;
		}

		/// <summary>
		/// 現状のリストをもとにソートポップアップを起動
		/// </summary>
		public void ReqSortPopUp()
		{
			// The current sort type and direction are passed along; this call itself changes
			// nothing in the list.
			LocalSystem<SortAndFilterCtrl>.Instance.CardSortDialogOepn( this, m_ListType, m_SortType, m_IsDescending );
		}

		/// <summary>
		/// 現状のリストをもとにフィルターポップアップを起動
		/// </summary>
		public void ReqFilterPopUp( System.Action<List<CardData>> callback = null )
		{
			// Stored rather than one-shot: the callback receives the filtered, sorted card list on
			// every later rebuild, including those started by ReqSort, until another
			// ReqFilterPopUp replaces it; calling without an argument clears it.
			onFilterCallBack = callback;
			LocalSystem<SortAndFilterCtrl>.Instance.CardFilterDialogOepn( this, m_ListType, m_FilterFlgCategory, m_FilterFlgAction, m_FilterFlgType );
		}

		/// <summary>
		/// ソート要求
		/// </summary>
		public void ReqSort()
		{
			// Reapplies the stored settings, which also refreshes the equipped-card index list and
			// rebuilds the rows from the current card list.
			ReqSort( m_SortType, m_IsDescending );
		}

		/// <summary>
		/// ソート要求
		/// </summary>
		/// <param name="sortType"></param>
		/// <param name="isDescending"></param>
		public void ReqSort( MenuDefine.eCardSortType sortType, bool isDescending )
		{
			// カードのリストインデックスを取得
			_equipedIndexList = CardParamUtil.GetEquipedIndexList();

			// The equipped list is refreshed only on this path, not in ReqFilter, so the Equipment
			// sort reads the list fetched by the most recent sort request.
			m_SortType = sortType;
			m_IsDescending = isDescending;

			UpdateSortAndFilter();
		}

		/// <summary>
		/// フィルター変更要求
		/// </summary>
		public void ReqFilter()
		{
			ReqFilter( m_FilterFlgCategory, m_FilterFlgAction, m_FilterFlgType );
		}

		/// <summary>
		/// フィルター変更要求
		/// </summary>
		public void ReqFilter( List<bool> flgCategory, List<bool> flgAction, List<bool> flgType )
		{
			// Copies are taken before the Clear calls below because the caller may pass these very
			// field lists, as the parameterless overload does; clearing first would empty the
			// source and leave every flag list empty.
			var category = flgCategory.ToList();
			var action = flgAction.ToList();
			var type = flgType.ToList();

			// The field lists are refilled in place rather than reassigned, so references taken
			// earlier, such as those passed by ReqFilterPopUp, see the new flags. Their lengths
			// follow the arguments; CalcActionFilter reads indices 0 to 5, so the action list
			// needs at least six entries.
			m_FilterFlgCategory.Clear();
			m_FilterFlgCategory.AddRange( category );

			m_FilterFlgAction.Clear();
			m_FilterFlgAction.AddRange( action );

			m_FilterFlgType.Clear();
			m_FilterFlgType.AddRange( type );

			AppDbg.Debug.Log( string.Format( "m_FilterFlgCategory = {0}", string.Join(",", m_FilterFlgCategory.Select(c => c.ToString()).ToArray()) ) );

			UpdateSortAndFilter();
		}

		/// <summary>
		/// SortAndFilter処理
		/// </summary>
		private void UpdateSortAndFilter()
		{
			// Set before the rows are torn down so updateListView skips the base update until
			// SortListFinishCo clears it two frames later.
			isSorting = true;

			// Both the row objects and their data are dropped, so every rebuild starts from an
			// empty list whatever was shown before.
			RemoveItemAll();
			RemoveItemDataAll();
			
			if(m_RemoveBtn)
			{
				// Key "0" cannot clash with the card rows, whose keys start at "1".
				var buttonItemData = AddItemData<ListItemData>( "0", _listItem );
				// The helper methods below treat null or cardId 0 as the remove button, so this
				// empty CardData sorts and filters as that button.
				buttonItemData.ItemData = new CardData();
			}

			// はずすボタン以外のカードデータ
			IEnumerable<CardData> cardData = _cardDataList.Where(c => c.cardId != 0);

			// フィルタ適応
			if( !m_FilterFlgCategory.TrueForAll(c => !c) )
			{
				// Once any category flag is set, the filter chain narrows the list above, which
				// already excludes entries with cardId 0.
				cardData = cardData.Where(c => CalcCategoryFilter(c));
				// Action and type filters run only inside this branch, so when every category flag
				// is false no filter applies at all, even if action or type flags are set. Nothing
				// is evaluated yet; the query runs at Count() below.
				cardData = cardData.Where(c => CalcActionFilter(c));
				cardData = cardData.Where(c => CalcTypeFilter(c));
			}

			// ソート処理。複数条件のため都合上二回ソートしている。
			if( getPriorityEquipList != null ) {
				// Fetched before the deferred query first runs; the sort lambdas read
				// _priorityEquipList and m_SortType from the fields when enumerated, not when the
				// query is built.
				_priorityEquipList = getPriorityEquipList();
			} else {
				_priorityEquipList = null;
			}
			// Each OrderBy starts a new primary key rather than adding a ThenBy, and because
			// LINQ's OrderBy is stable, earlier keys only break ties, so the last one applied
			// decides first. Reading upward, rows order by remove button, then CalcSortFilter
			// group, then the chosen sort value, then category ascending, and finally rarity
			// descending.
			if( m_IsDescending )
			{ // 降順
				// 未取得先頭、レアリティソート後にカテゴリでソート
				cardData = cardData.OrderByDescending(c => CalcSortValue(c, MenuDefine.eCardSortType.Rare));
				// Example, descending Lv sort: two cards in the same CalcSortFilter group, both at
				// level 5, fall back to this category step, so category 1 precedes category 3;
				// with equal category too, the higher rare value comes first.
				cardData = cardData.OrderBy(c => CalcSortCategory(c));

				if( m_SortType == MenuDefine.eCardSortType.Rare )
				{ // レアリティ指定時、cardIDに対して昇順で同値、指定ソートに対しては降順
					// For the Rare sort, ThenBy makes cardId ascending part of the same key, so
					// equal rarities are ordered by cardId before the earlier category and rarity
					// steps are consulted.
					cardData = cardData.OrderByDescending(c => CalcSortValue(c, m_SortType)).ThenBy(c=>c.cardId);
				}
				else
				{
					cardData = cardData.OrderByDescending(c => CalcSortValue(c, m_SortType));
				}

				// ソート後にカテゴリごとに情報でソートする
				cardData = cardData.OrderBy(c => CalcSortFilter(c, m_SortType));

				// はずすボタン先頭
				cardData = cardData.OrderBy(c => (CheckRemoveBtn(c)) ? 0 : 1 );
			}
			else
			{ // 昇順
				// 未取得先頭、レアリティソート後にカテゴリでソート
				cardData = cardData.OrderByDescending(c => CalcSortValue(c, MenuDefine.eCardSortType.Rare));
				cardData = cardData.OrderBy(c => CalcSortCategory(c));

				// Only the chosen sort value flips direction in this branch; the rarity
				// tie-breaker above stays descending, and the group and remove-button keys stay
				// ascending.
				if( m_SortType == MenuDefine.eCardSortType.Rare )
				{ // レアリティ指定時、cardIDに対して昇順で同値、指定ソートに対しては昇順
					cardData = cardData.OrderBy(c => CalcSortValue(c, m_SortType)).ThenBy(c=>c.cardId);
				}
				else
				{
					cardData = cardData.OrderBy(c => CalcSortValue(c, m_SortType));
				}

				// ソート後にカテゴリごとに情報でソートする
				cardData = cardData.OrderBy(c => CalcSortFilter(c, m_SortType));

				// はずすボタン先頭
				cardData = cardData.OrderBy(c => (CheckRemoveBtn(c)) ? 0 : 1 );
			}

			// Count() runs the whole filter and sort query; the query is never stored as a list,
			// so the callback's ToList and the foreach below each run it again. The remove-button
			// row was added separately and is not counted.
			viewItemCount = cardData.Count();

			
			// フィルター情報反映のためのコールバック
			onFilterCallBack.IfNotNull( () =>
			{
				// Receives only card entries, without the remove-button row.
				onFilterCallBack( cardData.ToList() );
			});

			// Keys run "1", "2" and so on in sorted order, after the remove row's "0".
			var i = 0;
			foreach( var card in cardData )
			{
				++i;
				var listItemData = AddItemData<ListItemData>( i.ToString(), _listItem );
				listItemData.ItemData = card;
			}
			
			// Repositioning, scroll reset and the finish callback all happen in the coroutine, not
			// here.
			StartCoroutine(SortListFinishCo());
		}

		private IEnumerator SortListFinishCo()
		{
			// The two frame waits split the work: rows are repositioned one frame after the
			// rebuild and the scroll is reset a frame after that.
			yield return null;
			RepositionItem();

			yield return null;
			// Set to (0, 1) after every rebuild, so the previous scroll offset is not kept.
			ScrollPosition = new Vector2( 0f, 1f );

			// Only now may updateListView call the base update again, so onSortFinish sees a
			// settled list.
			isSorting = false;

			// ソート終了コールバック
			onSortFinish.IfNotNull( () =>
			{
				onSortFinish();
			});
		}
			
		/// <summary>
		/// 『外す』ボタンの表示か判断
		/// </summary>
		private bool CheckRemoveBtn( CardData cardData )
		{
			// Null also counts as the remove button, matching the guards in the Calc helpers.
			return cardData == null || cardData.cardId == 0;
		}

		/// <summary>
		/// 装備カードか判定
		/// </summary>
		private bool IsEquipCard( CardData cardData )
		{
			// Matches on CardData.index, not cardId, and relies on _equipedIndexList having been
			// fetched by a ReqSort call.
			return _equipedIndexList.Contains( cardData.index );
		}

		/// <summary>
		/// ソート情報の計算（属性）
		/// </summary>
		private int CalcSortCategory( CardData cardData )
		{
			// The remove button maps to 0 so it sorts with the lowest category values.
			if( cardData == null || cardData.cardId == 0 )
			{// 外すボタン
				return 0;
			}
			return cardData.category;
		}

		/// <summary>
		/// ソート情報の計算（その他）
		/// </summary>
		private int CalcSortFilter( CardData cardData, MenuDefine.eCardSortType sortType )
		{
			// Returns a coarse group, 0 or 1, applied after the chosen sort value and so
			// outranking it. For a Time sort, SPATK and EXATK cards land in group 0 and SUPPORT
			// and ORNAMENT in group 1; for Lv and the four stat sorts only ORNAMENT goes to group
			// 1. Rare, Get, Equipment and any category not listed give 0.
			int value = 0;

			if( cardData == null || cardData.cardId == 0 )
			{// 外すボタン
				return 0;
			}

			switch( sortType )
			{
				case MenuDefine.eCardSortType.Rare:
				case MenuDefine.eCardSortType.Get:
				case MenuDefine.eCardSortType.Equipment:
					break;
				case MenuDefine.eCardSortType.Time:
					switch( (CardCategory)cardData.category ) {
						case CardCategory.SPATK:
						case CardCategory.EXATK:
							value = 0;
							break;
						case CardCategory.SUPPORT:
						case CardCategory.ORNAMENT:
							value = 1;
							break;
					}
					break;
				case MenuDefine.eCardSortType.Lv:
					switch( (CardCategory)cardData.category ) {
						case CardCategory.SPATK:
						case CardCategory.EXATK:
						case CardCategory.SUPPORT:
							value = 0;
							break;
						case CardCategory.ORNAMENT:
							value = 1;
							break;
					}
					break;
				case MenuDefine.eCardSortType.Power:
				case MenuDefine.eCardSortType.Attack:
				case MenuDefine.eCardSortType.Defense:
				case MenuDefine.eCardSortType.Blow:
					switch( (CardCategory)cardData.category ) {
						case CardCategory.SPATK:
						case CardCategory.EXATK:
						case CardCategory.SUPPORT:
							value = 0;
							break;
						case CardCategory.ORNAMENT:
							value = 1;
							break;
					}
					break;
			}

			return value;
		}

		/// <summary>
		/// ソート情報の計算
		/// </summary>
		/// <param name="cardData"></param>
		/// <param name="sortType"></param>
		private int CalcSortValue( CardData cardData, MenuDefine.eCardSortType sortType )
		{
			// Returns 0 for the remove button and for cards lacking master or base data, so these
			// tie with one another and fall back to the earlier keys.
			int sortValue = 0;

			if( cardData == null || cardData.cardId == 0 )
			{// 外すボタン
				return 0;
			}

			// マスター情報
			var cardMasterData = cardData.mstCardInfo;
			if(cardMasterData == null || cardMasterData.baseData == null)
			{
				return 0;
			}
			
			switch( sortType )
			{
				case MenuDefine.eCardSortType.Rare:
				{
					sortValue = cardMasterData.baseData.rare;
				}
				break;
				case MenuDefine.eCardSortType.Get:
				{
					// Get orders by the card's index.
					sortValue = cardData.index;
				}
				break;
				case MenuDefine.eCardSortType.Equipment:
				{
					// Equipment tiers: 2 if the card's index is in the priority list, else 1 if it
					// is equipped, else 0. Example: priority list [12], equipped [7, 12]: index 12
					// gives 2, index 7 gives 1, index 3 gives 0, so a descending sort lists 12, 7,
					// 3.
					if( _priorityEquipList != null && 0 < _priorityEquipList.Count )
					{
						// 指定リストに含まれるかどうか
						sortValue = _priorityEquipList.Contains( cardData.index )? 2 : 0;
					}

					if( sortValue == 0 )
					{
						sortValue = IsEquipCard( cardData )? 1 : 0;
					}
				}
				break;
				case MenuDefine.eCardSortType.Time:
				{
					sortValue = cardMasterData.baseData.coolTimeNormalMax;
				}
				break;
				case MenuDefine.eCardSortType.Lv:
				{
					sortValue = cardData.level;
				}
				break;
				case MenuDefine.eCardSortType.Power:
				{
					// Power, Attack, Defense and Blow each scale a master min and max pair by the
					// card's level through Utility.CalculateCardParameterByLevel, so the same card
					// can rank differently after it levels up.
					sortValue = Utility.CalculateCardParameterByLevel( cardData.level, cardMasterData.baseData.maxLevel, cardMasterData.baseData.hpMin, cardMasterData.baseData.hpMax );
				}
				break;
				case MenuDefine.eCardSortType.Attack:
				{
					sortValue = Utility.CalculateCardParameterByLevel( cardData.level, cardMasterData.baseData.maxLevel, cardMasterData.baseData.atkMin, cardMasterData.baseData.atkMax );
				}
				break;
				case MenuDefine.eCardSortType.Defense:
				{
					sortValue = Utility.CalculateCardParameterByLevel( cardData.level, cardMasterData.baseData.maxLevel, cardMasterData.baseData.defMin, cardMasterData.baseData.defMax );
				}
				break;
				case MenuDefine.eCardSortType.Blow:
				{
					sortValue = Utility.CalculateCardParameterByLevel( cardData.level, cardMasterData.baseData.maxLevel, cardMasterData.baseData.criticalMin, cardMasterData.baseData.criticalMax );
				}
				break;
			}
			
			return sortValue;
		}

		/// <summary>
		/// フィルタ情報の計算（属性）
		/// </summary>
		private bool CalcCategoryFilter( CardData cardData )
		{
			// Starts false, so a card whose category is not 1 to 4 is dropped whenever this filter
			// runs.
			var b = false;

			if( cardData == null || cardData.cardId == 0 )
			{// 外すボタン
				return true;
			}

			// The loop index doubles as the filter enum value; the SPATK, EXATK, SUPPORT and
			// ORNAMENT cases are matched to category values 1, 2, 3 and 4, and the result is the
			// flag for the card's own category. Example: with only the SPATK flag set, only
			// category 1 cards pass.
			for( int i = 0 ; i < m_FilterFlgCategory.Count ; ++i )
			{
				switch( (MenuDefine.eCardCategoryFilterType)i ) {
					case MenuDefine.eCardCategoryFilterType.SPATK:
						if( cardData.category == 1 ) {
							b = m_FilterFlgCategory[i];
						}
						break;

					case MenuDefine.eCardCategoryFilterType.EXATK:
						if( cardData.category == 2 ) {
							b = m_FilterFlgCategory[i];
						}
						break;

					case MenuDefine.eCardCategoryFilterType.SUPPORT:
						if( cardData.category == 3 ) {
							b = m_FilterFlgCategory[i];
						}
						break;

					case MenuDefine.eCardCategoryFilterType.ORNAMENT:
						if( cardData.category == 4 ) {
							b = m_FilterFlgCategory[i];
						}
						break;
				}
			}

			return b;
		}

		/// <summary>
		/// フィルタ情報の計算（アクション）
		/// </summary>
		private bool CalcActionFilter( CardData cardData )
		{
			var b = false;

			if( cardData == null || cardData.cardId == 0 )
			{// 外すボタン
				return true;
			}

			var cardMasterData = cardData.mstCardInfo;
			{
				// Only SPATK and EXATK cards are tested; every other category passes. Each branch
				// casts mstCardInfo to its category's master type to reach skillData.
				switch( (CardCategory)cardData.category ) 
				{
					case CardCategory.SPATK:
					{
						// In-state flags are ORed over the card's inState list, while each
						// out-state flag compares the single outState value. A side that matched
						// nothing passes only if none of its flags is set.
						var b_in  = false;
						var b_out = false;

						var cardSpatkMasterData = cardMasterData as App.MasterData.CardSpatk.CardSpatkInfo;

						for( var i = 0 ; i < m_FilterFlgAction.Count ; ++i )
						{
							switch( (MenuDefine.eSPATKorEXATKCardFilterType)i ) {
								case MenuDefine.eSPATKorEXATKCardFilterType.IN_TATA:
								{
									if( cardSpatkMasterData.skillData.inState.Contains( ChrDefine.eKENGEKI_STATUS.TATA ) )
									{
										b_in |= m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.IN_UKI:
								{
									if( cardSpatkMasterData.skillData.inState.Contains( ChrDefine.eKENGEKI_STATUS.UKI ) )
									{
										b_in |= m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.IN_BUTT:
								{
									if( cardSpatkMasterData.skillData.inState.Contains( ChrDefine.eKENGEKI_STATUS.BUTT ) )
									{
										b_in |= m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.OUT_TATA:
								{
									if( cardSpatkMasterData.skillData.outState == ChrDefine.eKENGEKI_STATUS.TATA )
									{
										b_out = m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.OUT_UKI:
								{
									if( cardSpatkMasterData.skillData.outState == ChrDefine.eKENGEKI_STATUS.UKI )
									{
										b_out = m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.OUT_BUTT:
								{
									if( cardSpatkMasterData.skillData.outState == ChrDefine.eKENGEKI_STATUS.BUTT )
									{
										b_out = m_FilterFlgAction[i];
									}
								}
								break;
							}
						}

						// The fallback treats flag indices 0 to 2 as the in-state group and 3 to 5
						// as the out-state group. Example: only IN_UKI set and inState lacking UKI
						// gives b_in false, and the fallback stays false because one in-state flag
						// is set, so the card is dropped.
						if( !b_in )
						{
							b_in = !m_FilterFlgAction[ 0 ] && !m_FilterFlgAction[ 1 ] && !m_FilterFlgAction[ 2 ];
						}

						if( !b_out )
						{
							b_out = !m_FilterFlgAction[ 3 ] && !m_FilterFlgAction[ 4 ] && !m_FilterFlgAction[ 5 ];
						}

						b = b_in && b_out;
					}
					break;

					case CardCategory.EXATK:
					{
						// Same logic as the SPATK branch, read through the EXATK master type.
						var b_in  = false;
						var b_out = false;

						var cardExatkMasterData = (cardMasterData as App.MasterData.CardExatk.CardExatkInfo);

						for( var i = 0 ; i < m_FilterFlgAction.Count ; ++i )
						{
							switch( (MenuDefine.eSPATKorEXATKCardFilterType)i ) {
								case MenuDefine.eSPATKorEXATKCardFilterType.IN_TATA:
								{
									if( cardExatkMasterData.skillData.inState.Contains( ChrDefine.eKENGEKI_STATUS.TATA ) )
									{
										b_in |= m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.IN_UKI:
								{
									if( cardExatkMasterData.skillData.inState.Contains( ChrDefine.eKENGEKI_STATUS.UKI ) )
									{
										b_in |= m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.IN_BUTT:
								{
									if( cardExatkMasterData.skillData.inState.Contains( ChrDefine.eKENGEKI_STATUS.BUTT ) )
									{
										b_in |= m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.OUT_TATA:
								{
									if( cardExatkMasterData.skillData.outState == ChrDefine.eKENGEKI_STATUS.TATA )
									{
										b_out = m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.OUT_UKI:
								{
									if( cardExatkMasterData.skillData.outState == ChrDefine.eKENGEKI_STATUS.UKI )
									{
										b_out = m_FilterFlgAction[i];
									}
								}
								break;
										
								case MenuDefine.eSPATKorEXATKCardFilterType.OUT_BUTT:
								{
									if( cardExatkMasterData.skillData.outState == ChrDefine.eKENGEKI_STATUS.BUTT )
									{
										b_out = m_FilterFlgAction[i];
									}
								}
								break;
							}
									
						}

						if( !b_in )
						{
							b_in = !m_FilterFlgAction[ 0 ] && !m_FilterFlgAction[ 1 ] && !m_FilterFlgAction[ 2 ];
						}

						if( !b_out )
						{
							b_out = !m_FilterFlgAction[ 3 ] && !m_FilterFlgAction[ 4 ] && !m_FilterFlgAction[ 5 ];
						}

						b = b_in && b_out;
					}
					break;

					default:
					{
						b = true;
					}
					break;
				}
			}

			return b;
		}

		/// <summary>
		/// フィルタ情報の計算（タイプ）
		/// </summary>
		private bool CalcTypeFilter( CardData cardData )
		{
			var b = false;

			if( cardData == null || cardData.cardId == 0 )
			{// 外すボタン
				return true;
			}

			var cardMasterData = cardData.mstCardInfo;
			// Only SUPPORT cards are narrowed, by buffId: the ATTACK, RECOVERY, BUFF and DEBUFF
			// cases compare it against "3", "2", "0" and "1", and the card passes if any matching
			// case has its flag set.
			switch( (CardCategory)cardData.category )
			{
				case CardCategory.SUPPORT:
				{
					// 全てがfalseの場合、すべての条件に適合する
					if( !m_FilterFlgType.TrueForAll(c => !c) )
					{
						for( int i = 0 ; i < m_FilterFlgType.Count ; ++i )
						{
							switch( (MenuDefine.eSUPPORTCardFilterType)i ) {
								case MenuDefine.eSUPPORTCardFilterType.ATTACK:
								{
									if( cardMasterData.baseData.buffId == "3" )
									{
										b |= m_FilterFlgType[i];
									}
								}
								break;

								case MenuDefine.eSUPPORTCardFilterType.RECOVERY:
								{
									if( cardMasterData.baseData.buffId == "2" )
									{
										b |= m_FilterFlgType[i];
									}
								}
								break;

								case MenuDefine.eSUPPORTCardFilterType.BUFF:
								{
									if( cardMasterData.baseData.buffId == "0" )
									{
										b |= m_FilterFlgType[i];
									}
								}
								break;

								case MenuDefine.eSUPPORTCardFilterType.DEBUFF:
								{
									if( cardMasterData.baseData.buffId == "1" )
									{
										b |= m_FilterFlgType[i];
									}
								}
								break;
							}
						}
					}
					else
					{
						b = true;
					}
				}
				break;

				default:
					b = true;
					break;
			}

			return b;
		}


		/// <summary>
		/// 初期化
		/// </summary>
		protected override void initializeListView()
		{
			AppDbg.Debug.Log( "initializeListView" );
			
			// Fixed sizes of 4 category, 6 action and 4 type flags, all false, meaning no filter;
			// ReqFilter and UpdateSortAndFilter call methods on these lists, so they must exist
			// before any request.
			m_FilterFlgCategory = new List<bool>();
			m_FilterFlgAction = new List<bool>();
			m_FilterFlgType = new List<bool>();

			for( var i = 0 ; i < 4 ; ++i )
			{
				m_FilterFlgCategory.Add( false );
			}

			for( var i = 0 ; i < 6 ; ++i )
			{
				m_FilterFlgAction.Add( false );
			}

			for( var i = 0 ; i < 4 ; ++i )
			{
				m_FilterFlgType.Add( false );
			}

			// Base initialization runs only after the flag lists are built.
			base.initializeListView();
		}

		/// <summary>
		/// 更新
		/// </summary>
		protected override void updateListView()
		{
			// Skipped while a rebuild is pending, from UpdateSortAndFilter until SortListFinishCo
			// clears isSorting.
			if(!isSorting){
				base.updateListView();
			}
		}
	}
}
