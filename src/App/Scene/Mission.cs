/*
 * Drives a mission list screen: it loads a saved filter setting and UI prefabs, fetches mission
 * data from the server, shows it in a scrolling list, and sends prize-claim requests for one
 * mission or for a batch. StartScene starts LoadUI, whose parallel callback opens the window and
 * runs the first fetch; after that fetch succeeds the step becomes Running, and each claim moves
 * it to WaitApi until a list refresh or the prize popup completes. The filter mode and the
 * daily/other list mode are shared state read by GetMissionList whenever the list is rebuilt, and
 * the nested MissionItem renders one row from a DataList entry. Closing re-fetches user data,
 * plays the close animation and exits, while DestroyScene restores the home scene's back handler
 * and destroys the loaded prefabs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenlavan;
using App.MasterData;
using App.WebAPI;

namespace App.Scene
{
    /// <summary>
    /// The attribute comes from the SLua binding library and marks this scene class so it is not
    /// exported to Lua.
    /// </summary>
    [SLua.DoNotToLua]
    public class Mission : SceneBase
    {
        // ステップ
        enum eStep
        {
            Init,               //初期化
            WaitApi,            //API通信待ち
            Running,            //稼働中
        }
        /// <summary>
        /// Starts at Init by default and becomes Running only after the first list fetch succeeds;
        /// ReqGetReceive accepts a claim only in Running and switches to WaitApi until that claim's
        /// follow-up work sets Running again.
        /// </summary>
        eStep m_Step;

        /// <summary>
        /// Which missions GetMissionList keeps by status: All keeps every entry, NoneClear keeps
        /// status 0 and Clear keeps status 1. The int value is persisted in
        /// MenuSave.mission_filter_type and cast back on load, so the member order decides how
        /// saved values are read.
        /// </summary>
        enum eFilterMode
        {
            All,
            NoneClear,
            Clear,
        }

        /// <summary>
        /// Splits the data by missionType: Daily keeps entries whose missionType is 2, Other keeps
        /// every other type. Unlike the filter it is not saved, and it starts at Other each time
        /// the scene opens.
        /// </summary>
        enum eListMode
        {
            Daily,
            Other,
        }

        // ローディング中かどうか
        bool isNowLoading = false;

        eFilterMode m_FilterMode = eFilterMode.All;
        eListMode m_ListMode = eListMode.Other;

        bool m_IsInteractable = true;

        /// <summary>
        /// Built once in SetupMissionList and reused by UpdateMissionList, which clears and refills
        /// it, so every refresh relies on the first setup having run.
        /// </summary>
        ListView m_ListView = null;
        ScrollRectEx m_ScrollRectEx = null;

        // UIのパーツ
        UIPartsRoot m_UIPartsRoot;
        
        // コンテンツのルート
        RectTransform m_ContentRoot;

        GameObject m_MissionScrollGo = null;
        /// <summary>
        /// The top window and the prize popup are instantiated under m_ContentRoot.parent by LoadUI
        /// and destroyed again in DestroyScene.
        /// </summary>
        GameObject m_MissionTopGo = null;
        GameObject m_MissionPopGo = null;

        MissionMenu m_MissionMenu = null;
        MissionPop m_MissionPop = null;

        Home m_HomeScene = null;

        /// <summary>
        /// Row prefab used as the template for every list entry, including the empty-list
        /// placeholder row.
        /// </summary>
        GameObject m_MissionItemOrg = null;
        Animator m_MissionTopAnimator = null;
        Animator m_MissionPopAnimator = null;

        /// <summary>
        /// Set only by ApiMissionInfoCBComplete; each fetch nulls it first, so a null after the
        /// call means the request did not complete successfully.
        /// </summary>
        API_GetMissionInfo.ResultList m_MissionData = null;
        /// <summary>
        /// Set only by ApiGetMissionPrizeCBComplete and nulled before each claim; SetupPrizePop
        /// treats null as having nothing to show.
        /// </summary>
        API_GetMissionPrize.ResultData m_PrizeData = null;

        /// <summary>
        /// Rows currently shown, i.e. GetMissionList's result for the active filter and list mode.
        /// ReqAllReceive picks claim ids from this list, so a batch claim only covers visible rows.
        /// </summary>
        List<API_GetMissionInfo.DataList> _nowMissionList;
        /// <summary>
        /// Number of missions in the active list mode with the status filter ignored; when it is
        /// zero the placeholder row shows the all-clear wording.
        /// </summary>
        int _nowMissionCount = 0;

        /// <summary>
        /// True when the mission tutorial has not been recorded as done; LoadUI's last step then
        /// shows the tutorial dialog.
        /// </summary>
        bool m_IsTutorial = false;

        /// <summary>
        /// Set when the scene was entered with a non-empty string parameter; DestroyScene then
        /// turns the home scene's menu title button back on.
        /// </summary>
        bool m_IsMenuTitle = false;

        /// <summary>
        /// Menu settings written back through SaveMenuData whenever the filter mode changes.
        /// </summary>
        MenuSave m_MenuSave;
        /// <summary>
        /// Back-button handler that was active before this scene took over; DestroyScene puts it
        /// back on the home scene.
        /// </summary>
        UIManager.EventCallback m_OldBackBtnCB = null;

        /// <summary>
        /// Guards onBtnClose so that repeated close requests start only one close sequence.
        /// </summary>
        bool IsCloseScene;

        /// <summary>
        /// 開始
        /// </summary>
        protected override void StartScene()
        {
            // The home scene may not be found; the back-button swap below runs only when it
            // exists.
            m_HomeScene = SceneManager.Instance.RootScene.GetSubScene<Home>(false);
            // Any non-empty string entry parameter sets m_IsMenuTitle; a non-string or empty
            // parameter leaves it false.
            string exParam = EntryParam as string;
            if( ! string.IsNullOrEmpty( exParam ) ) {
                m_IsMenuTitle = true;
            }
            if(m_HomeScene) {
                // While this scene lives, the home scene's back button is routed to onBtnClose,
                // which performs the same close as the window's close button.
                m_OldBackBtnCB = m_HomeScene.GetBackButtonCB();
                m_HomeScene.SetBackBtnHandler(OnBackButton);
            }

            IsCloseScene = false;
            // Tutorial mode is used only when the mission tutorial flag is not yet stored in save
            // data.
            if( ! TutorialManager.Instance.CheckTutorialSaveData( TutorialManager.TUTORIAL_TYPE.HOME_MISSION ) ) {
                m_IsTutorial = true;
            }

            // This loading overlay stays up until SetupListView lowers it after the first fetch,
            // whether that fetch succeeds or fails.
            LocalSystem<NowLoading>.Instance.StartLoading_S();

            // Needed before LoadUI, because both window prefabs are instantiated under this root's
            // parent.
            m_ContentRoot = UIManager.GetInstance().GetRootContent() as RectTransform;

            LoadUI();
        }

        // 戻るボタンハンドラ
        private object OnBackButton(GameObject target, object[] cbParams)
        {
            // Returns true after starting the close sequence.
            onBtnClose();
            return true;
        }

        private void LoadUI()
        {
            UIManager uiManager = UIManager.GetInstance();

            // The parallelizer runs an empty branch next to the real serial chain and is given
            // parallelCallback, which uses m_MissionTopAnimator, so it depends on the top window
            // having been loaded. Inside the chain the order matters: the save data sets
            // m_FilterMode before the menu is told about it, and the row prefab is stored before
            // the list can be built from it.
            CoroutineManager.BeginParallelizer(parallelCallback)
                .Add(CoroutineManager.BeginSerializer().Add(() => { return null; }))
                .Add(CoroutineManager.BeginSerializer()
                    .Add(CoroutineManager.Coroutine(() => { return SaveDataManager.Instance.Load<MenuSave>(); }))
                    .Add((obj) =>
                    {
                        // With existing save data the code works on its Clone() result; with none,
                        // a fresh MenuSave is created and written at once so later loads find it.
                        MenuSave saveData = SaveDataManager.Instance.GetData<MenuSave>();
                        if(saveData != null)
                        {
                            m_MenuSave = saveData.Clone() as MenuSave;
                        }
                        else
                        {
                            m_MenuSave = new MenuSave();
                            SaveMenuData();
                        }

                        // The stored int is cast straight to eFilterMode following the enum's
                        // declared order: 0 is All, 1 is NoneClear, 2 is Clear.
                        m_FilterMode = (eFilterMode)m_MenuSave.mission_filter_type;

                        return null;
                    })
                    .Add(ResourceLoader.LoadPrefab("UI/Menu/SubMenu_Mission.assetbundle", 
                                                           "UI_Parts_Btn_Mission", null),
                         (obj) =>
                         {
                             // A failed row prefab load leaves m_MissionItemOrg null without
                             // stopping the chain, unlike the two window loads below.
                             AssetBundleAssetObject missionItemObj = obj as AssetBundleAssetObject;
                             if(missionItemObj != null)
                             {
                                 m_MissionItemOrg = missionItemObj.Asset as GameObject;
                             }

                             return null;
                         })
                    .Add(ResourceLoader.LoadPrefab("UI/Menu/SubMenu_Mission.assetbundle", 
                                                           "UI_Canvas_SubMenu_Mission_Child", m_ContentRoot.parent, true),
                         (obj) => {
                             m_MissionTopGo = obj as GameObject;
                             // Returning Break stops the rest of the serial chain, so the popup
                             // and tutorial steps are skipped as well.
                             if (null == m_MissionTopGo) // 処理を中断
                             {
                                 return new CoroutineManager.Break();
                             }

                             // SetRoot hands this scene to the menu component; the filter mode is
                             // pushed after UpdateData so the menu shows the value just loaded
                             // from save.
                             m_MissionMenu = m_MissionTopGo.AddComponent<MissionMenu>();
                             m_MissionMenu.SetRoot(this);
                             m_MissionMenu.UpdateData();
                             m_MissionMenu.SetFilterMode((int)m_FilterMode);

                             // A localized text entry can override the batch-claim limit: a value
                             // such as "10" parses and replaces the default of 20, while an empty
                             // or non-numeric entry keeps the default.
                             string mission_AllReceiptMax_Str = m_MissionMenu.getText("Mission_AllReceiptMax");
                             if(string.IsNullOrEmpty(mission_AllReceiptMax_Str) == false)
                             {
                                 int mission_AllReceiptMax = 0;
                                 if(int.TryParse(mission_AllReceiptMax_Str, out mission_AllReceiptMax))
                                 {
                                     AppDbg.Debug.Log(string.Format("Mission_AllReceiptMax={0}", mission_AllReceiptMax));
                                     Mission_AllReceiptMax = mission_AllReceiptMax;
                                 }
                             }

                             // The window animator is driven by the Open trigger in
                             // parallelCallback and the Close bool in onBtnClose.
                             m_MissionTopAnimator = m_MissionTopGo.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();
                             {
                                 // The child is searched by name, including inactive objects; if
                                 // it or its Button is missing, the window simply has no close
                                 // listener.
                                 Transform t = findTransform(m_MissionTopGo, "UI_Parts_Btn_Close_Child");
                                 if (t != null)
                                 {
                                     var btn = t.GetComponent<UnityEngine.UI.Button>();
                                     if (btn)
                                     {
                                         btn.onClick.AddListener(() =>
                                         {
                                             onBtnClose();
                                         });
                                     }
                                 }
                             }
                             return null;
                         })
                    .Add(ResourceLoader.LoadPrefab("UI/Menu/SubMenu_Mission.assetbundle", 
                                                           "UI_Canvas_SubMenu_Mission_PopUP_Child", m_ContentRoot.parent, true),
                         (obj) => {
                             m_MissionPopGo = obj as GameObject;
                             if (null == m_MissionPopGo) // 処理を中断
                             {
                                 return new CoroutineManager.Break();
                             }

                             // The popup component also gets this scene through SetRoot, and its
                             // data is filled later by OpenPrizePopCo.
                             m_MissionPop = m_MissionPopGo.AddComponent<MissionPop>();
                             m_MissionPop.SetRoot(this);

                             m_MissionPopAnimator = m_MissionPopGo.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();
                             // Both triggers are set once at load time, before the popup is ever
                             // opened.
                             m_MissionPopAnimator.SetTrigger("Btn_Close_Hide");
                             m_MissionPopAnimator.SetTrigger("Btn_One");

                             {
                                 // The popup's close button calls onBtnPopClose, which closes it
                                 // and refreshes the list.
                                 Transform t = findTransform(m_MissionPopGo, "UI_Parts_Btn_Close_Child");
                                 if (t != null)
                                 {
                                     var btn = t.GetComponent<UnityEngine.UI.Button>();
                                     if (btn)
                                     {
                                         btn.onClick.AddListener(() =>
                                         {
                                             onBtnPopClose();
                                         });
                                     }
                                 }
                             }
                             return null;
                         })
                    .Add(CoroutineManager.If(() => { return m_IsTutorial ; },
                              CoroutineManager.Coroutine( TutorialManager.Instance.LoadMissionDialog().AsEnumerator,
                              dummy => {
                                  TutorialManager.Instance.StartMissionDialog();
                                  TutorialManager.Instance.ApplyTutorialSave( TutorialManager.TUTORIAL_TYPE.HOME_MISSION, true );
                                  return null;
                              })) ) )
                .AsStart("Mission Load");
        }

        /// <summary>
        /// Opens the top window and starts the first fetch; CreateListView runs as a coroutine, so
        /// the list is filled after the open animation has begun.
        /// </summary>
        private object parallelCallback()
        {
            m_MissionTopAnimator.SetTrigger("Open");
            CreateListView();
            return null;
        }

        /// <summary>
        /// 更新
        /// </summary>
        protected override void UpdateScene()
        {
            // Only Running does anything here: when a claim raised the overlay (isNowLoading), it
            // is lowered on the first frame after the step returns to Running, so the overlay
            // covers the whole claim-and-refresh cycle.
            switch (m_Step)
            {
                case eStep.Running:         // 稼働中
                    if (isNowLoading)
                    {
                        LocalSystem<NowLoading>.Instance.EndLoading_S();
                        isNowLoading = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// シーン破棄時
        /// </summary>
        protected override void DestroyScene()
        {
            // Restores the home scene's menu title button only when the scene was entered with a
            // string parameter.
            if(m_IsMenuTitle) {
                m_HomeScene.SetBtnMenuTitle(true);
            }
            // Puts back the handler saved in StartScene, so the back button no longer routes here.
            if(m_HomeScene) {
                m_HomeScene.SetBackBtnHandler(m_OldBackBtnCB);
            }

            if (null != m_MissionTopGo)
            {
                GameObject.Destroy(m_MissionTopGo);
                m_MissionTopGo = null;
            }

            if (null != m_MissionPopGo)
            {
                GameObject.Destroy(m_MissionPopGo);
                m_MissionPopGo = null;
            }

            // The tutorial dialog is destroyed on every exit, whether or not tutorial mode was
            // active.
            TutorialManager.Instance.DestroyMissionDialog();

            // Removes this scene component after its prefabs are gone.
            GameObject.Destroy(this);
        }

        protected Transform findTransform(GameObject gobj, string name)
        {
            // Searches the whole hierarchy including inactive objects and the root itself,
            // returning the first Transform whose name matches exactly, or null when none does;
            // with duplicate names the first in GetComponentsInChildren order wins.
            Transform[] tList = gobj.GetComponentsInChildren<Transform>(true);
            return Array.Find<Transform>(tList, obj => { return obj.name == name; });
        }

        private void SaveMenuData()
        {
            // Started on the CoroutineManager singleton rather than on this component, so the save
            // keeps running even if this scene is destroyed mid-save.
            SingletonGO<CoroutineManager>.Instance.StartCoroutine( WaitSaveMenuData() );
        }

        private IEnumerator WaitSaveMenuData()
        {
            // Steps the save enumerator once per frame until MoveNext reports that it has
            // finished.
            EnhancedEnumerator saveProc = SingletonGO<SaveDataManager>.Instance.Save<MenuSave>(m_MenuSave);
            while (saveProc.MoveNext())
            {
                yield return null;
            }
            AppDbg.Debug.Log( "Save End" );
        }

        //--------------------
        // Call MissionInfoAPI
        //--------------------
        private void CreateListView()
        {
            // The step becomes Running only through this callback, which runs only when the first
            // fetch succeeds.
            StartCoroutine( SetupListView( ()=> {
                m_Step = eStep.Running;
            }) );
        }

        private IEnumerator SetupListView( Action cbEnd )
        {
            // Cleared first so that a failed call is detected by m_MissionData still being null
            // afterwards.
            m_MissionData = null;

            API_GetMissionInfo api = new API_GetMissionInfo(ApiMissionInfoCBComplete, ApiMissionInfoCBError);
            var coroutine = api.CallCoroutine();
            // Forwards every value the API coroutine yields, so this coroutine waits exactly as
            // long as the request takes.
            while (coroutine.MoveNext()) { yield return coroutine.Current; }

            // On failure the overlay is lowered and destruction of the current scene is requested;
            // the callback never runs, so m_Step never reaches Running and no claim can start.
            if (m_MissionData == null)
            {
                LocalSystem<NowLoading>.Instance.EndLoading_S();
                RequestCurrentDestroy();
                yield break;
            }

            // Builds the list from the data just received before the step turns Running.
            SetupMissionList();

            LocalSystem<NowLoading>.Instance.EndLoading_S();

            if( cbEnd != null ) {
                cbEnd();
            }
        }

        /// <summary>
        /// Also the completion callback for single claims and the refresh after closing the prize
        /// popup; it re-fetches all mission data and sets Running again once the refresh succeeds.
        /// </summary>
        private void UpdateListView()
        {
            StartCoroutine( UpdateListView( ()=> {
                m_Step = eStep.Running;
            }) );
        }

        /// <summary>
        /// Same fetch as SetupListView, but it refreshes the existing list instead of building it,
        /// and leaves lowering the overlay to UpdateScene.
        /// </summary>
        private IEnumerator UpdateListView( Action cbEnd )
        {
            m_MissionData = null;

            API_GetMissionInfo api = new API_GetMissionInfo(ApiMissionInfoCBComplete, ApiMissionInfoCBError);
            var coroutine = api.CallCoroutine();
            while (coroutine.MoveNext()) { yield return coroutine.Current; }

            if (m_MissionData == null)
            {
                // On failure the scene is asked to close and m_Step stays as it was, so no further
                // claims are accepted.
                RequestCurrentDestroy();
                yield break;
            }

            UpdateMissionList();

            if (cbEnd != null) {
                cbEnd();
            }
        }

        /// <summary>
        /// Every claim passes through here: it is ignored unless the step is Running, so a second
        /// tap during a request does nothing. The all-receive button is disabled, and isNowLoading
        /// lets UpdateScene lower the overlay once cbEnd's work brings the step back to Running.
        /// The ids list is passed by ref but not reassigned.
        /// </summary>
        private void ReqGetReceive(ref List<string> ids, Action cbEnd)
        {
            if (m_Step != eStep.Running)
            {
                return;
            }

            m_Step = eStep.WaitApi;
            m_MissionMenu.SetAllReceiveEnable(false);
            isNowLoading = true;

            // Loading
            LocalSystem<NowLoading>.Instance.StartLoading_S();

            StartCoroutine( ReqGetReceiveSub(ids, cbEnd) );
        }

        private IEnumerator ReqGetReceiveSub(List<string> ids, Action cbEnd)
        {
            // Cleared so that a failed claim leaves it null, which SetupPrizePop treats as nothing
            // to show.
            m_PrizeData = null;

            API_GetMissionPrize api = new API_GetMissionPrize(ApiGetMissionPrizeCBComplete, ApiGetMissionPrizeCBError, ids);
            var coroutine = api.CallCoroutine();
            while (coroutine.MoveNext()) { yield return coroutine.Current; }

            // cbEnd runs whether or not the claim succeeded; success shows only in m_PrizeData.
            if (cbEnd != null) {
                cbEnd();
            }
        }

        //--------------------
        // Call GetMissionPrizeAPI
        //--------------------
        private void ApiGetMissionPrizeCBComplete(string result_info, int result_code, API_GetMissionPrize.ResultData result)
        {
            // Stored for SetupPrizePop and the popup; nothing else reads it.
            m_PrizeData = result;
        }
        /// <summary>
        /// Both listed codes fall through to returning null, as does any other code; only the
        /// mission-info error handler can return a non-null enumerator.
        /// </summary>
        private EnhancedEnumerator ApiGetMissionPrizeCBError(string result_info, int result_code)
        {
            EnhancedEnumerator ret = null;
            
            switch (result_code)
            {
                case 150001:
                {
                    //アイテム一覧取得でエラー
                    break;
                }
                case 150002:
                {
                    //クリアしていないのでエラー
                    break;
                }
            }
            return ret;
        }

        //--------------------
        // Call MissionInfoAPI
        //--------------------
        private void ApiMissionInfoCBComplete(string result_info, int result_code, API_GetMissionInfo.ResultList result)
        {
            // The only place m_MissionData is set, which is how SetupListView and UpdateListView
            // tell success from failure.
            m_MissionData = result;
        }
        private EnhancedEnumerator ApiMissionInfoCBError(string result_info, int result_code)
        {
            EnhancedEnumerator ret = null;
            
            // Lowers the loading overlay first, so it is gone whatever the result code.
            LocalSystem<NowLoading>.Instance.EndLoading_S();

            switch (result_code)
            {
                // For this code the handler returns the enumerator from
                // EnhancedEnumeratorExtensions.Wait(null, null) instead of null; every other code
                // returns null.
                case 150000:
                {
                    // 150000（mst_mission_m テーブルに設定されていません）のレスポンスを受け取ったらペナルティー無しでそのままメンテナンス画面遷移に切り替えるて下さい。
                    // (このケースは起きてはならない障害ケースなのでそのまま落とす)
                    ret = EnhancedEnumeratorExtensions.Wait(null, null);
                    break;
                }
            }
            return ret;
        }

        //--------------------
        // Mission
        //--------------------
        private List<API_GetMissionInfo.DataList> GetMissionList()
        {
            // Orders the full data by index, which is a string, so "10" sorts before "9"; the next
            // stable sort by missionType keeps this index order inside each type.
            List<API_GetMissionInfo.DataList> dataList = m_MissionData.dataList.OrderBy(c => c.index).ToList();
            dataList = dataList.OrderByDescending(c => c.missionType).ToList();

            AppDbg.Debug.Log(string.Format("all:{0}", dataList.Count));
            // An empty list skips the filters and the final sort and is returned as it is.
            if (0 < dataList.Count)
            {
                switch (m_FilterMode)
                {
                    // Status filter first, then the list-mode split; both keep the order produced
                    // by the sorts above.
                    case eFilterMode.All:
                        //全表示
                        break;
                    case eFilterMode.Clear:
                        //クリアのみ表示
                        dataList = dataList.Where(c => c.status == 1).ToList();
                        break;
                    case eFilterMode.NoneClear:
                        //クリアしてないのみ表示
                        dataList = dataList.Where(c => c.status == 0).ToList();
                        break;
                }

                switch (m_ListMode)
                {
                    case eListMode.Daily:
                        //デイリーのみ
                        dataList = dataList.Where(c => c.missionType == 2).ToList();
                        break;
                    case eListMode.Other:
                        //　デイリー以外
                        dataList = dataList.Where(c => c.missionType != 2).ToList();
                        break;
                }

                // Final stable sort puts status 1 first and keeps earlier order within each
                // status. Example: ("3", type 1, status 0), ("1", type 1, status 1), ("2", type 3,
                // status 0) come out as "1", "2", "3": status 1 first, then type 3 before type 1.
                dataList = dataList.OrderByDescending(c => c.status).ToList();
            }

            return dataList;
        }

        /// <summary>
        /// Counts entries for the active list mode only, ignoring the status filter; with 5 daily
        /// missions of which 3 have status 1 and the Clear filter on, GetMissionList yields 3 but
        /// this returns 5. The sort does not affect the count.
        /// </summary>
        private int GetMissionListCount()
        {
            List<API_GetMissionInfo.DataList> dataList = m_MissionData.dataList.OrderBy(c => c.index).ToList();
            if (0 < dataList.Count)
            {
                switch (m_ListMode)
                {
                    case eListMode.Daily:
                        //デイリーのみ
                        dataList = dataList.Where(c => c.missionType == 2).ToList();
                        break;
                    case eListMode.Other:
                        //　デイリー以外
                        dataList = dataList.Where(c => c.missionType != 2).ToList();
                        break;
                }
            }

            return dataList.Count;
        }

        private void SetupMissionList()
        {
            // Header counts come from the full data, so they do not change with the filter or list
            // mode.
            UpdateReceiveNum();

            _nowMissionList = GetMissionList();
            _nowMissionCount = GetMissionListCount();
            // The list view is created inside the top window's "Scroll View" child, with the row
            // prefab as template and MissionItem as the row component type.
            Transform tfm = findTransform(m_MissionTopGo, "Scroll View");
            if(tfm != null )
            {
                m_MissionScrollGo = tfm.gameObject;
                m_ListView = FreeUtil.InitListView<ListView>(ListViewBase.Direction.Vertical, tfm.GetComponent<RectTransform>(), "ListView", m_MissionItemOrg, typeof(MissionItem), 1, 30);

                m_ScrollRectEx = m_ListView.gameObject.GetComponent<ScrollRectEx>();
            }

            AppDbg.Debug.Log(string.Format("missionList.Length = {0}", _nowMissionList.Count));
            if( 0 < _nowMissionList.Count)
            {
                foreach (API_GetMissionInfo.DataList mission in _nowMissionList)
                {
                    // Each row is keyed by the mission's index string and carries the DataList
                    // entry itself as its data.
                    ListItemData itemData = m_ListView.AddItemData<ListItemData>(mission.index, m_MissionItemOrg);
                    itemData.ItemData = mission;
                }
            }
            else
            {
                // With nothing to show, a single placeholder row keyed "0000" with null data is
                // added; MissionItem.SetData then shows the Nothing panel instead of mission
                // details.
                ListItemData itemData = m_ListView.AddItemData<ListItemData>("0000", m_MissionItemOrg);
                itemData.ItemData = null;
            }

            m_ListView.SetItemDataChangedCallback((target, cbParams) =>
            {
                // Returns without binding when the second callback parameter is null.
                if (cbParams[1] == null)
                {
                    return null;
                }

                MissionItem item        = cbParams[0] as MissionItem;
                ListItemData data       = item.ItemData as ListItemData;
                API_GetMissionInfo.DataList    listdata   = data.ItemData as API_GetMissionInfo.DataList;

                // The row's DataList is read back from its ListItemData; _nowMissionCount == 0
                // selects the Mission_All_Clear wording when the row has no data.
                item.SetData(listdata, _nowMissionCount == 0);
                return null;
            });

            // Registered once here; UpdateMissionList keeps the same list view, so these callbacks
            // stay in place across refreshes.
            m_ListView.SetInitializeItemCallback((target, cbParams) =>
            {
                ListItemBase item = cbParams[0] as ListItemBase;
                MissionItem missionItem = item.GetComponentInChildren<MissionItem>();
                missionItem.SetClickAction(() => 
                    {
                        // Reads the row's data at click time instead of capturing it, so a click
                        // claims whatever mission the row holds when pressed.
                        ListItemBase base_item   = item.gameObject.GetComponent<ListItemBase>();
                        ListItemData data       = base_item.ItemData as ListItemData;
                        API_GetMissionInfo.DataList    listdata   = data.ItemData as API_GetMissionInfo.DataList;

                        List<string> ids = new List<string>();
                        ids.Add(listdata.index);

                        // A single claim refreshes the list through UpdateListView when it
                        // finishes and never opens the prize popup.
                        ReqGetReceive(ref ids, UpdateListView);
                    });
                return null;
            });

            //リストを再描画(簡易的にコルーチン1フレーム待ちにしてます
            CoroutineManager.GetInstance().StartCO( null, FreeUtil.WaitOneTime(() =>
            {
                m_ListView.RepositionItem();
                // Scrolls back to the top, since a normalized position of 1 is the top of a
                // vertical ScrollRect.
                m_ScrollRectEx.verticalNormalizedPosition = 1.0f;
            }));

            m_MissionMenu.UpdateData();
            // The all-receive button is enabled only when a visible row has status 1; rows hidden
            // by the filter or list mode do not count.
            m_MissionMenu.SetAllReceiveEnable( 0 < _nowMissionList.Count(c => c.status == 1) );
        }
        private void UpdateMissionList()
        {
            UpdateReceiveNum();

            _nowMissionList = GetMissionList();
            _nowMissionCount = GetMissionListCount();
            // Both the item data and the row objects are cleared before refilling, so no row keeps
            // an entry from the previous mode or filter.
            m_ListView.RemoveItemDataAll();
            m_ListView.RemoveItemAll();
            AppDbg.Debug.Log(string.Format("missionList.Length = {0}", _nowMissionList.Count));
            if (0 < _nowMissionList.Count)
            {
                foreach (API_GetMissionInfo.DataList mission in _nowMissionList)
                {
                    ListItemData itemData = m_ListView.AddItemData<ListItemData>(mission.index, m_MissionItemOrg);
                    itemData.ItemData = mission;
                }
            }
            else
            {
                ListItemData itemData = m_ListView.AddItemData<ListItemData>("0000", m_MissionItemOrg);
                itemData.ItemData = null;
            }

            //リストを再描画(簡易的にコルーチン1フレーム待ちにしてます
            CoroutineManager.GetInstance().StartCO(null, FreeUtil.WaitOneTime(() =>
            {
                m_ListView.RepositionItem();
                m_ScrollRectEx.verticalNormalizedPosition = 1.0f;
            }));

            m_MissionMenu.UpdateData();
            m_MissionMenu.SetAllReceiveEnable(0 < _nowMissionList.Count(c => c.status == 1));
        }

        /// <summary>
        /// Counts status 1 entries in the full fetched data, split by missionType 2 versus the
        /// rest; entries (status 1, type 2), (1, 2), (1, 1), (0, 3) give daily 2 and mission 1.
        /// </summary>
        private void UpdateReceiveNum()
        {
            int daily     = m_MissionData.dataList.Count(c => c.status == 1 && c.missionType == 2);
            int mission   = m_MissionData.dataList.Count(c => c.status == 1 && c.missionType != 2);
            m_MissionMenu.SetReceiveNum(daily, mission);
        }

        private void SetupPrizePop()
        {
            // Only a successful batch claim opens the popup; the step stays WaitApi until
            // OpenPrizePopCo finishes.
            if( m_PrizeData != null )
            {
                StartCoroutine( OpenPrizePopCo() );
            }
            else
            {
                // With no prize data the step is set to Running at once and the list is refreshed;
                // UpdateListView sets Running again when its fetch completes.
                m_Step = eStep.Running;
                UpdateListView();
            }
        }

        private IEnumerator OpenPrizePopCo()
        {
            // The popup's data is set right after the Open trigger, within the same frame.
            m_MissionPopAnimator.SetTrigger("Open");
            m_MissionPop.SetData(m_PrizeData);

            // Waits one frame so the Open trigger can move the animator into its new state;
            // polling normalizedTime below 1.0 then waits for one full pass of that state on layer
            // 0.
            yield return null;
            while(m_MissionPopAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f )
            {
                yield return null;
            }

            // Claims are accepted again once the popup is open; the list itself is refreshed only
            // when the popup's close button calls onBtnPopClose.
            m_Step = eStep.Running;

            yield return new EndEnumerator(null);
        }

        //--------------------
        // Button CallBack
        // All
        //--------------------
        public void ReqChangeFilter()
        {
            // Each press moves one step through All, NoneClear, Clear and back to All.
            switch (m_FilterMode)
            {
                case eFilterMode.All:
                    m_FilterMode = eFilterMode.NoneClear;
                    break;
                case eFilterMode.NoneClear:
                    m_FilterMode = eFilterMode.Clear;
                    break;
                case eFilterMode.Clear:
                    m_FilterMode = eFilterMode.All;
                    break;
            }

            // The new mode is written to the working MenuSave and saved in the background, so it
            // is restored the next time the scene loads.
            m_MenuSave.mission_filter_type = (int)m_FilterMode;
            
            SaveMenuData();

            // The list is rebuilt from the data already fetched; no new request is made.
            UpdateMissionList();
            m_MissionMenu.SetFilterMode((int)m_FilterMode);
        }

        public void ReqChangeMission()
        {
            // Switching list mode only rebuilds the rows from the data already held; the step is
            // not checked, so it can happen while a claim is pending.
            m_ListMode = eListMode.Other;
            UpdateMissionList();
        }

        public void ReqChangeDaily()
        {
            m_ListMode = eListMode.Daily;
            UpdateMissionList();
        }

        /// <summary>
        /// Batch claim of visible rows; ignored unless the step is Running.
        /// </summary>
        public void ReqAllReceive()
        {
            if (m_Step != eStep.Running)
            {
                return;
            }

            List<string> ids = new List<string>();
            {
                if (_nowMissionList != null && 0 < _nowMissionList.Count)
                {
                    // Collects at most Mission_AllReceiptMax ids in display order, skipping rows
                    // without status 1; with 25 claimable rows and the default 20, the first 20
                    // are sent and 5 remain.
                    int count = 0;
                    foreach (API_GetMissionInfo.DataList mission in _nowMissionList)
                    {
                        if (mission.status == 1 && count < Mission_AllReceiptMax)
                        {
                            ids.Add(mission.index);
                            ++count;
                        }
                    }
                }
            }

            // Nothing is sent when no row qualifies; the batch path finishes in SetupPrizePop
            // rather than UpdateListView.
            if( 0 < ids.Count ) {
                ReqGetReceive(ref ids, SetupPrizePop);
            }
        }

        /// <summary>
        /// Batch-claim limit; 20 unless LoadUI finds a numeric Mission_AllReceiptMax text.
        /// </summary>
        int Mission_AllReceiptMax = 20;
        
        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        public void onBtnClose()
        {
            Present.dbgLog(" [Btn] : onBtnClose");

            // Only the first close request gets past this check; later presses of either close
            // route return at once.
            if( IsCloseScene ) {
                return;
            }
            IsCloseScene = true;

            // The overlay raised here is lowered by WaitClose just before Exit.
            LocalSystem<NowLoading>.Instance.StartLoading_S();

            // User情報の書き換え
            UserDataManager.Instance.SetNeedUpdateF(1u);

            CoroutineManager.Serializer serializer = CoroutineManager.BeginSerializer();

            // User data marked for update is re-fetched first; the close-animation step runs only
            // after that serializer step finishes.
            serializer = UserDataManager.Instance.GetDataSerializer(serializer, 1u);

            serializer.Add( CoroutineManager.Coroutine( ()=>{
                // The close animation, cancel sound and WaitClose start only when the animator
                // exists; WaitClose runs on the CoroutineManager singleton rather than this
                // component.
                if( m_MissionTopAnimator ) {
                    m_MissionTopAnimator.SetBool( "Close", true );
                    SoundPlayer.CANCEL();
                    SingletonGO<CoroutineManager>.Instance.StartCoroutine(WaitClose());
                }
                return null;
            }));

            serializer.AsStart();
        }

        private IEnumerator WaitClose()
        {
            // Polls once per frame until the window reaches its hidden state, then lowers the
            // overlay and leaves the scene.
            while(waitAnim())
            {
                yield return null;
            }

            LocalSystem<NowLoading>.Instance.EndLoading_S();

            Exit(null);
        }

        private bool waitAnim()
        {
            // Returns true, meaning keep waiting, while the animator is missing or layer 0 is in
            // any state other than "Base Layer.Hide", compared by full-path hash.
            if (m_MissionTopAnimator == null)
            {
                return true;
            }
            if (m_MissionTopAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash != Animator.StringToHash("Base Layer.Hide"))
            {
                return true;
            }
            return false;
        }

        public void onBtnPopClose()
        {
            Present.dbgLog(" [Btn] : onBtnPopClose");

            SoundPlayer.CANCEL();

            // Closes the popup with the Close bool, the same parameter the top window uses.
            if (m_MissionPopAnimator)
            {
                m_MissionPopAnimator.SetBool("Close", true);
            }

            // Re-fetches mission data so rows claimed in the batch show their new status once the
            // popup closes.
            UpdateListView();
        }

        public void SetInteractable(bool b)
        {
            // Does nothing, not even store the flag, until m_UIPartsRoot is set; otherwise the
            // flag is stored and every Button under the root gets the same interactable value.
            if (null == m_UIPartsRoot)
            {
                return;
            }

            m_IsInteractable = b;

            m_UIPartsRoot.ApplyComponentAction<Button>((comp) =>
                                            {
                                                (comp as Button).interactable = b;
                                            }, false);
        }

        /// <summary>
        /// List row component: initializeItem looks up its child widgets once, and SetData fills
        /// them from a DataList entry or shows the Nothing panel for the placeholder row.
        /// </summary>
        public class MissionItem : ListItem
        {
            GameObject Display;
            GameObject Nothing;
            Text Nothing_Text;
            Button Btn_Receive_Child;
            Text Display_Content_Text;
            Image Gauge_Bar;
            Text Gauge_Num;
            Text Display_Name_Text;
            Text Display_Name_Num;
            GameObject Display_Date;
            Text Display_Date_Time;
            UICardController UI_Parts_Card_Child;
            UIItemIconController UI_Parts_Item_Icon_Child;
            /// <summary>
            /// Set by the scene's initialize callback and invoked from OnClickAction after the
            /// button checks pass.
            /// </summary>
            Action onClickAction;

            /// <summary>
            /// Filled lazily by getText from the LocalizeManager singleton on first use.
            /// </summary>
            public LocalizedTextMapper mTextMap;

            public void SetClickAction(Action action)
            {
                onClickAction = action;
            }
            public void SetData(API_GetMissionInfo.DataList data, bool allClear)
            {
                if (data != null)
                {
                    Display.SetActive(true);
                    // The receive button is shown only for status 1, the same status the Clear
                    // filter keeps and ReqAllReceive claims.
                    Btn_Receive_Child.gameObject.SetActive(data.status == 1);

                    if (Display_Content_Text != null)
                    {
                        Display_Content_Text.text = data.description;
                    }

                    // Fill ratio in floats, so clearCount 3 and needClearCount 5 give 0.6 instead
                    // of integer division giving 0; a needClearCount of 0 or less leaves the bar
                    // empty rather than dividing by zero.
                    if (0 < data.needClearCount)
                    {
                        float clearCnt = data.clearCount;
                        float needCnt = data.needClearCount;
                        if (Gauge_Bar != null)
                        {
                            Gauge_Bar.fillAmount = clearCnt / needCnt;
                        }
                    }
                    else
                    {
                        if (Gauge_Bar != null)
                        {
                            Gauge_Bar.fillAmount = 0;
                        }
                    }

                    if (Gauge_Num != null)
                    {
                        // Shows the raw counts such as "3/5", also when needClearCount is 0.
                        Gauge_Num.text = string.Format("{0}/{1}", data.clearCount, data.needClearCount);
                    }

                    // No end date, an empty date string or a parsed year of 2099 or later all show
                    // the no-limit text; otherwise the end date converted to local time is shown
                    // in month/day hour:minute form.
                    if (data.endDate == null || 
                        string.IsNullOrEmpty(data.endDate.date) || 
                        2099 <= data.endDate.Parse().Year)
                    {
                        if (Display_Date != null)
                        {
                            Display_Date.SetActive(true);
                        }
                        if (Display_Date_Time != null)
                        {
                            Display_Date_Time.text = getText("Mission_NoLimit");
                        }
                    }
                    else
                    {
                        if (Display_Date != null)
                        {
                            Display_Date.SetActive(true);
                        }
                        if (Display_Date_Time != null)
                        {
                            Display_Date_Time.text = data.endDate.LocalTime().ToString("MM/dd HH:mm");
                        }
                    }

                    string itemName = string.Empty;
                    // Only the first present entry is shown; its category decides whether the card
                    // view or the item icon is used.
                    if( data.present != null )
                    {
                        int category = data.present[0].category;
                        int itemId = data.present[0].itemId;
                        int itemCnt = data.present[0].count;
                        bool isCard = false;
                        bool isItem = false;
                        SpriteManager.SPRITE_TYPE spriteType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                        string spriteName = string.Empty;
                        // Card categories select the card view; point and money categories select
                        // the item icon; a material selects the icon only when its master entry is
                        // found, so an unknown material shows neither view.
                        switch ((MenuDefine.ePresentCategory)category)
                        {
                            case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SPATK:
                            case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_EXATK:
                            case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SUPPORT:
                            case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_ORNAMENT:
                                isCard = true;
                                break;
                            case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FREEPOINT:
                                isItem = true;
                                spriteType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                                spriteName = "UI_Cmn_Item_Kakin";
                                break;
                            case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FRIENDPOINT:
                                isItem = true;
                                spriteType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                                spriteName = "UI_Cmn_Item_FriendPt";
                                break;
                            case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MONEY:
                                isItem = true;
                                spriteType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                                spriteName = "UI_Cmn_Item_Money";
                                break;
                            case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MATERIAL:
                                {
                                    MasterMaterial masterMaterial = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterMaterial)) as MasterMaterial;
                                    if (masterMaterial != null)
                                    {
                                        MasterMaterial.MaterialInfo info = masterMaterial.GetMaterialInfoFromID(itemId);
                                        if (info != null)
                                        {
                                            spriteType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                                            spriteName = info.iconName;
                                            isItem = true;
                                        }
                                    }
                                    break;
                                }
                            case MenuDefine.ePresentCategory.PRESENT_CATEGORY_RRKPOINT:
                                isItem = true;
                                spriteType = SpriteManager.SPRITE_TYPE.ICON_ITEM;
                                spriteName = "UI_Cmn_Item_RarePt";
                                break;
                        }
                        // The name comes from getName, which falls back to an empty string when
                        // master data is missing.
                        Display_Name_Text.text = getName(category, itemId);
                        // A count of 0 or less shows no multiplier text.
                        if (0 < itemCnt)
                        {
                            Display_Name_Num.text = string.Format("×{0}", itemCnt);
                        }
                        else
                        {
                            Display_Name_Num.text = string.Empty;
                        }

                        // The card view is re-initialized on every SetData call and shows the card
                        // built from the category and item id.
                        if( isCard ) {
                            if (UI_Parts_Card_Child) {
                                UI_Parts_Card_Child.gameObject.SetActive(true);
                                UI_Parts_Card_Child.Init(UI_Parts_Card_Child.transform);
                                UI_Parts_Card_Child.ui.SetShowNew(false);
                                UI_Parts_Card_Child.ui.SetButtonEnnble(false);
                                UI_Parts_Card_Child.ui.SetDetail(new CardData() { category = category, cardId = itemId });
                            }
                        }
                        else
                        {
                            if (UI_Parts_Card_Child)
                                UI_Parts_Card_Child.gameObject.SetActive(false);
                        }

                        // The item icon is re-initialized on every SetData call from the category,
                        // id and count.
                        if ( isItem ) {
                            if (UI_Parts_Item_Icon_Child) {
                                UI_Parts_Item_Icon_Child.gameObject.SetActive(true);
                                UI_Parts_Item_Icon_Child.Init(UI_Parts_Item_Icon_Child.transform);
                                UI_Parts_Item_Icon_Child.ui.SetDetail(new ItemInfo(category, itemId, itemCnt));
                                UI_Parts_Item_Icon_Child.ui.SetCount(-1);
                            }
                        }
                        else
                        {
                            if (UI_Parts_Item_Icon_Child)
                                UI_Parts_Item_Icon_Child.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // A mission without a present shows fixed placeholder text and hides both
                        // the card view and the item icon.
                        Display_Name_Text.text = "not prize";
                        Display_Name_Num.text = "×0";
                        if (UI_Parts_Card_Child)
                            UI_Parts_Card_Child.gameObject.SetActive(false);
                        if (UI_Parts_Item_Icon_Child)
                            UI_Parts_Item_Icon_Child.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Null data means the placeholder row: the Nothing panel is shown and Display
                    // stays hidden as initializeItem left it.
                    Nothing.SetActive(true);
                    if (allClear)
                    {
                        Nothing_Text.text = getText("Mission_All_Clear");
                    }
                    else
                    {
                        Nothing_Text.text = getText("Mission_Nothing");
                    }
                }
            }

            /// <summary>
            /// Card categories and materials look up names in master data, point and money
            /// categories use Present's text for a fixed key, and any other category yields a debug
            /// label; a missing master table or entry gives an empty string.
            /// </summary>
            string getName(int aCategory, int aId)
            {
                int category = aCategory;
                int itemId = aId;
                string ret = string.Empty;
                switch ((MenuDefine.ePresentCategory)category)
                {
                    case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SPATK:
                        {
                            MasterData.CardSpatk masterData = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.CardSpatk)) as MasterData.CardSpatk;
                            if (masterData != null)
                            {
                                MasterData.CardSpatk.CardSpatkInfo info = masterData.GetSpAtkInfoFromID((int)itemId);
                                if (info != null)
                                {
                                    ret = info.baseData.name;
                                }
                            }
                        }
                        break;
                    case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_EXATK:
                        {
                            MasterData.CardExatk masterData = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.CardExatk)) as MasterData.CardExatk;
                            if (masterData != null)
                            {
                                MasterData.CardExatk.CardExatkInfo info = masterData.GetExAtkInfoFromID((int)itemId);
                                if (info != null)
                                {
                                    ret = info.baseData.name;
                                }
                            }
                        }
                        break;
                    case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_SUPPORT:
                        {
                            MasterData.CardSupport masterData = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.CardSupport)) as MasterData.CardSupport;
                            if (masterData != null)
                            {
                                MasterData.CardSupport.CardSupportInfo info = masterData.GetSupportInfoFromID((int)itemId);
                                if (info != null)
                                {
                                    ret = info.baseData.name;
                                }
                            }
                        }
                        break;
                    case MenuDefine.ePresentCategory.PRESENT_CATEGORY_CARD_ORNAMENT:
                        {
                            MasterData.CardOrnament masterData = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.CardOrnament)) as MasterData.CardOrnament;
                            if (masterData != null)
                            {
                                MasterData.CardOrnament.CardOrnamentInfo info = masterData.GetOrnamentInfoFromID((int)itemId);
                                if (info != null)
                                {
                                    ret = info.baseData.name;
                                }
                            }
                        }
                        break;
                    case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FREEPOINT:
                        ret = getUnconfirmedText("UT_CATEGORY_FREEPOINT");
                        break;
                    case MenuDefine.ePresentCategory.PRESENT_CATEGORY_FRIENDPOINT:
                        ret = getUnconfirmedText("UT_CATEGORY_FRIENDPOINT");
                        break;
                    case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MONEY:
                        ret = getUnconfirmedText("UT_CATEGORY_MONEY");
                        break;
                    case MenuDefine.ePresentCategory.PRESENT_CATEGORY_MATERIAL:
                        {
                            MasterData.MasterMaterial masterData = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.MasterMaterial)) as MasterData.MasterMaterial;
                            if (masterData != null)
                            {
                                MasterData.MasterMaterial.MaterialInfo info = masterData.GetMaterialInfoFromID(itemId);
                                if (info != null)
                                {
                                    ret = info.name;
                                }
                            }
                        }
                        break;
                    case MenuDefine.ePresentCategory.PRESENT_CATEGORY_RRKPOINT:
                        ret = getUnconfirmedText("UT_CATEGORY_RRKPOINT");
                        break;
                    // Unknown categories show their number, e.g. category 99 gives " Unknown > [
                    // 99 ]".
                    default:
                        ret = " Unknown > [ " + category + " ]";
                        break;
                }
                return ret;
            }

            /// <summary>
            /// Caches the mapper on first use; when none is available the result is an empty
            /// string.
            /// </summary>
            public string getText(string aID)
            {
                if (mTextMap == null)
                {
                    mTextMap = Singleton<LocalizeManager>.GetInstance().TextMapper;
                }
                if( mTextMap != null)
                {
                    // Keys are prefixed, so "Mission_NoLimit" is looked up as
                    // "1360.Mission_NoLimit".
                    return mTextMap.GetText("1360." + aID);
                }
                else
                {
                    return string.Empty;
                }
            }

            /// <summary>
            /// ゲット押下
            /// </summary>
            void OnClickAction()
            {
                // Ignores clicks when the button is missing or not interactable, so no sound plays
                // and no claim is made.
                if (Btn_Receive_Child == null || Btn_Receive_Child.interactable == false)
                {
                    return;
                }
                SoundPlayer.OK();

                if( onClickAction != null ) {
                    onClickAction();
                }
            }

            /// <summary>
            /// Same lookup as the scene's helper: the first match by exact name, inactive children
            /// included, or null.
            /// </summary>
            protected Transform findTransform(GameObject gobj, string name)
            {
                Transform[] tList = gobj.GetComponentsInChildren<Transform>(true);
                return Array.Find<Transform>(tList, obj => { return obj.name == name;});
            }

            /// <summary>
            /// Wraps Present.GetUnconfirmedText for the point and money category names in getName.
            /// </summary>
            private string getUnconfirmedText(string aKey)
            {
                return Present.GetUnconfirmedText( aKey );
            }

            /// <summary>
            /// Runs once per row object: it wires the click path, looks up child widgets, and
            /// leaves both Display and Nothing hidden until SetData shows one of them.
            /// </summary>
            protected override void initializeItem()
            {
                //ボタンを押した後の共通処理(色変え、シーン復帰時に元に戻す)
                this.AddEventNotifier<UIClickEventNotifier>(this.gameObject, this);

                //リストIDセット
                listView = OwnerListView as ListView;
                // The row registers itself with its owning ListView before widget lookup; listView
                // is also needed below for the receive button's ScrollRectEx.
                if (listView != null) { listView.OnItemInitialize(this); }

                //Display
                Transform tfm = findTransform(this.gameObject, "Display");
                // Hidden here so a row shows nothing until SetData picks Display or Nothing.
                if (tfm != null)
                {
                    Display = tfm.gameObject;
                    Display.SetActive(false);
                }

                //Nothing
                tfm = findTransform(this.gameObject, "Nothing");
                if (tfm != null)
                {
                    Nothing = tfm.gameObject;
                    Nothing.SetActive(false);
                    Nothing_Text = findTransform(tfm.gameObject, "Text").GetComponent<Text>();
                }

                //Anim
                Animator anim = this.findComponent<Animator>("UI_Layout_Btn_Mission");
                // The Display trigger is set on the row's animator once, at initialization.
                if( anim != null )
                {
                    anim.SetTrigger("Display");
                }

                //Btn_Receive_Child
                tfm = findTransform(this.gameObject, "Btn_Receive_Child");
                // The click goes through a UIButtonCtrl added at runtime and given the list's
                // ScrollRectEx; its listener is OnClickAction, which checks the button's
                // interactable state again.
                if (tfm != null)
                {
                    Btn_Receive_Child = tfm.GetComponent<Button>();

                    UIButtonCtrl uiButton = Btn_Receive_Child.gameObject.AddComponent<UIButtonCtrl>();
                    uiButton.mScrollRectEx = listView.gameObject.GetComponent<ScrollRectEx>();
                    uiButton.onClick.AddListener(OnClickAction);
                }

                //Display/Content/Conditions/Text
                Display_Content_Text = this.findComponent<Text>("UI_Layout_Btn_Mission/Display/Content/Conditions/Text");

                //Display/Content/Gauge/Bar
                tfm = findTransform(this.gameObject, "Gauge_Bar");
                // The gauge image is found by name anywhere under the row; when missing, SetData
                // skips the fill.
                if (tfm != null)
                {
                    Gauge_Bar = tfm.GetComponent<Image>();
                }

                //Display/Content/Gauge/Num
                Gauge_Num = this.findComponent<Text>("UI_Layout_Btn_Mission/Display/Content/Gauge/Num");

                //Display/Content/Name/Text
                Display_Name_Text = this.findComponent<Text>("UI_Layout_Btn_Mission/Display/Content/Name/Text");

                //Display/Content/Name/Num
                Display_Name_Num = this.findComponent<Text>("UI_Layout_Btn_Mission/Display/Content/Name/Num");

                //Display/Content/Date
                tfm = findTransform(this.gameObject, "Date");
                // The Date object is found by name; SetData activates it in both date branches.
                if (tfm != null)
                {
                    Display_Date = tfm.gameObject;
                }
                //Display/Content/Date/Time
                Display_Date_Time = this.findComponent<Text>("UI_Layout_Btn_Mission/Display/Content/Date/Time");

                //Display/Content/UI_Parts_Card_Child
                tfm = findTransform(this.gameObject, "UI_Parts_Card_Child");
                // Card view and item icon controllers are added as components at runtime; when a
                // child is missing its field stays null and SetData skips that view.
                if (tfm != null)
                {
                    UI_Parts_Card_Child = tfm.gameObject.AddComponent<UICardController>();
                }
                //Display/Content/UI_Parts_Item_Icon_Child
                tfm = findTransform(this.gameObject, "UI_Parts_Item_Icon_Child");
                if (tfm != null)
                {
                    UI_Parts_Item_Icon_Child = tfm.gameObject.AddComponent<UIItemIconController>();
                }
            }
        }
    }
}
