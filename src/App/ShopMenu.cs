/*
 * Drives the shop menu screen: it fetches the shop list, fades the menu in and out, and counts
 * down to the next shop update. Awake registers the object with UIManager as "ShopMenu", caches
 * its animator and collects the slot objects under "Charges1" and "Choice". CreateListView fades
 * the menu out if it is shown, then runs SetupListView, which calls API_GetShopList and waits for
 * it. The completion callback stores the result, and on success the coroutine runs the setup
 * steps, lets the main scene accept payments, ends the loading display and fades the menu in.
 * Update polls UpdateShopChange until the remaining time runs out, then shows a dialog once and
 * stops polling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Zenlavan;
using Zenlavan.WebAPI;
using Zenlavan.WebAPI.Response;
using App.UserData;
using App.MasterData;
using WebAPI = App.WebAPI;
using UI = UnityEngine.UI;

namespace App
{
    public class ShopMenu : MonoBehaviour
    {
        public enum TabAnm
        {
            FADE,
            UP,
            DOWN,
            LEFT,
            RIGHT,
        }

        /// <summary>
        /// Prefix for every lookup under the scroll content, given relative to the UIPartsRoot.
        /// </summary>
        private string Path = "UI_Layout_Shop/ScrollView_All/ScrollView/Viewport/Content/";
        private UIPartsRoot m_UIPartsRoot;
        private bool m_IsInteractable;
        private App.Scene.ShopMain m_MainScene;
        private App.Scene.Home m_HomeScene;
        /// <summary>
        /// Records whether Fade_IN or Fade_Out was triggered last, so MenuIN and MenuOut skip the
        /// animation when the menu is already in that state.
        /// </summary>
        private bool m_IsMenuIn = false;
        private Animator m_MenuAnm;
        private GameObject m_ListItemPref;
        private List<GameObject> m_UnitsGoList = new List<GameObject>();
        private List<GameObject> m_CaseGoList  = new List<GameObject>();
        private List<GameObject> m_GachaGoList = new List<GameObject>();
        private List<GameObject> m_GemGoList   = new List<GameObject>();
        private List<GameObject> m_TcGoList    = new List<GameObject>();
        private List<GameObject> m_TicketGoList   = new List<GameObject>();
        private List<GameObject> m_ItemGoList  = new List<GameObject>();
        /// <summary>
        /// Null until the completion callback runs. SetupListView resets it before each call, so a
        /// null value after the call means no result arrived.
        /// </summary>
        private WebAPI.API_GetShopList.ResultList m_ShopData = null;
        /// <summary>
        /// Defaults to zero and is set only by UpdateRemainTime. UpdateShopChange treats zero or
        /// less as expired.
        /// </summary>
        private System.TimeSpan m_RemainTime;
        /// <summary>
        /// True while SetupListView is running, so a second CreateListView cannot start an
        /// overlapping fetch.
        /// </summary>
        private bool m_IsInitList = false;
        /// <summary>
        /// Set once the update dialog has been shown, which stops Update from polling. Nothing in
        /// this class clears it again.
        /// </summary>
        private bool m_IsStopUpdateUnit = false;

        public bool IsInteractable { get { return m_IsInteractable; } }
        
        public void SetMainScene(App.Scene.ShopMain main)
        {
            m_MainScene = main;
        }
        public void SetHomeScene(App.Scene.Home home)
        {
            m_HomeScene = home;
        }
        
        public void SetListItemPref(GameObject pref)
        {
            m_ListItemPref = pref;
        }
        
        void Awake()
        {
            UIManager uiMan = SingletonGO<UIManager>.GetInstance();
            // The returned root is what the later FindComponent and FindChildGameObject calls
            // resolve their paths against.
            m_UIPartsRoot = uiMan.AddObject("ShopMenu", this.gameObject, typeof(UIPartsRoot)) as UIPartsRoot;
            Animator anm = m_UIPartsRoot.FindComponent<Animator>("UI_Layout_Shop");
            if (null != anm)
            {
                m_MenuAnm = anm;
            }
            
            GameObject obj = null;
            // A slot is added only if it is found, so a list may hold fewer than six entries and
            // later slots move up. For example, if Point_02 is missing, Point_03 sits at index 1.
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Charges1/List_Choice/Point_01");
            if (null != obj)
            {
                m_GemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Charges1/List_Choice/Point_02");
            if (null != obj)
            {
                m_GemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Charges1/List_Choice/Point_03");
            if (null != obj)
            {
                m_GemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Charges1/List_Choice/Point_04");
            if (null != obj)
            {
                m_GemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Charges1/List_Choice/Point_05");
            if (null != obj)
            {
                m_GemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Charges1/List_Choice/Point_06");
            if (null != obj)
            {
                m_GemGoList.Add(obj);
            }

            obj = m_UIPartsRoot.FindChildGameObject(Path + "Choice/List_Choice/Point_01");
            if (null != obj)
            {
                m_ItemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Choice/List_Choice/Point_02");
            if (null != obj)
            {
                m_ItemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Choice/List_Choice/Point_03");
            if (null != obj)
            {
                m_ItemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Choice/List_Choice/Point_04");
            if (null != obj)
            {
                m_ItemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Choice/List_Choice/Point_05");
            if (null != obj)
            {
                m_ItemGoList.Add(obj);
            }
            obj = m_UIPartsRoot.FindChildGameObject(Path + "Choice/List_Choice/Point_06");
            if (null != obj)
            {
                m_ItemGoList.Add(obj);
            }
        }

        void Update()
        {
            if (!m_IsStopUpdateUnit)
            {
                UpdateShopChange();
            }
        }

        public void SetInteractable(bool b)
        {
            // Before Awake has run there is no root, so the call changes nothing, not even
            // m_IsInteractable.
            if (null == m_UIPartsRoot)
            {
                return;
            }
            m_IsInteractable = b;
            // Sets interactable on every Button and Toggle found through the root.
            m_UIPartsRoot.ApplyComponentAction<UI.Button>((Behaviour comp) => { (comp as UI.Button).interactable = b; }, false);
            m_UIPartsRoot.ApplyComponentAction<UI.Toggle>((Behaviour comp) => { (comp as UI.Toggle).interactable = b; }, false);
        }

        public void MenuIN()
        {
            // Interaction is re-enabled even when the menu is already in; only the fade is
            // skipped.
            SetInteractable(true);
            if (m_IsMenuIn)
            {
                return;
            }
            m_MenuAnm.ResetTrigger("Fade_IN");
            m_MenuAnm.SetTrigger("Fade_IN");
            m_IsMenuIn = true;
        }

        public void MenuOut()
        {
            SetInteractable(false);
            if (!m_IsMenuIn)
            {
                return;
            }
            m_MenuAnm.ResetTrigger("Fade_Out");
            m_MenuAnm.SetTrigger("Fade_Out");
            m_IsMenuIn = false;
        }

        /// <summary>
        /// The order matters: with no prefab nothing happens at all; a shown menu fades out before
        /// the fetch; and while a fetch is running, the fade-out still happens but no new fetch
        /// starts.
        /// </summary>
        public void CreateListView()
        {
            if (null == m_ListItemPref)
            {
                return;
            }
            if (m_IsMenuIn)
            {
                MenuOut();
            }
            if (m_IsInitList)
            {
                return;
            }
            // MenuIN is passed as the end callback, so the menu fades back in only when the fetch
            // succeeds.
            StartCoroutine(SetupListView(() => { MenuIN(); }));
        }

        /// <summary>
        /// Behaves exactly like CreateListView.
        /// </summary>
        public void ResetupList()
        {
            CreateListView();
        }

        private IEnumerator SetupListView(System.Action cbEnd)
        {
            // A second guard that covers the coroutine being started while another run is still
            // active.
            if (m_IsInitList)
            {
                yield break;
            }
            m_IsInitList = true;
            m_ShopData = null;
            SetInteractable(false);

            // ショップリストを取得
            WebAPI.API_GetShopList api = new WebAPI.API_GetShopList(ApiShopListCBComplete, ApiShopListCBError);
            // The API enumerator is stepped by hand, and each value it yields is passed on so
            // Unity waits on it. m_ShopData is set only in the completion callback.
            EnhancedEnumerator coroutine = api.CallCoroutine(false);
            while (coroutine.MoveNext())
            {
                yield return coroutine.Current;
            }
            if (null == m_ShopData)
            {
                // On failure the flag is cleared so a later call can try again. Interaction stays
                // off, and neither EndLoading nor cbEnd runs.
                m_IsInitList = false;
                yield break;
            }

            SetupGemSale();
            SetupOtherPaymentSale();
            // m_MainScene must have been set through SetMainScene.
            m_MainScene.AcceptPaymentProcess();
            SetInteractable(true);
            m_IsInitList = false;
            LocalSystem<NowLoading>.Instance.EndLoading();
            if (null != cbEnd)
            {
                cbEnd();
            }
        }

        private void ApiShopListCBComplete(string result_info, int result_code, WebAPI.API_GetShopList.ResultList result)
        {
            m_ShopData = result;
        }

        /// <summary>
        /// The five listed result_info strings map to a NOP enumerator, and every other string maps
        /// to null.
        /// </summary>
        private EnhancedEnumerator ApiShopListCBError(string result_info, int result_code)
        {
            switch (result_info)
            {
                case "shop_skill_data_falied_to_insert":
                case "shop_skill_lot_info_not_found":
                case "shop_skill_unit_info_not_found":
                case "shop_skill_price_info_not_found":
                case "shop_avatar_group_id_not_found":
                    return EnhancedEnumerator.NOP();
                default:
                    return null;
            }
        }

        private void SetupGemSale()
        {
        }

        private void SetupShopItem(GameObject item, ProductDetail info, UIManager.EventCallback btnCB)
        {
            if (null == item)
            {
                return;
            }
        }

        private object OnBuyGem(GameObject target, object[] cbParams)
        {
            ProductDetail info = cbParams[0] as ProductDetail;
            if (null == info)
            {
                return null;
            }
            SoundPlayer.OK();
            return null;
        }

        private void SetupOtherPaymentSale()
        {
        }

        private void SetupShopItemOther(GameObject item, ProductDetail info, UIManager.EventCallback btnCB)
        {
        }

        private object OnBuyOther(GameObject target, object[] cbParams)
        {
            ProductDetail info = cbParams[0] as ProductDetail;
            if (null == info)
            {
                return null;
            }
            SoundPlayer.OK();
            return null;
        }
        
        /// <summary>
        /// Does nothing until shop data has arrived, then runs every frame while Update allows it.
        /// </summary>
        private void UpdateShopChange()
        {
            if (null == m_ShopData)
            {
                return;
            }

            // The title text is looked up each frame. If it is not found, neither the countdown
            // nor the dialog happens.
            UI.Text titleText = m_UIPartsRoot.FindComponent<UI.Text>(Path + "Unit/List_Unit/Text_TitleNum");
            if (null != titleText)
            {
                // Only a strictly positive time counts as remaining: 90 seconds shows the
                // formatted countdown, while exactly zero or a negative value shows the dialog.
                if (TimeSpan.Compare(m_RemainTime, TimeSpan.Zero) > 0)
                {
                    titleText.text = string.Format(Utility.GetText(1400, "SkillRemain"), Utility.GetTimeStr(m_RemainTime));
                }
                else
                {
                    // The dialog's callback does nothing and returns null. Setting
                    // m_IsStopUpdateUnit afterwards makes sure the dialog appears only once.
                    DialogBase dlg = CmnDialogUtil.CreateOneButtonWithTextId(1400, "ShopUpdate", 0, "Yes", 
                                                                             (DialogBase dlg2, DialogBase.CallbackType cbType, object[] cbprm) =>
                                                                             {
                                                                                 return null;
                                                                             });
                    dlg.StartDisplay();
                    m_IsStopUpdateUnit = true;
                }
            }
        }
        
        private void UpdateRemainTime(DateTime endDate)
        {
            DateTime date = endDate;
            // End time minus the adjusted current UTC time. An end of 12:00 with the time now at
            // 11:58:30 gives 1 minute 30 seconds, and an end already passed gives a negative span.
            m_RemainTime = date - DateTimePHP.AdjustUtcNow;
        }

        private class EventItemData
        {
            public object[] m_ItemData;
        }
        private List<EventItemData> m_GachaItemDataList = new List<EventItemData>();
    }
}
