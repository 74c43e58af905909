/*
 * Builds and animates the parts of the battle result window. The category-two result part turns
 * the battle parameters' equipped special-attack, extra-attack and support cards into
 * per-character and support display arrays. It matches growth records to the same slot layout and
 * lets a screen tap skip the gauge animation. DropItemBox shows one dropped item inside a box
 * whose top and bottom sprites are picked by item type, and plays its open animation. GrowthResult
 * fills a card's level gauge frame by frame from a queue of experience bands, raising the level
 * each time a band fills, and FinalUpdate jumps straight to the end state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using App;
using App.WebAPI;
using Zenlavan;
using App.MasterData;

public partial class ActionSystemUI
{

	public partial class ActionUI_ResultWindow : ActionUI_Base
	{
		public partial class ResultCategoryTwo : ActionUI_ResultWindow.ResultCategoryBase
		{

			/// <summary>
			/// Slot order used by the per-character card arrays: three special-attack slots at 0 to
			/// 2 and the extra-attack slot at 3, which matches the fixed index 3 written for
			/// extra-attack cards and growth records below.
			/// </summary>
			public enum eSLOT_TYPE
			{
				SPATK1 = 0,
				SPATK2,
				SPATK3,
				EXATK
			}

			/// <summary>
			/// プレイヤーの装備情報からカード情報の生成
			/// </summary>
			private void CreatePlayerDeckInfo()
			{
				// The arrays are allocated before the parameter check, so the early return still
				// leaves arrays whose entries are all null, not null arrays, for later readers.
				mCh1EquipCards = new ResultCardInfo[MAX_CARD_SLOT];
				mCh2EquipCards = new ResultCardInfo[MAX_CARD_SLOT];
				mSupportEquipCards = new ResultCardInfo[MAX_SUPPORT_SLOT];

				ActionSystemParameter.Parameter param = App.LocalSystem<ActionSystem>.Instance.mParameter;
				if (param == null) {
					return;
				}

				CardSpatk cs = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(CardSpatk)) as CardSpatk;
				CardExatk ce = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(CardExatk)) as CardExatk;
				CardSupport csu = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(CardSupport)) as CardSupport;

				// Player 0 fills the first character's array and every other player index writes
				// into the second character's array.
				for (int i = 0; i < param.mPlayerNum; i++) {
					// Stops at the first player index past the special-attack list, which also
					// skips that player's extra-attack step.
					if (    param.mSpAtkCardList == null ||
					        param.mSpAtkCardList.Length <= i) {
						break;
					}

					if (param.mSpAtkCardList[i] != null &&
						param.mSpAtkCardList[i].mSpAtkCardData != null) {
						// Up to three special-attack cards per player, with j used directly as
						// slot 0 to 2; a shorter data array leaves the remaining slots null.
						for (int j = 0; j < 3; j++) {
							// 装備データ
							ActionSystemParameter.SkillCardData sdata = 
								(param.mSpAtkCardList[i].mSpAtkCardData.Length > j) ? param.mSpAtkCardList[i].mSpAtkCardData[j] : null;
							if (sdata != null){
								// 攻撃カードマスターデータ
								CardSpatk.CardSpatkInfo info = cs.GetSpAtkInfoFromID(sdata.mCardID);
								// mIndex locates the card in the user's owned card data, while
								// mCardID is what the master data lookup uses.
								int index = sdata.mIndex;
								// 編成済みのSPAtkカードデータ
								App.WebAPI.CardData cdata = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSpAtkCardDataFromIndex(index);
								
								// 表示用データにコンバート	
	                            ResultCardInfo resultInfo = new ResultCardInfo();
	                            // Missing master data gives an empty name, but the entry is still
	                            // stored, even when the owned card data was not found.
	                            resultInfo.name = ((info != null && info.baseData != null) ? info.baseData.name : string.Empty);
	                            resultInfo.cardData = cdata;
								// 設定
								if (i == 0) {
									mCh1EquipCards [j] = resultInfo;
								} else {
									mCh2EquipCards [j] = resultInfo;
								}
							}
						}
					}
					// The extra-attack card always goes to slot 3, after the three special-attack
					// slots.
					if (param.mExAtkCardList[i] != null &&
						param.mExAtkCardList[i].mExAtkCardData != null) {
						CardExatk.CardExatkInfo info = ce.GetExAtkInfoFromID(param.mExAtkCardList[i].mExAtkCardData.mCardID);
						int index = param.mExAtkCardList[i].mExAtkCardData.mIndex;
						// 編成済みのEXAtkカードデータ
						App.WebAPI.CardData cdata = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetExAtkCardDataFromIndex(index);

						// 表示用データにコンバート	
						ResultCardInfo resultInfo = new ResultCardInfo();
						resultInfo.name = ((info != null && info.baseData != null) ? info.baseData.name : string.Empty);
						resultInfo.cardData = cdata;
						// 設定
						if (i == 0) {
							mCh1EquipCards [3] = resultInfo;
						} else {
							mCh2EquipCards [3] = resultInfo;
						}
					}
				}
				// Support slots are shared rather than per player; a slot is filled only when both
				// the master info and the owned card data are found, otherwise it stays null.
				for (int i = 0; i < MAX_SUPPORT_SLOT; i++) {
					// 装備データ
					ActionSystemParameter.SupportCardData sdata = 
						(param.mSupportCardList.mSupportCardData.Length > i) ? param.mSupportCardList.mSupportCardData[i] : null;
					if (sdata != null){
						// サポートカードマスターデータ
						CardSupport.CardSupportInfo info = csu.GetSupportInfoFromID(sdata.mCardID);
						int index = sdata.mIndex;
						// 編成済みのサポートカードデータ
						App.WebAPI.CardData cdata = SingletonGO<UserDataManager>.Instance.GetData<UDCardData>().GetSupportCardDataFromIndex(index);
						
						if (info == null || cdata == null) {
							continue;
						}
						
						// 表示用データにコンバート	
						ResultCardInfo resultInfo = new ResultCardInfo();
						resultInfo.name = info.baseData.name;
						resultInfo.cardData = cdata;
						// コレクション
						mSupportEquipCards[i] = resultInfo;
					}
				}
			}

			/// <summary>
			/// イベントトリガー登録
			/// </summary>
			public void SetTouchScreen()
			{
				// Without the result layout object, no trigger is registered and taps have no
				// effect.
				if (mLayoutBattleResultObj == null) {
					return;
				}
				
				EventTrigger mTrigger = mLayoutBattleResultObj.AddComponent<EventTrigger>();
				EventTrigger.Entry entry = new EventTrigger.Entry();
				entry.eventID = EventTriggerType.PointerClick;
				
				entry.callback.AddListener((data) => {
					OnTouchScreen();
				});
				
				mTrigger.triggers.Add(entry);
			}

			/// <summary>
			/// タッチ
			/// </summary>
			private void OnTouchScreen()
			{
				// A tap during the gauge update or card display moves to GAUGE_UPDATE_SKIP; once
				// in that step or any later one, further taps change nothing.
				switch(C2Step) {
				case eCATEGORY2_STEP.GAUGE_UPDATE:
				case eCATEGORY2_STEP.CARD_DISP:
					C2Step = eCATEGORY2_STEP.GAUGE_UPDATE_SKIP;
					break;

                case eCATEGORY2_STEP.GAUGE_UPDATE_SKIP:
                case eCATEGORY2_STEP.FRIEND_PROMOTION:
                case eCATEGORY2_STEP.NEXT_DISP:
                case eCATEGORY2_STEP.NEXT_WAIT:
                    break;
				}
			}

			/// <summary>
			/// GrowthCard の情報からサポートカードの情報だけを準備する
			/// </summary>
			/// <returns>The growth card data by support.</returns>
			/// <param name="growthCardList">Growth card datas.</param>
			private List<GrowthData> SelectGrowthCardDataBySupport(GrowthData[] growthCardList)
			{
				// The result always has two entries, one per support slot, so callers can index by
				// slot even when no growth data arrived.
				List<GrowthData> retList = new List<GrowthData>() { null, null };
				if (growthCardList == null || growthCardList.Length <= 0) {
					return retList;
				}

				GrowthData[] supportCardList = 
					Array.FindAll<GrowthData>(growthCardList, data => {
					return data.type == "SUPPORT";
				});

				// Only the first MAX_SUPPORT_SLOT support records are placed; later matches are
				// ignored.
				for (int i = 0; i < supportCardList.Length && i < MAX_SUPPORT_SLOT; ++i) {
					// slotId is 1-based: slotId 2 goes to index 1, and 0 or negative values are
					// clamped to index 0.
					int index = Math.Max(0, supportCardList[i].slotId - 1);
					retList [index] = supportCardList [i];
				}

				return retList;
			}
			
			/// <summary>
			/// GrowthCardの情報から指定Characterのカードの情報だけを抜き出す
			/// </summary>
			/// <returns>The growth card data by character identifier.</returns>
			/// <param name="growthCardList">Growth card datas.</param>
			/// <param name="charaId">Chara identifier.</param>
			private List<GrowthData> SelectGrowthCardDataByCharaId(GrowthData[] growthCardList, int charaId)
			{
				// Four entries in eSLOT_TYPE order: three special-attack slots, then the
				// extra-attack slot at index 3.
				List<GrowthData> retList = new List<GrowthData>() { null, null, null, null };
				if (growthCardList == null || growthCardList.Length <= 0) {
					return retList;
				}

				GrowthData[] spatkCardList =
					Array.FindAll<GrowthData>(growthCardList, data => {
					return data.charaId == charaId && data.type == "SPATK";
				});
				// Find returns only the first extra-attack record for the character; any further
				// ones are ignored.
				GrowthData exatkCard = 
					Array.Find<GrowthData>(growthCardList, data => {
					return data.charaId == charaId && data.type == "EXATK";
				});

				for (int i = 0; 
				     i < spatkCardList.Length && i < MAX_CARD_SLOT - 1; ++i) {
					int index = Math.Max(0, spatkCardList[i].slotId - 1);
					retList[index] = (spatkCardList[i]);
				}
				if (exatkCard != null) {
					retList[3] = (exatkCard);
				}

				return retList;
			}
		}

		/// <summary>
		/// Wraps one reward box on the result screen: Init caches the count text, icon parent,
		/// animator and box images by fixed child paths, and SetUI fills them from one dropped
		/// item.
		/// </summary>
		public class DropItemBox
		{
			/// <summary>
			/// アイテムボックスオブジェクト
			/// </summary>
			public GameObject mItemBoxObj;

            /// <summary>
            /// アニメーター
            /// </summary>
            public Animator mAnimator;

			/// <summary>
			/// 獲得アイテム名称表示用テキスト.
			/// </summary>
			public Text mTextCount;

            /// <summary>
            /// 獲得アイテム情報.
            /// </summary>
			public DorpItem mData;

			/// <summary>
			/// アイテムボックス（トップ）
			/// </summary>
			private Image mItemBoxTopImage;
			
			/// <summary>
			/// アイテムボックス（ボトム）
			/// </summary>
			private Image mItemBoxBottomImage;

			/// <summary>
			/// アイテムアイコン格納対象
			/// </summary>
			private Transform mIconParentTrans;
            /// <summary>
            /// カード表示用のプレハブ
            /// </summary>
			public GameObject partsCardChildPref;

            /// <summary>
            /// アイテム表示用のプレハブ
            /// </summary>
			public GameObject itemIconChildPref;

			/// <summary>
			/// The bottom sprites sit this many entries after the top sprites in the battle-result
			/// sprite list; item type 2 uses sprite 2 for the top and sprite 7 for the bottom.
			/// </summary>
			public readonly int ITEM_BOX_SPRITE_OFFSET = 5;

			/// <summary>
			/// The prefabs are stored before Init so that SetUI can later instantiate a card or
			/// item icon under the box.
			/// </summary>
			public DropItemBox(GameObject uiObj, GameObject cardPref, GameObject itemPref) {
				partsCardChildPref = cardPref;
				itemIconChildPref = itemPref;
				Init (uiObj);
			}

			/// <summary>
			/// 初期化.
			/// </summary>
			/// <param name="uiObj">Ui object.</param>
			public void Init(GameObject uiObj)
			{
				// A null object leaves every cached field unset, and SetVisible then does nothing.
				if (uiObj == null) {
					return;
				}

				mItemBoxObj = uiObj;

				GameObject countText = uiObj.transform.FindChild("Item/Text").gameObject;
				mTextCount = countText.GetComponent<Text> ();

                mAnimator = uiObj.GetComponent<Animator>();

				mIconParentTrans = uiObj.transform.FindChild("Item/Null_Item");

                // アイテムボックス
				mItemBoxTopImage = uiObj.transform.FindChild("Box_Top").gameObject.GetComponent<Image>();
				mItemBoxBottomImage = uiObj.transform.FindChild("Box_Bottom").gameObject.GetComponent<Image>();
			}

			/// <summary>
			/// UI更新
			/// </summary>
			/// <param name="data">Data.</param>
			public void SetUI(DorpItem data)
			{
				// Null data hides the box rather than clearing its contents.
				if (data == null) {
					SetVisible (false);
					return;
				}

				mData = data;

				SetVisible (true);

				UISpriteList spriteData = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_RESULT);
				if (spriteData != null) {
					// アイテムボックス（トップ）
					if (mItemBoxTopImage != null) {
						// The item type is used directly as the index into the sprite list.
						int spriteIndex = data.type;
						mItemBoxTopImage.sprite = spriteData.Get(spriteIndex);
					}

					// アイテムボックス（ボトム）
					if (mItemBoxBottomImage != null) {
						int spriteIndex = data.type + ITEM_BOX_SPRITE_OFFSET;
						mItemBoxBottomImage.sprite = spriteData.Get(spriteIndex);
					}
				}

				// アイテム
				if (data.IsCardCategory()) {
					// カードアイテム
					UIPartsCardChild cardChild = CreatePartsCardChild("Reward_Card", partsCardChildPref, mIconParentTrans);
					ResultCardData resultCardData = new ResultCardData(data);
					cardChild.SetDetail(resultCardData);
				} else {
					UIPartsItemIconChild iconChild = CreatePartsItemIconChild("Reward_Item", itemIconChildPref, mIconParentTrans);
					App.ItemInfo itemInfo = new App.ItemInfo(data.category, data.itemId, data.count);
                    iconChild.SetDetail(itemInfo);
					// The icon is given a count of 0, while the amount appears in the box's own
					// count text set below.
					iconChild.SetCount(0);
				}

				// 獲得個数
				mTextCount.text = string.Format("× {0}", data.count);
			}

            /// <summary>
            /// 開く
            /// </summary>
            public void Open()
            {
                // An inactive box gets no Open trigger.
                if (!mItemBoxObj.activeSelf)
                {
                    return;
                }

                if (mAnimator != null)
                {
                    mAnimator.SetTrigger("Open");
                }
            }

            /// <summary>
            /// 開いたかどうか
            /// </summary>
            /// <returns></returns>
            public bool IsOpened()
            {
                if (!mItemBoxObj.activeSelf)
                {
                    return false;
                }

                if (mAnimator == null)
                {
                    return false;
                }

                // True while the current state of animator layer 0 has a normalized time below 1,
                // meaning that state has not yet played through once; a hidden box or a missing
                // animator gives false.
                return mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f;
            }

			/// <summary>
			/// 表示制御.
			/// </summary>
			/// <param name="visible">If set to <c>true</c> visible.</param>
			public void SetVisible(bool visible)
			{
				if (mItemBoxObj != null) {
					mItemBoxObj.SetActive (visible);
				}
			}

            /// <summary>
            /// カード表示用の生成
            /// </summary>
            /// <param name="name">Name.</param>
            /// <param name="pref">Pref.</param>
            /// <param name="parent">Parent.</param>
			private UIPartsCardChild CreatePartsCardChild(string name, GameObject pref, Transform parent)
			{
				// A missing prefab yields null and creates no object.
				if (pref == null) {
					return null;
				}
				
				GameObject obj = UnityEngine.Object.Instantiate(pref) as GameObject;
				obj.name = name;
				obj.SetActive(true);
				
				if (parent != null) {
					// Passing false keeps the prefab's local layout under the new parent, and the
					// local position is then reset to the parent's origin.
					obj.transform.SetParent(parent, false);
					RectTransform trans = obj.GetComponent<RectTransform>();
					if (trans != null) {
						trans.localPosition = new Vector3(0, 0, 0);
					}
				}
				
				UIPartsCardChild uiParts = new UIPartsCardChild(obj.transform);
				return uiParts;
			}

            /// <summary>
            /// アイテムアイコン用の生成
            /// </summary>
            /// <param name="name">Name.</param>
            /// <param name="pref">Pref.</param>
            /// <param name="parent">Parent.</param>
			private UIPartsItemIconChild CreatePartsItemIconChild(string name, GameObject pref, Transform parent)
			{
				// A missing prefab yields null and creates no object.
				if (null == pref) {
					return null;
				}
				
				GameObject obj = UnityEngine.Object.Instantiate(pref) as GameObject;
				obj.name = name;
				obj.SetActive(true);
				
				if (parent != null) {
					obj.transform.SetParent(parent, false);
					RectTransform trans = obj.GetComponent<RectTransform>();
					if (trans != null) {
						trans.localPosition = new Vector3(0, 0, 0);
					}
				}
				
				UIPartsItemIconChild uiParts = new UIPartsItemIconChild(obj.transform);
				return uiParts;
			}
		}

		/// <summary>
		/// Animates one card's level and experience gauge. SetUI loads the card's current exp and
		/// level and a queue of LevelUpInfo bands, each with a minExp and maxExp. Update, called
		/// each frame, alternates DATA_SET, which takes the next band, and GAUGE_UP, which adds exp
		/// until the band fills or the total is reached, until the queue is empty.
		/// </summary>
		public class GrowthResult
		{
			/// <summary>
			/// DATA_SET loads the next band, GAUGE_UP fills it, and END means nothing is left to
			/// animate; IsUpdated reports END.
			/// </summary>
			public enum eDISP_STEP
			{
				DATA_SET = 0,
				GAUGE_UP,
				END,
			}

			/// <summary>
			/// 成長オブジェクト
			/// </summary>
			public GameObject mGrowthResultObj;

			/// <summary>
			/// パーツレベルオブジェクト
			/// </summary>
			public GameObject mPartsLevelObj;

			/// <summary>
			/// レベルアップオブジェクト
			/// </summary>
			public GameObject mLevelUpObj;

			/// <summary>
			/// カード名
			/// </summary>
			public Text mCardNameText;

			/// <summary>
			/// レベルの数値
			/// </summary>
			public Text mLevelText;

			/// <summary>
			/// ゲージ
			/// </summary>
			public Image mImageGauge;

			/// <summary>
			/// カード情報
			/// </summary>
			private ActionSystemUI.ActionUI_ResultWindow.ResultCardInfo mCardInfo;

			/// <summary>
			/// 成長データ （API情報）
			/// </summary>
			private GrowthData mGrowthData;

			/// <summary>
			/// Experience currently shown; it starts at the card's stored exp and grows each frame
			/// up to mGrowthData.totalExp.
			/// </summary>
			private float mTempExp;

			/// <summary>
			/// Level currently shown; it goes up by one each time a band's gauge reaches full.
			/// </summary>
			private int mLevel;

			/// <summary>
			/// レベルアップ情報
			/// </summary>
			public Queue<App.Scene.LevelUpInfo> mInfos;

			/// <summary>
			/// レベルアップ情報（オブジェクト参照用）
			/// </summary>
			public App.Scene.LevelUpInfo mCurrentInfo;
			public int mIndex;

			/// <summary>
			/// Starting at END means Update does nothing until SetUI finds growth data with a
			/// usable band.
			/// </summary>
			private eDISP_STEP mStep = eDISP_STEP.END;

			/// <summary>
			/// カード表示の外枠
			/// </summary>
			private UIPartsCardChild mUIPartsCardChild;

			/// <summary>
			/// Base gain per second, multiplied by the current level and mAddExpFactor; at level 5
			/// with a factor of 1, the shown exp rises by 80 * 5 = 400 per second.
			/// </summary>
			private float mAddGaugeVal = 80.0f;
			/// <summary>
			/// Speeds up the fill in proportion to the exp gained, never going below 1.
			/// </summary>
			private float mAddExpFactor = 1.0f;

			private Animator mLevelUpAnimator;

			public GrowthResult(GameObject obj)
			{
				Init (obj);
			}

			/// <summary>
			/// 初期化
			/// </summary>
			/// <param name="uiObj">Ui object.</param>
			public void Init(GameObject uiObj)
			{
				if (uiObj == null) {
					return;
				}

				mGrowthResultObj = uiObj;
				
				GameObject textName = uiObj.transform.FindChild("Name").gameObject;
				mCardNameText = textName.GetComponent<Text>();

				mUIPartsCardChild = new UIPartsCardChild(uiObj.transform.FindChild("UI_Parts_Card_Child"));
				// The card's own level number is hidden because the level is shown in the separate
				// level text.
				mUIPartsCardChild.gameObject.transform.Find("Pos/Point/Bill/Text_Lv_Num").gameObject.SetActive(false);

				mPartsLevelObj = uiObj.transform.FindChild("UI_Parts_Lv_Child").gameObject;

				// レベル表示
				GameObject textLevel = uiObj.transform.FindChild("UI_Parts_Lv_Child/Lv_Num").gameObject;
				mLevelText = textLevel.GetComponent<Text >();

				// ゲージ
				GameObject gauge = uiObj.transform.FindChild("UI_Parts_Lv_Child/Lv_Gauge/Gauge").gameObject;
				mImageGauge = gauge.GetComponent<Image> ();
				
				mLevelUpObj = uiObj.transform.FindChild("UI_Parts_Lv_Child/Lv_UP").gameObject;
				mLevelUpAnimator = mLevelUpObj.GetComponent<Animator> ();

				// タッチイベント登録
				GameObject cardButton = uiObj.transform.FindChild("UI_Parts_Card_Child").gameObject;
				EventTrigger triggerEvent = cardButton.gameObject.AddComponent<EventTrigger>();
				// The trigger list is replaced, and the click handler calls OnCardButtonClick,
				// which only returns null.
				triggerEvent.triggers = new List<EventTrigger.Entry>();
				var eventEntry = new EventTrigger.Entry();
				eventEntry.eventID = EventTriggerType.PointerClick;
				
				eventEntry.callback.AddListener((x) =>
				                                {
					OnCardButtonClick(null, null);
				});
				triggerEvent.triggers.Add(eventEntry);
			}
			
			/// <summary>
			/// Drops the growth data and the current band and empties the queue, which is the card
			/// info's own queue because SetUI stores that reference.
			/// </summary>
			public void Clear()
			{
				mGrowthData = null;
				mCurrentInfo = null;
				mInfos.Clear();
			}

			/// <summary>
			/// UI更新
			/// </summary>
			/// <param name="cardInfo">Card info.</param>
			public void SetUI(ResultCardInfo cardInfo)
			{
				if (mGrowthResultObj == null) {
					return;
				}

				// With no card, a placeholder detail is shown and the level part is hidden; the
				// display step is left as it was.
				if (cardInfo == null || cardInfo.cardData == null) {
					if (mUIPartsCardChild != null) {
						mUIPartsCardChild.SetDetail(new App.WebAPI.API_GetHelperList.SupportCardData());
					}

					mPartsLevelObj.SetActive (false);

					return;
				}

				// メンバー設定
				mCardInfo = cardInfo;
				mGrowthData = cardInfo.growthData;
				// The queue is the same object the card info holds, so dequeuing here also
				// consumes it for any other reader.
				mInfos = cardInfo.levelUpInfoQueue;

				mTempExp = cardInfo.cardData.exp;
				mLevel = cardInfo.cardData.level;

				if (mCardInfo.growthData != null) {
					// 0以下防止
					mAddExpFactor = Mathf.Max (1, mCardInfo.growthData.addExp / 100.0f);
				}

				// ゲージ初期位置設定
				float gaugeValue = 0.0f;
				bool isUpdate = false;
				if (mInfos != null && mInfos.Count > 0) {
					// The first band is taken here so the gauge starts at the right fraction;
					// UpdateData reuses it instead of dequeuing again, because mCurrentInfo is
					// already set.
					mCurrentInfo = mInfos.Dequeue ();
					// A band with no width counts as nothing to animate: the gauge stays at 0 and
					// the step becomes END.
					isUpdate = (mCurrentInfo.maxExp - mCurrentInfo.minExp) > 0;
					if(isUpdate) {
						gaugeValue = getGaugeValue (mTempExp, mCurrentInfo.minExp, mCurrentInfo.maxExp);
					}
				}

				// ゲージ
				this.setFillAmount (gaugeValue);
				// カード情報
				if (mUIPartsCardChild != null) {
					mUIPartsCardChild.SetDetail(cardInfo.cardData);
				}
				// レベル設定
				this.setLevelText (mLevel);
				// 名前設定
				this.setNameText (mCardInfo.name);

				// The animation runs only when there is growth data and the first band has width;
				// otherwise the stored values stay on screen.
				mStep = (mGrowthData != null && isUpdate) ? eDISP_STEP.DATA_SET : eDISP_STEP.END;
			}

			public void Update()
			{
				switch (mStep) {
				case eDISP_STEP.DATA_SET:
					UpdateData();
					break;
				case eDISP_STEP.GAUGE_UP:
					UpdateGauge();
					break;
				case eDISP_STEP.END:
				default:
					break;
				}
			}

			/// <summary>
			/// 情報更新
			/// </summary>
			private void UpdateData()
			{
				// A new band is dequeued only after UpdateGauge has cleared the finished one.
				if (mInfos != null && mInfos.Count > 0) {
					if (mCurrentInfo == null) {
						mCurrentInfo = mInfos.Dequeue();
					}
				}

				// No band is left, so the animation ends.
				if (mCurrentInfo == null) {
					mStep = eDISP_STEP.END;
					return;
				}
				
				float gaugeValue = 0.0f;
				gaugeValue = getGaugeValue(mTempExp, mCurrentInfo.minExp, mCurrentInfo.maxExp);
				this.setFillAmount (gaugeValue);
				// レベル
				this.setLevelText (mLevel);

				mStep = eDISP_STEP.GAUGE_UP;
			}

			/// <summary>
			/// ゲージアップ
			/// </summary>
			private void UpdateGauge()
			{
				if (mCurrentInfo == null) {
					mStep = eDISP_STEP.END;
					return;
				}

				bool noMore = false;
				// Multiplying by deltaTime keeps the fill speed independent of the frame rate.
				mTempExp += (mAddGaugeVal * mLevel * mAddExpFactor * Time.deltaTime);

				// The shown exp is capped at the card's total, and noMore marks this as the final
				// band.
				if (mTempExp >= mGrowthData.totalExp) {
					mTempExp = mGrowthData.totalExp;
					noMore = true;
				}

				float gaugeValue = getGaugeValue(mTempExp, mCurrentInfo.minExp, mCurrentInfo.maxExp);
				this.setFillAmount (gaugeValue);

				// With band 100 to 200, exp reaching 200 gives a fill of 1, which raises the level
				// and plays the level-up animation. The step then returns to DATA_SET for the next
				// band, and ends there if none remain.
				if (noMore || gaugeValue >= 1.0f) {
					if (gaugeValue >= 1.0f) {
						mLevel++;
						StartLevelUpAnim();
						// レベル
						this.setLevelText (mLevel);
					}

					mStep = eDISP_STEP.DATA_SET;
					mCurrentInfo = null;
				}
			}

			/// <summary>
			/// レベルの数値設定
			/// </summary>
			/// <param name="level">Level.</param>
			private void setLevelText(int level)
			{
				if (mLevelText != null) {
					mLevelText.text = string.Format("Lv.{0}", level);
				}
			}

			/// <summary>
			/// 名前の設定
			/// </summary>
			/// <param name="name">Name.</param>
			private void setNameText(string name)
			{
				if (mCardNameText != null) {
					mCardNameText.text = name;
				}
			}

			/// <summary>
			/// ゲージの数値設定
			/// </summary>
			/// <param name="gauge">Gauge.</param>
			private void setFillAmount(float gauge)
			{
				if (mImageGauge != null) {
					mImageGauge.fillAmount = gauge;
				}
			}

			/// <summary>
			/// レベルアップアニメ
			/// </summary>
			private void StartLevelUpAnim()
			{
				if (mLevelUpAnimator != null) {
					mLevelUpAnimator.SetTrigger ("ON");
				}
			}

			/// <summary>
			/// 結果表示終了
			/// </summary>
			/// <returns><c>true</c>, if the display has finished, <c>false</c> otherwise.</returns>
			public bool IsUpdated()
			{
				return mStep == eDISP_STEP.END;
			}

			public void FinalUpdate()
			{
				if (mInfos != null && mInfos.Count > 0) {
					// Peeks at the last queued band without dequeuing it; with an empty queue, the
					// band in progress is used instead.
					mCurrentInfo = mInfos.ToArray() [mInfos.Count - 1];
				}
				
				if (mCurrentInfo == null) {
					mStep = eDISP_STEP.END;
					return;
				}
				
				// 強制反映
				float gaugeValue = getGaugeValue(mGrowthData.totalExp, mCurrentInfo.minExp, mCurrentInfo.maxExp);
				this.setFillAmount (gaugeValue);
				this.setLevelText (mGrowthData.totalLevel);

				if(mGrowthData.addLevel > 0)
					StartLevelUpAnim();

				mStep = eDISP_STEP.END;
			}

			/// <summary>
			/// 取り出し
			/// </summary>
			/// <param name="value">Value.</param>
			/// <param name="min">Minimum.</param>
			/// <param name="max">Max.</param>
			private float getGaugeValue(float value, float min, float max)
			{
				// Fraction of the band covered, clamped to 0 through 1: value 150 in band 100 to
				// 200 gives 0.5, anything below min gives 0, and anything above max gives 1.
				return Mathf.Clamp((value - min) / (max - min), 0.0f, 1.0f);
			}
			
			/// <summary>
			/// ボタンクリック時コールバック
			/// </summary>
			/// <param name="target">Target.</param>
			/// <param name="param">Parameter.</param>
			public object OnCardButtonClick(GameObject target, object[] param)
			{
				// Does nothing and returns null.
				return null;
			}

			/// <summary>
			/// レベルアップ情報を生成
			/// </summary>
			/// <param name="level">Level.</param>
			/// <param name="addLevel">Add level.</param>
			private List<App.Scene.LevelUpInfo> CreateExpTable(int level, int addLevel)
			{
				// Builds addLevel + 1 bands of 100 exp each, starting at the given level, and sets
				// the shown exp. For level 3 and addLevel 1, the shown exp is 230 and the bands
				// are 200 to 300 and 300 to 400.
				List<App.Scene.LevelUpInfo> retList = new List<App.Scene.LevelUpInfo> ();
				int lv = level;
				int LEVEL_EXP = 100;
				mTempExp = (Math.Max(1, (lv - 1)) * LEVEL_EXP) + 30;
				
				int roop = 1 + addLevel;
				for (int i = 0; i < roop; ++i) {
					App.Scene.LevelUpInfo info = new App.Scene.LevelUpInfo ();
					info.level = lv + i;
					info.minExp = (lv - 1) * LEVEL_EXP + (LEVEL_EXP * i);
					info.maxExp = (lv - 1) * LEVEL_EXP + (LEVEL_EXP * (1 + i));
					retList.Add(info);
				}
				
				return retList;
			}
		}

		public enum eRESULT_STATE
		{
			CATECORY1 = 0,
			CATECORY2
		}
	}
}
