/*
 * Shows the player's owned materials in a scrollable list as a sub scene over Home. StartScene
 * hides Home's footer, routes Home's back button to OnBackButton and starts a serializer that runs
 * LoadUI and then the user-data request for the material type. LoadUI loads the row prefab and the
 * canvas, and parallelCallback, passed to the parallelizer, starts SetupListView to fill the list,
 * play the open triggers and wire the back button. Both exits go through SetUpExit, which restores
 * Home before Exit, and DestroyScene destroys the loaded canvas. ItemListItem is the row class:
 * initializeItem caches its child components and SetData fills them per material.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using App.WebAPI;
using Zenlavan;

namespace App.Scene
{
	[SLua.DoNotToLua]
	public class MenuItem : SceneBase
	{
		/// <summary>
		/// Home sub scene found at start; when it is null, the back-button, footer and menu-list
		/// calls are skipped both here and in SetUpExit.
		/// </summary>
		private Home				m_HomeScene = null;
		private RectTransform		m_ContentRoot = null;
		/// <summary>
		/// Canvas instance loaded under the content root's parent; this scene owns it and
		/// DestroyScene destroys it.
		/// </summary>
		private GameObject			m_MenuItemTopGameObject = null;
		/// <summary>
		/// Row prefab asset used as the template for every list row; it stays null if the loaded
		/// object is not an AssetBundleAssetObject.
		/// </summary>
		private GameObject			m_MenuItemOriginal = null;
		private ListView			m_ListView;
		private Animator			m_MenuItemTopAnimator;
		private GameObject			m_MenuItemButtonObject;
		/// <summary>
		/// Set only at the end of SetupListView, so OnBackButton ignores back presses until the
		/// list is built.
		/// </summary>
		private bool				mIsOpneWindow = false;
		public LocalizedTextMapper	mTextMap;



		protected override void StartScene() 
		{
			AppDbg.Debug.Log("MenuItem");
				
			m_HomeScene = SceneManager.Instance.RootScene.GetSubScene<Home>();
			if (m_HomeScene)
			{
				// Home's back button now calls OnBackButton until SetUpExit clears it.
				m_HomeScene.SetBackBtnHandler(this.OnBackButton);
				m_HomeScene.OutFooterMenu();
			}
				
			m_ContentRoot = SingletonGO<UIManager>.GetInstance().GetRootContent() as RectTransform;

			{
				// The user-data call takes the serializer and returns the one that is then
				// started, so LoadUI is its first step.
				CoroutineManager.Serializer serialzer = CoroutineManager.BeginSerializer();

				// UI構築
				serialzer.Add( () => 
				{	
					LoadUI();
					return null;
				} );

				// menuItem取得
				serialzer = SingletonGO<UserDataManager>.Instance.GetDataSerializer( serialzer, (uint)UserDataType.MATERIAL );

				serialzer.AsStart();
			}
		}

		//戻るボタンが押された時などに呼ばれるコールバック
		private object OnBackButton( GameObject target, object[] cbParams )
		{
			// Before the list opens, a back press does nothing here, but true is still returned.
			if( mIsOpneWindow )
			{
				//アイテムルームを閉じてホームへ
				SetUpExit();
			}
			return true;
		}

		private void LoadUI()
		{
			// UIを読み込み
			CoroutineManager.IParallelizer parallelizer = 
				CoroutineManager.BeginParallelizer((Func<object>)parallelCallback, true);
					
			// The first branch holds a single step that does nothing; only the second branch loads
			// assets.
			parallelizer.Add(CoroutineManager.BeginSerializer()
				.Add(()=>
				{
					return null;
				}),null);
			
			// Within this serializer the row prefab is loaded before the canvas, so
			// m_MenuItemOriginal is set before the canvas step runs.
			parallelizer.Add(CoroutineManager.BeginSerializer()
				//アイテム用の1体分のオブジェクトを先に作る
				.Add(ResourceLoader.LoadPrefab("UI/Menu/Menu.assetbundle", "UI_Parts_Btn_Menu_Item"), 
				(obj) =>
				{
					AssetBundleAssetObject bundleObj = obj as AssetBundleAssetObject;
					if (bundleObj != null)
					{
						m_MenuItemOriginal = bundleObj.Asset as GameObject;
					}
					return null;
				})
				.Add(ResourceLoader.LoadPrefab("UI/Menu/Menu.assetbundle", "UI_Canvas_Menu_Item", m_ContentRoot.parent, true), 
				(obj) =>
				{
					m_MenuItemTopGameObject = obj as GameObject;
					if(m_MenuItemTopGameObject == null)
					{
						// A missing canvas breaks this serializer, so the animator and button
						// lookups below never run.
						return new CoroutineManager.Break(null);
					}
					// These FindChild paths must exist in the canvas prefab; a missing child makes
					// GetComponent or gameObject throw.
					m_MenuItemTopAnimator = m_MenuItemTopGameObject.transform.FindChild("UI_Layout_Card_Select_PopUP").GetComponent<Animator>();
					m_MenuItemButtonObject = m_MenuItemTopAnimator.transform.FindChild("Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child").gameObject;
					return null;
				})
				,null);
			
			parallelizer.AsStart("MenuItem Load");
		}

		private object parallelCallback()
		{
			this.CreateListView();
			return null;
		}




		protected override void UpdateScene() { }

		protected override void DestroyScene() 
		{ 
			if (m_MenuItemTopGameObject != null)
			{
				Destroy(m_MenuItemTopGameObject);
				m_MenuItemTopGameObject = null;
			}
		}

		/// <summary>
		/// Leaving through SetUpExit restores Home's footer and back handler before Exit, and true
		/// is returned.
		/// </summary>
		public override bool RequestCurrentDestroy() 
		{
			SetUpExit();

			return true;
		}

		void SetUpExit()
		{
			// Home is looked up again to clear the handler; the footer is only restored when a Home
			// sub scene was found at start.
			Home homeScene = SceneManager.Instance.RootScene.GetSubScene<Home>();
			if( homeScene ){
				homeScene.ClearBackBtnCB();
			}

			if (m_HomeScene)
			{
				m_HomeScene.InFooterMenu();
				m_HomeScene.SetInteractableFooterMenu(true);
				m_HomeScene.MenuListSetDisp(true);
			}

			Exit();
		}

		/// <summary>
		/// Looks up the key under the "5000." prefix, e.g. "Item_Back" reads "5000.Item_Back"; the
		/// mapper is fetched once and cached, and an empty string comes back when none is
		/// available.
		/// </summary>
		public string getText(string aID)
		{
			if (mTextMap == null)
			{
				mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
			}
			if (mTextMap != null)
			{
				return mTextMap.GetText("5000." + aID);
			}
			return string.Empty;
		}

		/// <summary>
		/// Searches gobj and all descendants, inactive ones included, and returns the first
		/// Transform whose name matches, or null.
		/// </summary>
		protected Transform findTransform(GameObject gobj, string name)
		{
			Transform[] trans = gobj.GetComponentsInChildren<Transform>(true);

			return Array.Find(trans, (obj) => obj.name == name);
		}

		private void CreateListView()
		{
			StartCoroutine(SetupListView());
		}

		/// <summary>
		/// Does all its work in one frame and then yields once.
		/// </summary>
		private IEnumerator SetupListView()
		{
			//リストのデータ受け取り
			SetupItemList();

			//リストアニメーション
			m_MenuItemTopAnimator.SetTrigger("Open");
			// Both triggers are set on the same animator, one to open the popup and one for the
			// single-button layout.
			m_MenuItemTopAnimator.SetTrigger("Btn_One");

			if( null != m_MenuItemButtonObject )
			{
				SingletonGO<UIManager>.GetInstance().SetButtonEvent( UIManager.LibraryType.uGUI, m_MenuItemButtonObject, 
					delegate( GameObject target, object[] param ) 
					{
						SoundPlayer.OK();

						SetUpExit();
						return null; 
					}				
					, null 
					, null 
				);

				// The button's first Text child gets the localized back label.
				m_MenuItemButtonObject.GetComponentInChildren<UnityEngine.UI.Text>().text = getText( "Item_Back" );
			}

			mIsOpneWindow = true;

			yield return 0;
		}


		//リストにデータを突っ込む
		private void SetupItemList()
		{
			// Materials come from the user data the start serializer requested.
			List<MaterialData> materialList = SingletonGO<UserDataManager>.Instance.GetData<UDMaterialData>().GetMaterialList();

			Transform t = this.findTransform(m_MenuItemTopGameObject, "Scroll View");
			
			if( null != t )
			{
				// The list view is built under the "Scroll View" child with the row prefab and
				// ItemListItem as the row type; 1 and 7 are passed as they stand.
				m_ListView = FreeUtil.InitListView<App.ListView>
					(ListViewBase.Direction.Vertical, t.GetComponent<RectTransform>(),"ListView", m_MenuItemOriginal, typeof(MenuItem.ItemListItem),1,7);
			}

			//要素を追加 
			if( materialList.Count == 0 )
			{
				// With no materials, one placeholder row is added whose ids of -1 make SetData
				// play the Nothing animation.
				ListItemData listItemData = m_ListView.AddItemData<ListItemData> 
					("item nothing", m_MenuItemOriginal);
				
				//初期化要素の時は-1をセット
				MaterialData data = new MaterialData();
				data.materialId	= -1;
				data.num		= -1;
						
				listItemData.ItemData = data;
			}
			else
			{
				foreach( MaterialData data in materialList)
				{
					// Each row key embeds the material id, e.g. material 12 gives "item:12".
					ListItemData listItemData = m_ListView.AddItemData<ListItemData> 
						(string.Format("item:{0}", data.materialId), m_MenuItemOriginal);
					
					listItemData.ItemData = data;
				}
			}
			
			//セルのセットに使うデータのデリゲートを登録
			m_ListView.SetItemDataChangedCallback ( 
				(GameObject target, object[] cbParams)=>
				{
					// cbParams[0] is taken as the row and cbParams[1] must be non-null before the
					// row is filled.
					if( cbParams[1] == null ) return null;
					
					ItemListItem itemListItem = cbParams[0] as ItemListItem;
					ListItemData data = itemListItem.ItemData as ListItemData;
					MaterialData	callData = data.ItemData as MaterialData;
					
					// アドレスに対してメンバ変数をセットする構造のため
					itemListItem.SetData( callData );
					
					return null;
				});
			
			//セル個別の初期化時に呼ばれるデリゲート 		
			m_ListView.SetInitializeItemCallback( 
				(GameObject target, object[] cbParams)=>
				{
					return null;
				}
			);
			
			//配置
			SingletonGO<CoroutineManager>.GetInstance().StartCO( null, FreeUtil.WaitOneTime(
				()=> 
			    {
					// Repositioning and scrolling are handed to FreeUtil.WaitOneTime rather than
					// run in this call.
					m_ListView.RepositionItem();
		                    m_ListView.ScrollPosition = new Vector2(0,1.5f);
				} 
			) );
		}

		//アイテムリスト用のクラス
		public class ItemListItem : ListItem
		{
			//Animatorのアニメーション名
			private const string AnimDisplay = "Display";
			private const string AnimNothing = "Nothing";
			
			private UnityEngine.UI.Button						Btn_Receive_Child;

			private UnityEngine.UI.Text							mItemName;

			private UnityEngine.UI.Text							mItemNum;

			private UnityEngine.UI.Text							mItemDescription;

			private UnityEngine.UI.Image						mItemIcon;

			// カードデータ描画制御クラス
			private UICardController							UI_Parts_Card_Child;


			//アイテムのアイコン
			private GameObject									UI_Parts_Item_Icon_Child;

			//カードと同じ画像をセットする台座となるImage。Maskの下の子として配置しておく
			private UnityEngine.UI.Image						mIconBaseImage;

			//カード差分の画像セットする
			private UnityEngine.UI.Image						mIconImage;

			/// <summary>
			/// Null when the row prefab lacks "UI_Layout_Menu_Item"; SetData then skips its
			/// triggers.
			/// </summary>
			private Animator									mItemAnim;
			
			private UIPartsItemIconChild						mUIPartsItemIcon;

			/// <summary>
			/// A materialId of -1 marks the placeholder row and only plays Nothing; other rows play
			/// Display and take name and description from master data and the count from data.num,
			/// e.g. 3 shows "3".
			/// </summary>
			public void SetData( MaterialData data ) 
			{
				if( null == data )
				{
					AppDbg.Debug.LogError( "MaterialData取得エラー");
					return;
				}

				//初期化要素の時
				if( data.materialId == -1 )
				{
					if(null != mItemAnim)
					{
						mItemAnim.SetTrigger(AnimNothing);
					}
				}
				else
				{
					if(null != mItemAnim)
					{
						mItemAnim.SetTrigger(AnimDisplay);
					}
					MasterData.MasterMaterial mstDataMaterial = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType( typeof(MasterData.MasterMaterial) ) as MasterData.MasterMaterial;
					
					if( null != mstDataMaterial)
					{
						//アイテム情報
						MasterData.MasterMaterial.MaterialInfo	hMaterialInfo = mstDataMaterial.GetMaterialInfoFromID( data.materialId );

						if( null != hMaterialInfo )
						{
							mItemName.text = hMaterialInfo.name;
							mItemNum.text = data.num.ToString();
							mItemDescription.text = hMaterialInfo.description;
						}
						
						// The icon is updated even when no master info was found for this id; 10
						// is passed as it stands.
						ItemInfo info = new ItemInfo(10, data.materialId, (int)data.num);
						mUIPartsItemIcon.SetDetail(info);
					}
					else
					{
						AppDbg.Debug.LogError( "mstDataMaterial が存在しない。" );
					}
				}
			}

			protected Transform findTransform(GameObject gobj, string name)
			{
				Transform[] trans = gobj.GetComponentsInChildren<Transform>(true);
				
				return Array.Find(trans, (obj) => obj.name == name);
			}

			/// <summary>
			/// Registers the click notifier, reports this row to its owning ListView, then caches
			/// components by child path.
			/// </summary>
			protected override void initializeItem()
			{
				AppDbg.Debug.Log("initializeItem");

				AddEventNotifier<UIClickEventNotifier>(this.gameObject, this );
				
				//自分の属しているリストビューを取得し、初期化を行ったセルの情報を送る
				listView = this.OwnerListView as ListView;

				if(null != listView )
				{
					listView.OnItemInitialize( this );
				}

				mItemAnim = findComponent<Animator>("UI_Layout_Menu_Item");
				mItemName = findComponent<UnityEngine.UI.Text>("UI_Layout_Menu_Item/Display/Content/Name/Text");
				mItemNum = findComponent<UnityEngine.UI.Text>("UI_Layout_Menu_Item/Display/Content/Name/Num");
				mItemDescription = findComponent<UnityEngine.UI.Text>("UI_Layout_Menu_Item/Display/Content/Details/Text");

				Transform t = findTransform(this.gameObject, "UI_Parts_Card_Child" );
				if(null != t)
				{
					// A new UICardController is added to the card child each time this runs.
					UI_Parts_Card_Child = t.gameObject.AddComponent<UICardController>() as UICardController;
				}
				
				t = findTransform(this.gameObject, "UI_Parts_Item_Icon_Child" );
				if(null != t)
				{
					UI_Parts_Item_Icon_Child = t.gameObject;

					Animator[] animators = UI_Parts_Item_Icon_Child.GetComponentsInChildren<Animator>();
					// Every Animator under the icon is disabled before the icon wrapper is built
					// and its count set to 0.
					Array.ForEach( animators, ( c =>
					{ 
						c.enabled =false;
					} ));
					mUIPartsItemIcon = new UIPartsItemIconChild(UI_Parts_Item_Icon_Child.transform);
					mUIPartsItemIcon.SetCount(0);
				}
			}

		}
	}
}
