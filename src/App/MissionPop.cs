/*
 * Fills a popup with one row per mission prize and closes it through the mission scene. Awake runs
 * SetupList, which caches the scroll view's "Element" template and its "Content" parent and hides
 * the template, and then wires the NO button under "Btn_One". SetData clears earlier rows, clones
 * the template for each prize entry, attaches a PopItem, parents it under Content and passes it
 * that entry. PopItem turns a category and id into a display name, from master data tables or from
 * unconfirmed text keys. SetRoot must be called before the NO button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using App.Scene;

namespace App
{
	public class MissionPop : MonoBehaviour
	{
		/// <summary>
		/// One prize row, added to each cloned template at runtime; its SetData relies on the Text
		/// references that initializeObject finds.
		/// </summary>
		public class PopItem : Zenlavan.UIComponentBase
		{
			/// <summary>
			/// Both Text fields are assigned only in initializeObject, from children named "Text"
			/// and "Text_Num", and stay null if those children are absent.
			/// </summary>
			private Text Element_Text;
			private Text Element_Num;
		
			public void SetData(App.WebAPI.API_GetMissionPrize.DataList data)
			{
				// A null entry still produces a row, showing a placeholder name and a zero count.
				if (data == null)
				{
					Element_Text.text = "not prize";
					Element_Num.text = "×0";
					return;
				}

				string str = string.Empty;
				int category = data.category;
				int itemId   = data.itemId;
				int count    = data.count;
				Element_Text.text = getName(category,itemId);
				// Only a positive count is shown, so a count of 3 becomes "×3" and a count of 0 or
				// below leaves the count text empty.
				if (0 < count)
				{
					Element_Num.text = string.Format("×{0}",count);
				}
				else
				{
					Element_Num.text = string.Empty;
				}
				
			}			
		
			/// <summary>
			/// アイテムの名前を取ります
			/// </summary>
			/// <returns>アイテムの名前</returns>
			/// <param name="aCategory">A category.</param>
			/// <param name="aId">A identifier.</param>
			/// <remarks>マスターから取るのでこっちの変数を書き換えるという事は絶対にしないで下さい</remarks>
			private string getName(int aCategory, int aId)
			{
				int category = aCategory;
				int id       = aId;
				string name = string.Empty;
				// Card and material categories look the id up in their master table, and point and
				// money categories use fixed text keys. If the table or the entry is not found,
				// the name stays empty. An unlisted category of 42 gives " Unknown > [ 42 ]".
				switch ((MenuDefine.ePresentCategory)category)
				{
				case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SPATK :
				{
					App.MasterData.CardSpatk m = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.CardSpatk)) as App.MasterData.CardSpatk;
					if (m != null)
					{
						App.MasterData.CardSpatk.CardSpatkInfo info = m.GetSpAtkInfoFromID(id);
						if (info != null)
						{
							name = info.baseData.name;
						}
					}
				}
					break;
				case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_EXATK :
				{
					App.MasterData.CardExatk m = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.CardExatk)) as App.MasterData.CardExatk;
					if (m != null)
					{
						App.MasterData.CardExatk.CardExatkInfo info = m.GetExAtkInfoFromID(id);
						if (info != null)
						{
							name = info.baseData.name;
						}
					}
				}
					break;
				case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SUPPORT :
				{
					App.MasterData.CardSupport m = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.CardSupport)) as App.MasterData.CardSupport;
					if (m != null)
					{
						App.MasterData.CardSupport.CardSupportInfo info = m.GetSupportInfoFromID(id);
						if (info != null)
						{
							name = info.baseData.name;
						}
					}
				}
					break;
				case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_ORNAMENT :
				{
					App.MasterData.CardOrnament m = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.CardOrnament)) as App.MasterData.CardOrnament;
					if (m != null)
					{
						App.MasterData.CardOrnament.CardOrnamentInfo info = m.GetOrnamentInfoFromID(id);
						if (info != null)
						{
							name = info.baseData.name;
						}
					}
				}
					break;
				case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FREEPOINT :
					name = getUnconfirmedText("UT_CATEGORY_FREEPOINT");
					break;
				case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FRIENDPOINT :
					name = getUnconfirmedText("UT_CATEGORY_FRIENDPOINT");
					break;
				case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MONEY :
					name = getUnconfirmedText("UT_CATEGORY_MONEY");
					break;
				case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MATERIAL :
				{
					App.MasterData.MasterMaterial m = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance(true).GetAccessObjectWithType(typeof(App.MasterData.MasterMaterial)) as App.MasterData.MasterMaterial;
					if (m != null)
					{
						App.MasterData.MasterMaterial.MaterialInfo info = m.GetMaterialInfoFromID(id);
						if (info != null)
						{
							// Material entries carry their name directly rather than under
							// baseData.
							name = info.name;
						}
					}
				}
					break;
				case MenuDefine.ePresentCategory.PRESENT_CATEGORY_RRKPOINT :
					name = getUnconfirmedText("UT_CATEGORY_RRKPOINT");
					break;
				default :
					name = " Unknown > [ " + category.ToString() + " ]";
					break;
				}
				
				return name;
			}
			
			protected Transform findTransform(GameObject gobj, string name)
			{
				// Passing true includes inactive children, and the result includes gobj itself, so
				// Array.Find returns the first match in that order, or null.
				Transform[] trns = gobj.GetComponentsInChildren<Transform>(true);
				return System.Array.Find(trns, (Transform obj) => { return obj.name == name; });
			}
			
			private string getUnconfirmedText(string aKey)
			{
				return Scene.Present.GetUnconfirmedText(aKey);
			}
			
			/// <summary>最初に一回のみ呼ばれます。各パーツを取得するのに便利です</summary>
			protected override void initializeObject ()
			{
				// クリックイベントを有効化する
				AddEventNotifier<Zenlavan.UIClickEventNotifier>(this.gameObject, this);

				Transform trans = findTransform(this.gameObject, "Text");
				if (trans != null)
				{
					Element_Text = trans.GetComponent<Text>();
				}
				trans = findTransform(this.gameObject, "Text_Num");
				if (trans != null)
				{
					Element_Num = trans.GetComponent<Text>();
				}
			}
		}
	
		void Start()
		{}
		void Update()
		{}
		private GameObject m_ElementOrg;
		private GameObject m_ListView;
		private ScrollRectEx m_ScrollRectEx;
		private GameObject m_MissionScrollGo;
		private string[] btn_names;
		private App.Scene.Mission missionRoot;

		/// <summary>
		/// Rows made by SetData, kept so RemoveItemAll can destroy exactly those rows and not the
		/// hidden template.
		/// </summary>
		private List<PopItem> _itemList = new List<PopItem>();
		public void SetRoot(App.Scene.Mission root)
		{
			missionRoot = root;
		}

		
		public void SetData(App.WebAPI.API_GetMissionPrize.ResultData data)
		{
			// Clearing first makes each call replace the list instead of appending to it.
			RemoveItemAll();
			if (data != null
				&&  data.dataList != null
			    && 0 < data.dataList.Length)
			{
				int cnt = 0;
				foreach(var date in data.dataList)
				{
					// The template was deactivated in SetupList, so each clone is switched back
					// on. Clones are named by their index, "0", "1" and so on.
					GameObject genObj = (GameObject)Instantiate (m_ElementOrg);
					genObj.name = string.Format("{0}", cnt);
					genObj.SetActive(true);
					
					PopItem item = genObj.AddComponent<PopItem>();
					item.SetParent( m_ListView.transform );
										
					// データをセット
					item.SetData(date);
					
					_itemList.Add(item);
					
					cnt++;
				}
			}
		}
		
		/// <summary>全てのアイテムを削除する</summary>
		/// <remarks>Layout系の処理実行中に呼んではいけません</remarks>
		public void RemoveItemAll()
		{
			foreach(PopItem item in _itemList)
			{
				// Destroy only takes effect later in the frame, so the row is detached first to
				// drop it from the list's layout at once.
				item.cachedTransform.SetParent(null, false);
				GameObject.Destroy(item.gameObject);
			}
			_itemList.Clear();
		}
		
		/// <summary>NOボタン</summary>
		private void OnNoButton()
		{
			// missionRoot is null until SetRoot is called.
			missionRoot.onBtnPopClose();
		}
		
		protected Transform findTransform(GameObject gobj, string name)
		{
			Transform[] trns = gobj.GetComponentsInChildren<Transform>(true);
			return System.Array.Find(trns, (Transform obj) => { return obj.name == name; });
		}

		private void SetupList()
		{
			// Only the "Scroll View" lookup is checked; "Element" and "Content" are assumed to
			// exist under it.
			Transform trans = findTransform(this.gameObject, "Scroll View");
			if (trans != null)
			{
				Transform list_elm = findTransform(trans.gameObject, "Element");
				m_ElementOrg = list_elm.gameObject;

				m_MissionScrollGo = trans.gameObject;
				Transform trans2 = findTransform(trans.gameObject, "Content");
				m_ListView = trans2.gameObject;
				m_ScrollRectEx = m_ListView.GetComponent<ScrollRectEx>();
				// The template is hidden so that it never shows as a row itself; only its clones
				// are shown.
				m_ElementOrg.SetActive(false);
			}
		}

		/// <summary>
		/// SetupList runs here, so m_ElementOrg and m_ListView are ready before any SetData call.
		/// </summary>
		void Awake()
		{
			SetupList();
			Transform transBtn = findTransform(this.gameObject, "Btn_One");
			if (transBtn != null)
			{
				Transform trans = findTransform(transBtn.gameObject, "UI_Parts_Btn_NO_Child");
				Button btn = trans.gameObject.GetComponent<Button>();
				btn.onClick.AddListener(OnNoButton);
			}
		}
	}
}
