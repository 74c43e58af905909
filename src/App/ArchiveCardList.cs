/*
 * Shows a card archive screen that lists every card defined in master data under four category
 * tabs and marks which ones the player has a library record for. On start it hides the home
 * footer, fetches the user's library records from the server, builds one card list per category,
 * loads the list item and canvas prefabs, wires the buttons and tabs, and fills the list view.
 * Category, sort type and sort order are kept in the ArchiveCardFilter singleton, which every
 * rebuild reads. Closing the screen or any API error fades to black, restores the home footer and
 * destroys this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace App {
namespace Scene {

[Serializable]
public class ArchiveCardList : Zenlavan.SceneBase {
    public enum eLIST_ITEM : int {
        NONE = 0, // 見つからない
        REMOVE, // 外す
        ADD, // 付ける
        LOCKED, // ロック中
        EQUIPED // 装備済み
    }

    public static readonly int INVALID_PARAM = -1;
    public static readonly string LIST_ITEM_NAME = "item_{0}";
    private static readonly string MENU_BUNDLE_NAME = "ui/menu/menu.assetbundle";
    private static readonly string DOJO_BUNDLE_NAME = "ui/menu/doujou.assetbundle";
    
    private Zenlavan.AssetBundleHandleBase _dialogBundle = null;
    private GameObject _top = null;
    private Canvas _topCanvas = null;
    private GameObject _UILayoutMenuCardList = null;
    private Animator _animator = null;
    private GameObject _cardListItem = null;
    private ListView _listView = null;											// リストビュー
    private GameObject _scrollView = null;										// スクロールビュー
    private Text _btnSortOrderText = null;										// ソート順ボタンのテキスト
    private Text _btnSortTypeText = null;										// ソート方法ボタンのテキスト
    private Text _cardNumText = null;											// 01/10の01(所持数)のテキスト
    private ToggleGroup _typeToggleGroup = null;
    
    /// <summary>
    /// Each Num field counts the listed entries of its category that matched a user library record,
    /// and each All field is the number of entries listed, so they become the two halves of the
    /// "01/10" counter.
    /// </summary>
    private int _spAtkNum = 0;                                          // 必殺技所持数
    private int _spAtkAll = 0;                                          // 必殺技所持数
    private int _exAtkNum = 0;                                          // EX技所持数
    private int _exAtkAll = 0;                                          // EX技所持数
    private int _supportNum = 0;                                        // サポート所持数
    private int _supportAll = 0;                                        // サポート所持数
    private int _ornamentNum = 0;                                       // 装飾所持数
    private int _ornamentAll = 0;                                       // 装飾所持数
    private List<App.WebAPI.LibraryUserData> _dataList;                  // ゲームサーバーから取得したユーザー図鑑一覧
    /// <summary>
    /// Each category list is rebuilt from master data in CreateArchiveCardDataList and is only read
    /// and sorted after that.
    /// </summary>
    private List<App.WebAPI.LibraryCardData> _spAtkList = new List<App.WebAPI.LibraryCardData>();                    // 必殺技一覧
    private List<App.WebAPI.LibraryCardData> _exAtkList = new List<App.WebAPI.LibraryCardData>();                    // EX技一覧
    private List<App.WebAPI.LibraryCardData> _supportList = new List<App.WebAPI.LibraryCardData>();                  // サポート一覧
    private List<App.WebAPI.LibraryCardData> _ornamentList = new List<App.WebAPI.LibraryCardData>();                 // 装飾一覧
    /// <summary>
    /// This holds a reference to one of the four category lists, not a copy, so sorting it sorts
    /// that category list in place and the order persists when the tab is switched back.
    /// </summary>
    private List<App.WebAPI.LibraryCardData> _currentDataList = new List<App.WebAPI.LibraryCardData>();              // 今表示中の一覧

    private Home m_HomeScene = null;
    private Zenlavan.LocalizedTextMapper _textMapper = null;

    /// <summary>
    /// 本クラスの起動処理を行う.
    /// </summary>
    protected override void StartScene() {
        gameObject.name = "ArchiveCardList";
        // The home sub-scene may be absent, so every use in this method is guarded; SetUpExit
        // later uses it unguarded to show the footer again.
        m_HomeScene = Zenlavan.Singleton<Zenlavan.SceneManager>.Instance.RootScene.GetSubScene<Home>();
        // フッターメニューを非表示にする.
        if (m_HomeScene) {
            m_HomeScene.OutFooterMenu();
        }
        if(!Zenlavan.Singleton<ArchiveCardFilter>.IsInstance){
            Zenlavan.Singleton<ArchiveCardFilter>.GetInstance(); // タブ状態を維持するためシングルトンじゃないとまずい
        }

        _textMapper = Zenlavan.Singleton<LocalizeManager>.GetInstance().TextMapper;

        // 図鑑一覧データ取得		
        App.WebAPI.API_GetLibraryUserData userDataAPI
            = new App.WebAPI.API_GetLibraryUserData(1,
                (result_info, result_code, result) => {
                    if (result_code != 0 || result == null) {
                        apiErrorBack();
                        return;
                    }
                    
                    // A nonzero result code or a missing result ends the loading indicator and
                    // returns to the menu; a missing list is treated as an empty library.
                    _dataList = (result.dataList != null) ? new List<App.WebAPI.LibraryUserData>(result.dataList) : new List<App.WebAPI.LibraryUserData>();
                    // The serializer runs its steps strictly in order, so data is built before the
                    // prefabs load, and the child item prefab is loaded before the canvas step
                    // calls SetUI, which passes _cardListItem to the list view setup.
                    Zenlavan.CoroutineManager.BeginSerializer()
                        .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                        .Add(() => {
                            // カードデータを作る
                            CreateArchiveCardDataList();
                            // This only sets a starting value; CreateCardList replaces it with the
                            // list for the stored category.
                            _currentDataList = _spAtkList;
                            return null;
                        })
                        .Add(Zenlavan.ResourceLoader.LoadPrefab(DOJO_BUNDLE_NAME, "UI_Parts_Card_Child"),
                            (obj) => {
                            // If the loaded object is not an asset bundle asset, _cardListItem
                            // stays null and the list view is set up without an item prefab.
                            Zenlavan.AssetBundleAssetObject obj1 = obj as Zenlavan.AssetBundleAssetObject;
                            if (obj1 != null) {
                                _cardListItem = obj1.Asset as GameObject;
                            }
                                return null;
                        })
                        .Add(Zenlavan.ResourceLoader.LoadPrefab(
                            MENU_BUNDLE_NAME, "UI_Canvas_Menu_Card_List", Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true),
                            (obj) => {
                                _top = obj as GameObject;
                                _top.SetActive(true);
                                _topCanvas = _top.GetComponent<Canvas>();
                                _UILayoutMenuCardList = _top.transform.FindChild("UI_Layout_Menu_Card_List").gameObject;
                                // SetUI must run before the list is created, because
                                // CreateCardList returns at once while _listView is still null.
                                SetUI();
                                //Animator処理
                                _animator = _UILayoutMenuCardList.GetComponent<Animator>();
                                _animator.SetTrigger("Open");
                                _animator.SetTrigger("Btn_One");
                                return null;
                            })
                        .Add(wait(0.5f))
                        .Add(() => { 
                                //カード一覧作る
                                CreateCardList(Zenlavan.Singleton<ArchiveCardFilter>.Instance.cardCategory, Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType, Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder);
                                LocalSystem<NowLoading>.Instance.EndLoading_S();
                                return null;
                            })
                        .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
                        .AsStart();
                    }, EndApiCBError, apiErrorBack);
        // The request is started before the loading indicator is shown; the indicator is ended in
        // the success path after the list is built, or in either error handler.
        userDataAPI.CallCoroutine(false);

        LocalSystem<NowLoading>.Instance.StartLoading_S();
    }

    /// <summary>
    /// Yields one WaitForSeconds so a fixed delay can be placed between serializer steps.
    /// </summary>
    private System.Collections.IEnumerator wait(float time) {
        yield return new WaitForSeconds(time);
    }

    private System.Collections.IEnumerator waitDisplayAnimation() {
        while(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) {
            yield return null;
        }
        yield return new Zenlavan.EndEnumerator(null);
    }

    private void SetUI() {
        // The close button is the single button in the Btn_One set and leaves the screen through
        // OnCloseButtonClick.
        GameObject btn = _UILayoutMenuCardList.transform.FindChild("Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child").gameObject;
        Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI,
            btn, OnCloseButtonClick);

        // ソートタイプボタン.
        btn = _UILayoutMenuCardList.transform.FindChild("Content/Point/Title/Btn_Refine").gameObject;                          // 絞込ボタンを取得
        Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI,
            btn, OnSortTypeButtonClick);                                                                             // ボタンのタップイベントを設定
        _btnSortTypeText = btn.transform.FindChild("Pos/Text").GetComponent<Text>();	// 絞込ボタンのテキストを取得
        // The button labels are set from the filter singleton so a reopened screen shows the sort
        // state from the previous visit.
        SetSortTypeButton(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType);

        // ソート順ボタン.
        btn = _UILayoutMenuCardList.transform.FindChild("Content/Point/Title/Btn_Sort").gameObject;                          // ソートボタンを取得
        Zenlavan.SingletonGO<Zenlavan.UIManager>.GetInstance().SetButtonEvent(Zenlavan.UIManager.LibraryType.uGUI,
            btn, OnSortOrderButtonClick);                                                                            // ボタンのタップイベントを設定
        _btnSortOrderText = btn.transform.FindChild("Pos/Text").GetComponent<Text>();	// ソートボタンのテキストを取得
        SetSortOrderButton(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder);

        _cardNumText = _UILayoutMenuCardList.transform.FindChild("Content/Point/Title/Text_Num").GetComponent<Text>();			        // カード所持数テキストを取得
        // The counter starts as "00/00" until CreateCardList writes the real counts for the
        // selected category.
        SetCardCount(0, 0);

        // リストビューをセットアップ.
        _scrollView = _UILayoutMenuCardList.transform.FindChild("Content/Point/Scroll/Scroll View").gameObject;     // スクロールビューを取得
				float itemw = 0.5f;
        _listView = FreeUtil.InitListViewEX<ListView>(Zenlavan.ListViewBase.Direction.Vertical,	// リストビューをセットアップ
													  _scrollView.GetComponent<RectTransform>(), "ArchiveCardListView",
													  _cardListItem, typeof(UICardListItem), 7, 35, itemw);

        // タブ切り替えセットアップ
        _typeToggleGroup = _UILayoutMenuCardList.transform.FindChild("Content/Tab_All").GetComponent<ToggleGroup>();
        // ItemType and CategoryName are parallel arrays: entry i names the tab object "Tab_" +
        // CategoryName[i] and the category value that tab selects.
        int[] ItemType = {(int)App.WebAPI.CardCategory.SPATK, (int)App.WebAPI.CardCategory.EXATK, (int)App.WebAPI.CardCategory.SUPPORT, (int)App.WebAPI.CardCategory.ORNAMENT};
        string[] CategoryName = {"Finisher", "SuperFinisher", "Support", "Ornament"};
        for(int i = 0; i < ItemType.Length; i++) {
            Toggle itemtoggle = _UILayoutMenuCardList.transform.FindChild("Content/Tab_All/Tab_"+CategoryName[i]).gameObject.GetComponentInChildren<Toggle>();
            // The toggle is renamed to the integer category value so the change handler can
            // recover the category by parsing the active toggle's name, e.g. a name equal to the
            // EXATK value selects EXATK.
            itemtoggle.name = ItemType[i].ToString();
            // The tab at index i is turned on when i equals the stored category value minus one,
            // so the first tab matches a category value of 1.
            if(i == (int)Zenlavan.Singleton<ArchiveCardFilter>.Instance.cardCategory-1){
                // isOn is set before the listener is added, so this initial selection does not
                // trigger a list rebuild; the serializer builds the first list instead.
                itemtoggle.isOn = true;
            }
            itemtoggle.group = _typeToggleGroup;
            itemtoggle.onValueChanged.AddListener(
                (isOn) => {
                    // Switching tabs raises the change event for both toggles; only the one turned
                    // on rebuilds the list, so each switch rebuilds once.
                    if(isOn) {
                        // The new category is written to the filter singleton before the rebuild,
                        // which reads it back, so the choice also survives leaving and reopening
                        // the screen.
                        Zenlavan.Singleton<ArchiveCardFilter>.Instance.cardCategory = (App.WebAPI.CardCategory)int.Parse(_typeToggleGroup.ActiveToggles().FirstOrDefault().name);
                        CreateCardList(Zenlavan.Singleton<ArchiveCardFilter>.Instance.cardCategory, Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType, Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder);
                        SoundPlayer.SELECT();
                    }
                }
            );
            _typeToggleGroup.RegisterToggle(itemtoggle);
        }
        // With switch-off disabled the group keeps one tab selected, so tapping the active tab
        // cannot leave no category chosen.
        _typeToggleGroup.allowSwitchOff = false;
    }

    // カード所持数テキストのセット
    public void SetCardCount(int num, int max) {
        if(_cardNumText != null) {
            // Counts are padded to at least two digits and a negative value shows as "--"; for
            // example num 3 and max 12 give "03/12", and num 123 gives "123".
            string currstr = (num < 0) ? "--" : string.Format("{0:D2}", num);
            string maxstr = (max < 0) ? "--" : string.Format("{0:D2}", max);
            _cardNumText.text = currstr + "/" + maxstr;
        }
    }
    
    // 絞込みボタン押下時
    private void OpenRefineDialog() {
        
    }

    // ソートボタン押下時
    private void OpenSortDialog() {
        
    }

    // このシーンが外れるとき
    public override bool RequestCurrentDestroy() {
        // The fade to black runs first and the exit work happens in its completion callback, so
        // the screen is torn down while hidden; the method returns true before any of it runs.
        Zenlavan.CoroutineManager.BeginSerializer()
            .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true),
                (dummy) => {
                    SetUpExit();
                    // Only this component is destroyed here; the instantiated canvas in _top is
                    // destroyed separately in DestroyScene.
                    Destroy(this);
                    return null;
                })
            .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
            .AsStart();
        return true;
    }

    protected override void DestroyScene() {
        // Destroys the canvas instance created from the menu bundle prefab and clears the
        // reference.
        GameObject.Destroy(_top);
        _top = null;
    }
    
    // シーン解除時
    private void SetUpExit() {
        
        // フッターメニュー領域を表示する.
        m_HomeScene.InFooterMenu();
        m_HomeScene.SetInteractableFooterMenu(true);
        m_HomeScene.MenuListSetDisp(true);
        
        //入口シーンを復帰.
        Exit(null);
    }
    
    // カードリストーの作成.
    private void CreateCardList(App.WebAPI.CardCategory category, ArchiveCardFilter.eSortType type, ArchiveCardFilter.eSortOrder order) {
        // This guard makes calls made before SetUI has created the list view do nothing.
        if( null == _listView ) return;

        // アイテムを除去.
        _listView.RemoveItemDataAll();
        _listView.RemoveItemAll();

        // コールバック関数を登録.
        _listView.SetInitializeItemCallback(this.InitializeItemCallback);
        _listView.SetItemDataChangedCallback(this.ItemDataChangedCallback);
        
        int currCount = 0;
        int maxCount = 0;
        // A category outside the four cases keeps the previous current list and leaves both counts
        // at zero, so the counter shows "00/00".
        switch(category) {
            case App.WebAPI.CardCategory.SPATK:
                _currentDataList = _spAtkList;
                currCount = _spAtkNum;
                maxCount = _spAtkAll;
                break;
            case App.WebAPI.CardCategory.EXATK:
                _currentDataList = _exAtkList;
                currCount = _exAtkNum;
                maxCount = _exAtkAll;
                break;
            case App.WebAPI.CardCategory.SUPPORT:
                _currentDataList = _supportList;
                currCount = _supportNum;
                maxCount = _supportAll;
                break;
            case App.WebAPI.CardCategory.ORNAMENT:
                _currentDataList = _ornamentList;
                currCount = _ornamentNum;
                maxCount = _ornamentAll;
                break;
        }

        // アイテム追加
        if(order == ArchiveCardFilter.eSortOrder.ASCENDING) {
            if(type == ArchiveCardFilter.eSortType.ID){
                _currentDataList.Sort((a, b) => a.cardData.cardId - b.cardData.cardId);
            } else if(type == ArchiveCardFilter.eSortType.RARITY) {
                _currentDataList.Sort((a, b) => {
                    if(a.cardData.mstCardInfo.baseData.rare - b.cardData.mstCardInfo.baseData.rare != 0){
                        return (a.cardData.mstCardInfo.baseData.rare - b.cardData.mstCardInfo.baseData.rare);
                    } else {
                        return (a.cardData.cardId - b.cardData.cardId);
                    }
                });
            }
        } else {
            if(type == ArchiveCardFilter.eSortType.ID){
                _currentDataList.Sort((a, b) => b.cardData.cardId - a.cardData.cardId);
            } else if(type == ArchiveCardFilter.eSortType.RARITY) {
                _currentDataList.Sort((a, b) => {
                    if(b.cardData.mstCardInfo.baseData.rare - a.cardData.mstCardInfo.baseData.rare != 0){
                        return (b.cardData.mstCardInfo.baseData.rare - a.cardData.mstCardInfo.baseData.rare);
                    } else {
                        return (b.cardData.cardId - a.cardData.cardId);
                    }
                });
            }
        }
        foreach(App.WebAPI.LibraryCardData card in _currentDataList) {
            // Each item is named from the card's per-category index, e.g. index 7 gives "item_7";
            // the indexes are unique within a category list, and the list is cleared first, so
            // names do not collide.
            Zenlavan.ListItemData listData = _listView.AddItemData<Zenlavan.ListItemData>(string.Format(LIST_ITEM_NAME, card.cardData.index), card);
        }

        // アイテムは一度に配置されるため、座標を変更してもスクロールビューの大きさは更新されない.
        // こういった場合はレイアウトグループでは上手く表示できないので、
        // コルーチンを使い、1フレーム待ってから座標を修正する.
        Zenlavan.SingletonGO<Zenlavan.CoroutineManager>.GetInstance().StartCO(null, FreeUtil.WaitOneTime(()=>{
            _listView.RepositionItem();
            // 一番上を指す位置にスクロールバーの位置を固定する.
            _listView.ScrollPosition = new Vector2(0f, 1f);
        }));
        
        //カード保有数
        SetCardCount(currCount, maxCount);
    }

    // アイテム初期化時コールバック.
    private object InitializeItemCallback(GameObject target, object[] cbParams) {
        // 引数を取得.
        UICardListItem cardItem = cbParams[0] as UICardListItem;
        if (null == cardItem) {
            return null;
        }
        
        // 長押し対応コンポーネントを追加.
        UIButtonCtrl button = cardItem.gameObject.AddComponent<UIButtonCtrl>();
        button.mScrollRectEx = _scrollView.GetComponent<ScrollRectEx>();

        // The handler reads the item's bound data when the press happens rather than capturing it
        // now, so an item object reused for another card opens the card it currently shows.
        button.onLongPress.AddListener(() => {
            // カル長押時カード詳細画面へ.
            Zenlavan.ListItemBase listItem = button.GetComponent<Zenlavan.ListItemBase>();
            App.WebAPI.LibraryCardData libraryCardData = (listItem.ItemData as Zenlavan.ListItemData).ItemData as App.WebAPI.LibraryCardData;
            CardDetails.SceneEntryParam sceneEntryParam = new CardDetails.SceneEntryParam();
            sceneEntryParam.mode = CardDetails.eDetailMode.LIBRARY;
            sceneEntryParam.cardData = libraryCardData.cardData;
            // The library state is passed only when the card has a user library record; otherwise
            // the detail scene gets the parameter's default state.
            if(libraryCardData.libraryData != null)
                sceneEntryParam.libState = ((App.WebAPI.LibraryCardData.eState)libraryCardData.libraryData.state);
            // Giving the detail scene a sorting order one above this canvas draws it over the card
            // list.
            sceneEntryParam.canvasSortingOrder = _topCanvas.sortingOrder+1;
            EntrySubScene<CardDetails>(sceneEntryParam);
        });
        return null;
    }
    // アイテムデータ更新コールバック.
    private object ItemDataChangedCallback(GameObject target, object[] cbParams) {
        // 引数を取得.
        UICardListItem cardItem = cbParams[0] as UICardListItem;
        if (null == cardItem) {
            return null;
        }

        // 長押しコンポーネントを取得.
        UIButtonCtrl button = cardItem.gameObject.GetComponent<UIButtonCtrl>();
        if (button) {
            // Resetting the long-press component when new data is bound to an item object clears
            // any press in progress that began with the previous card.
            button.Reset();
        }
        
        SetCardItem(cardItem);
        return null;
    }
    
    // カードアイテムのセットアップ
    private void SetCardItem(UICardListItem item) {
        // Items without bound data are skipped so that a partly set-up item does not reach
        // SetDetail.
        if (null == item || null == item.ItemData) return;
        
        Zenlavan.ListItemData data = item.ItemData as Zenlavan.ListItemData;
        App.WebAPI.LibraryCardData libraryCardData = data.ItemData as App.WebAPI.LibraryCardData;
        item.ui.SetDetail(libraryCardData);
    }

    // ソートボタン押下
    public object OnSortTypeButtonClick(GameObject target, object[] param) {
        // Tapping the button switches between ID and RARITY; any other stored type is left
        // unchanged but still triggers a relabel and rebuild.
        if(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType == ArchiveCardFilter.eSortType.ID) {
            Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType = ArchiveCardFilter.eSortType.RARITY;
        } else if(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType == ArchiveCardFilter.eSortType.RARITY) {
            Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType = ArchiveCardFilter.eSortType.ID;
        }
        SetSortTypeButton(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType);
        CreateCardList(Zenlavan.Singleton<ArchiveCardFilter>.Instance.cardCategory, Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType, Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder);
        SoundPlayer.SELECT();
        return null;
    }

    // ソートボタン押下
    public object OnSortOrderButtonClick(GameObject target, object[] param) {
        // Tapping the button switches between ascending and descending, then updates the label and
        // rebuilds the current category with the new order.
        if(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder == ArchiveCardFilter.eSortOrder.ASCENDING) {
            Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder = ArchiveCardFilter.eSortOrder.DESCENDING;
        } else if(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder == ArchiveCardFilter.eSortOrder.DESCENDING) {
            Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder = ArchiveCardFilter.eSortOrder.ASCENDING;
        }
        SetSortOrderButton(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder);
        CreateCardList(Zenlavan.Singleton<ArchiveCardFilter>.Instance.cardCategory, Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType, Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortOrder);
        SoundPlayer.SELECT();
        return null;
    }

    public object OnCloseButtonClick(GameObject target, object[] param) {
        // All exit work runs after the fade started by RequestCurrentDestroy; the select sound
        // plays right away.
        RequestCurrentDestroy();
        SoundPlayer.SELECT();
        return null;
    }
    
    // ソートタイプボタンのセット
    private void SetSortTypeButton(ArchiveCardFilter.eSortType type) {
        if(_btnSortTypeText == null)
            return;
        
        // The label is chosen from the filter singleton's current sort type, which all callers
        // have just passed in as the argument.
        if(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType == ArchiveCardFilter.eSortType.ID) {
            _btnSortTypeText.text = _textMapper.GetText("6000.Archive_CardList_SortType_ID");
        } else if(Zenlavan.Singleton<ArchiveCardFilter>.Instance.sortType == ArchiveCardFilter.eSortType.RARITY) {
            _btnSortTypeText.text = _textMapper.GetText("6000.Archive_CardList_SortType_RARITY");
        }
    }

    // ソート順ボタンのセット
    private void SetSortOrderButton(ArchiveCardFilter.eSortOrder order) {
        if(_btnSortOrderText == null)
            return;

        // The label text comes from localized text keys, so the mapper obtained in StartScene must
        // be set before this is called.
        if(order == ArchiveCardFilter.eSortOrder.ASCENDING) {
            _btnSortOrderText.text = _textMapper.GetText("6000.Archive_CardList_SortOrder_ASCENDING");
        } else if(order == ArchiveCardFilter.eSortOrder.DESCENDING) {
            _btnSortOrderText.text = _textMapper.GetText("6000.Archive_CardList_SortOrder_DESCENDING");
        }
    }

    // リストをタップした時のSEが違うのでenumでSEを切り替える
    private void PlaySelectionSE(eLIST_ITEM status) {
        switch(status) {
            case eLIST_ITEM.ADD:
            SoundPlayer.SELECT();
            break;

            case eLIST_ITEM.LOCKED:
            case eLIST_ITEM.EQUIPED:
            SoundPlayer.NG();
            break;

            case eLIST_ITEM.REMOVE:
            SoundPlayer.CANCEL();
            break;
        }
    }

    #region CardData
    /// <summary>
    /// Builds all four category lists from master data in one pass each, creating every entry at
    /// its maximum level and awakening; the counters of matched and listed entries are stored
    /// beside each list.
    /// </summary>
    private void CreateArchiveCardDataList() {
        //SPATK
        _spAtkList = new List<App.WebAPI.LibraryCardData>();
        _exAtkList = new List<App.WebAPI.LibraryCardData>();
        _supportList = new List<App.WebAPI.LibraryCardData>();
        _ornamentList = new List<App.WebAPI.LibraryCardData>();
        App.MasterData.CardLevelUp cardLevelUp = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardLevelUp)) as App.MasterData.CardLevelUp;
        App.MasterData.CardSpatk cardSpatk = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardSpatk)) as App.MasterData.CardSpatk;
        App.MasterData.CardSpatk.CardSpatkInfo[] mst_spatk = cardSpatk.GetCardSpatkList();
        int index = 0;  int num = 0;
        foreach(var info in mst_spatk) {
            // Attack entries whose icon ID parses to zero or less are left out, and are counted in
            // neither Num nor All.
            if(int.Parse(info.baseData.iconId) <= 0)	// カードIDが0以下のものは非表示
				continue;
            
            // Entries whose character ID list has no positive ID are also left out; support and
            // ornament entries below skip both filters and are all listed.
            if(!IsPlayersCard(info.skillData.setCharaIds)) {	// ハメキャラのカードじゃない時は非表示
				continue;
            }
            
            // A card counts as registered when the server list holds a record with its library ID;
            // the record, or null, is stored on the entry so the list item and detail view can
            // show the state.
            App.WebAPI.LibraryUserData data = GetLibraryUserData(info.baseData.libraryId);
            if(data != null)
            	num++;
            
            App.WebAPI.LibraryCardData cardData = new App.WebAPI.LibraryCardData();
            cardData.cardData = new App.WebAPI.CardData();
            // The index advances only for entries that are kept, so the indexes in each category
            // run 0, 1, 2 and so on without gaps.
            cardData.cardData.index = index++;   //一意の値であればOK
            cardData.cardData.cardId = info.cardId;
            cardData.cardData.category = (int)App.WebAPI.CardCategory.SPATK;
            cardData.cardData.level = info.baseData.maxLevel;
            cardData.cardData.awakeCnt = info.baseData.maxAwake;
            // The experience value is the one the level-up table gives for the card's maximum
            // level at its rarity, or 0 when the table has no row for that pair.
            App.MasterData.CardLevelUp.LevelUpInfo info2 = cardLevelUp.GetLevelUpInfoFromLevel(info.baseData.maxLevel, info.baseData.rare);
            cardData.cardData.exp = (info2 != null)? info2.exp : 0;
            cardData.libraryData = data;

            _spAtkList.Add(cardData);
        }
        // If 4 of 10 listed entries have records, Num is 4 and All is 10, and the counter reads
        // "04/10".
        _spAtkNum = num;
        _spAtkAll = _spAtkList.Count;
        
        //EXATK
        App.MasterData.CardExatk cardExatk = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardExatk)) as App.MasterData.CardExatk;
        App.MasterData.CardExatk.CardExatkInfo[] mst_exatk = cardExatk.GetCardExatkList();
        // The index and counter restart for each category, so indexes are unique only within one
        // category list.
        index = 0;
        num = 0;
        foreach(var info in mst_exatk) {
            if(int.Parse(info.baseData.iconId) <= 0)	// カードIDが0以下のものは非表示
				continue;

            if(!IsPlayersCard(info.skillData.setCharaIds)) {	// ハメキャラのカードじゃない時は非表示
				continue;
            }

            App.WebAPI.LibraryUserData data = GetLibraryUserData(info.baseData.libraryId);
            if(data != null)
            	num++;
            
            
            App.WebAPI.LibraryCardData cardData = new App.WebAPI.LibraryCardData();
            cardData.cardData = new App.WebAPI.CardData();
            cardData.cardData.index = index++;   //一意の値であればOK
            cardData.cardData.cardId = info.cardId;
            cardData.cardData.category = (int)App.WebAPI.CardCategory.EXATK;
            cardData.cardData.level = info.baseData.maxLevel;
            cardData.cardData.awakeCnt = info.baseData.maxAwake;
            App.MasterData.CardLevelUp.LevelUpInfo info2 = cardLevelUp.GetLevelUpInfoFromLevel(info.baseData.maxLevel, info.baseData.rare);
            cardData.cardData.exp = (info2 != null)? info2.exp : 0;
            cardData.libraryData = data;

            _exAtkList.Add(cardData);
        } 
        _exAtkNum = num;
        _exAtkAll = _exAtkList.Count;

        //SUPPORT
        App.MasterData.CardSupport cardSupport = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardSupport)) as App.MasterData.CardSupport;
        App.MasterData.CardSupport.CardSupportInfo[] mst_support = cardSupport.GetCardSupportList();
        index = 0;  num = 0;
        // Every support entry in master data is listed, with no icon or character check.
        foreach(var info in mst_support) {
            App.WebAPI.LibraryUserData data = GetLibraryUserData(info.baseData.libraryId);
            if(data != null)
            	num++;
            
            App.WebAPI.LibraryCardData cardData = new App.WebAPI.LibraryCardData();
            cardData.cardData = new App.WebAPI.CardData();
            cardData.cardData.index = index++;   //一意の値であればOK
            cardData.cardData.cardId = info.cardId;
            cardData.cardData.category = (int)App.WebAPI.CardCategory.SUPPORT;
            cardData.cardData.level = info.baseData.maxLevel;
            cardData.cardData.awakeCnt = info.baseData.maxAwake;
            App.MasterData.CardLevelUp.LevelUpInfo info2 = cardLevelUp.GetLevelUpInfoFromLevel(info.baseData.maxLevel, info.baseData.rare);
            cardData.cardData.exp = (info2 != null)? info2.exp : 0;
            cardData.libraryData = data;

            _supportList.Add(cardData);
        }
        _supportNum = num;
        _supportAll = _supportList.Count;
        
        //ORNAMENT
        App.MasterData.CardOrnament cardOrnament = Zenlavan.Singleton<Zenlavan.MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(App.MasterData.CardOrnament)) as App.MasterData.CardOrnament;
        App.MasterData.CardOrnament.CardOrnamentInfo[] mst_ornament = cardOrnament.GetCardOrnamentList();
        index = 0;  num = 0;
        // Every ornament entry in master data is listed in the same way as support entries.
        foreach(var info in mst_ornament) {
            App.WebAPI.LibraryUserData data = GetLibraryUserData(info.baseData.libraryId);
            if(data != null)
            	num++;
            
            App.WebAPI.LibraryCardData cardData = new App.WebAPI.LibraryCardData();
            cardData.cardData = new App.WebAPI.CardData();
            cardData.cardData.index = index++;   //一意の値であればOK
            cardData.cardData.cardId = info.cardId;
            cardData.cardData.category = (int)App.WebAPI.CardCategory.ORNAMENT;
            cardData.cardData.level = info.baseData.maxLevel;
            cardData.cardData.awakeCnt = info.baseData.maxAwake;
            App.MasterData.CardLevelUp.LevelUpInfo info2 = cardLevelUp.GetLevelUpInfoFromLevel(info.baseData.maxLevel, info.baseData.rare);
            cardData.cardData.exp = (info2 != null)? info2.exp : 0;
            cardData.libraryData = data;

            _ornamentList.Add(cardData);
        }
        _ornamentNum = num;
        _ornamentAll = _ornamentList.Count;
    }
    
    private App.WebAPI.LibraryUserData GetLibraryUserData(int libraryId) {
        // With no records from the server every lookup returns null, so all cards count as
        // unregistered and each Num stays 0.
        if(_dataList == null || _dataList.Count <= 0)
            return null;

        // This is a linear search that returns the first record with a matching library ID.
        return _dataList.Find(data => {
            return (data.libraryId == libraryId);
        });
    }

    /// <summary>
    /// The ID string is split on commas and each part parsed as an integer; the card counts as a
    /// player's card when any ID is positive, e.g. "0,0,3" gives true and "0" gives false.
    /// </summary>
    private bool IsPlayersCard(string ids) {
        if(ids == null)
            return false;

        var idlist = ids.Split(',');
        if(idlist != null) {
            int[] result = Array.ConvertAll(idlist, i => int.Parse(i));
            foreach(var i in result) {
                if(i > 0)
                    return true;
            }
        }
        return false;
    }
    #endregion
    
    #region エラーポップアップ
    //エラーポップアップ
    private Zenlavan.EnhancedEnumerator EndApiCBError(string result_info, int result_code) {
        // The loading indicator is ended before the popup appears so the popup is not covered by
        // it.
        LocalSystem<NowLoading>.Instance.EndLoading_S();
        Zenlavan.SingletonGO<CommonWindow>.Instance.SetUp(null,
            _textMapper.GetText("6000.Archive_Data_NotFound"),
            _textMapper.GetText("6000.Archive_Error_Pop_Close"),
            () => {
                SoundPlayer.OK();
                ReturnBackMenuList();
            },
            true, false, true, true);
        return null;
    }

    //APIエラー時
    private void apiErrorBack() {
        // The loading indicator is ended first, then the screen returns to the menu through the
        // faded exit.
        LocalSystem<NowLoading>.Instance.EndLoading_S();
        ReturnBackMenuList();
    }
    
    // メニューに戻る
    private void ReturnBackMenuList() {
        // This uses the same sequence as RequestCurrentDestroy: fade to black, restore the home
        // footer, destroy this component, then fade back in.
        Zenlavan.CoroutineManager.BeginSerializer()
            .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true),
                (dummy) => {
                    // メニューシーン呼び出し.
                    SetUpExit();
                    Destroy(this);
                    return null;
                })
            .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
            .AsStart();
    }
    #endregion
}
}
}
