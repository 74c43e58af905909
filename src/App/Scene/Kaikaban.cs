/*
 * Runs a per-character unlock-board screen. The player picks a character from a sorted list. That
 * character's board is built from a local layout table merged with node data from the server. A
 * node is unlocked with materials or paid points through two popups. StartScene loads and binds
 * all UI in one serialized coroutine chain; KaikaCallback fetches node data and SetUpBord builds
 * the grid. OnKaikaButtonClick fills the release popup and previews the stat gain, and
 * CallGrowthSphereboardAPI sends the unlock, whose completion refreshes the character and opens
 * the following nodes. SceneType, ChrID, CurrentKaikaObjData and the two popup flags carry state
 * between these steps.
 */
using UnityEngine;
using System.Collections.Generic;

using App.Scene;
using App.MasterData;
using App.WebAPI;
using Zenlavan;
using System;

namespace App.Scene
{
    /// <summary>
    /// The scene has two modes held in SceneType: a character list and the board of the chosen
    /// character. RequestCurrentDestroy either returns from the board to the list or leaves the
    /// scene, depending on that mode and on mbParty.
    /// </summary>
    [SLua.DoNotToLua]
	public class Kaikaban : SceneBase
	{
        /// <summary>
        /// 開花盤と開花情報
        /// </summary>

		#region Consts

        private const int KAIKA_WIDTH = 9;
        /// <summary>
        /// Index 0, 1 and 2 are switched on for a connector cell left of, in the same column as, or
        /// right of the node it refers to.
        /// </summary>
        private const int ARROW_NUM = 3;	// 開花盤の矢印の最大個数
        /// <summary>
        /// Every prefab this scene instantiates is loaded from this one asset bundle.
        /// </summary>
        private static readonly string DOJO_BUNDLE = "ui/menu/doujou.assetbundle";
        /// <summary>
        /// Count of skill text slots and also the length of the skill-name table in SetChrParam, so
        /// unlocked skill ids and their number must stay below it.
        /// </summary>
        private const int SKILL_MAX = 6;
        /// <summary>
        /// Material slots per node, matching materialId1 to materialId5 and point1 to point5 in the
        /// node data and IconSet_00 to IconSet_04 in the release popup.
        /// </summary>
        private const int MATERIAL_MAX = 5;

		#endregion
        #region Enums

        /// <summary>
        /// Values 0 to 6 equal a node's typeId minus one. SetUpBord casts that difference to this
        /// enum and also uses it as the index into SpriteList, so typeId 1 gives STAMINA and the
        /// first sprite.
        /// </summary>
        public enum KAIKA_TYPE
        {
            /// <summary>
            /// Default of SetChrParam, meaning no stat gets a preview value added.
            /// </summary>
            NONE = -1,
            STAMINA,
            ATTACK,
            DEFENSE,
            SPEED,
            CRITICAL,
            /// <summary>
            /// After a LOCK unlock, StartApiCBComplete runs an extra refresh with flag 8 and only
            /// then plays the unlock sound.
            /// </summary>
            LOCK,
            /// <summary>
            /// For a SKILL node the growth number is a skill id that indexes the skill-name table
            /// in SetChrParam; ids 2 and 3 also trigger tutorial dialogs.
            /// </summary>
            SKILL,
            /// <summary>
            /// One past the last real type, seven, which is also the length of SpriteList.
            /// </summary>
            MAX,
        }

        // 開花のボタンのステップ
        public enum KAIKABUTTON_STEP
        {
            /// <summary>
            /// ENABLE nodes play the flash animation. Both ENABLE and DISABLE nodes open the
            /// release popup when clicked, but only ENABLE leaves the release buttons usable.
            /// </summary>
            ENABLE,        // 開花可能状態
            DISABLE,    // 開花できない状態
            RELEASE        // 開花している状態
        };

        /// <summary>
        /// CHARACTER is list mode and KAIKA is board mode; ApiCBComplete switches to KAIKA and
        /// RequestCurrentDestroy switches back.
        /// </summary>
        private enum SCENE_TYPE
        {
            CHARACTER,
            KAIKA,
        }

		#endregion
        #region private classes

        /// <summary>
        /// Grid cell of a node: x is the column from 0 to 8 and y is the even row index in
        /// BordData.
        /// </summary>
        public class BordPos
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Added with AddComponent to each node object that SetUpBord instantiates. It carries the
        /// node's server entry, its step, its outgoing links and its material needs;
        /// KaikaObjDataList holds one per node.
        /// </summary>
        public class KaikaObjectData : MonoBehaviour
        {

            public KAIKA_TYPE kaika_type;
            public Animator animator;
            public Animator flash_animator;
            public BordPos bordPos = new BordPos();
            public GameObject uiObj;
            public GameObject uHideObj;
            public UnityEngine.UI.Image image;
            public UnityEngine.UI.Button button;
            public UnityEngine.UI.Text button_name;
            public GameObject[] arrow = new GameObject[ARROW_NUM];   // 開花盤の矢印
            /// <summary>
            /// Server entry whose sphereInsId matched the layout cell; status 1 in it means the
            /// node was already unlocked when the board was built.
            /// </summary>
            public API_GetSphereboardInfo.DataList info;
            /// <summary>
            /// StartApiCBComplete changes step but not info.status, so checks made after an unlock
            /// in this session must read step.
            /// </summary>
            public KAIKABUTTON_STEP step;
            /// <summary>
            /// sphereInsId values parsed from the node's comma-separated nextInsIds. These nodes
            /// become ENABLE once this node is unlocked.
            /// </summary>
            public List<int> nextKaikaList = new List<int>();
            /// <summary>
            /// A value of 0 or less marks an empty slot whose icon set is hidden in the popup.
            /// </summary>
            public int[] materialID = new int[MATERIAL_MAX];
            /// <summary>
            /// Required count per slot, compared with the player's owned count in
            /// OnKaikaButtonClick.
            /// </summary>
            public int[] materialNum = new int[MATERIAL_MAX];
        }

        /// <summary>
        /// One material icon set in the release popup. get_num shows the owned count and turns red
        /// when it is short of need_num.
        /// </summary>
        public class UiMaterialDataLsit
        {
            public GameObject obj;
            public UnityEngine.UI.Image image;
            public UnityEngine.UI.Text need_num;
            public UnityEngine.UI.Text get_num;
        }

        /// <summary>
        /// References into the main canvas, found by path in StartScene, plus the selected
        /// character's player data and master info that SetChrParam reads.
        /// </summary>
        public class BaseCtrl
        {
            public GameObject BaseObj;
            public GameObject SkillObj;			// 所有スキル表記のための親GameObj
            public GameObject ChrScrollView;
            public Transform PartsRoot;
            public Animator animator;

            // UIのコンポーネント
            public UnityEngine.UI.Text ChrName;		// 名前のテキスト
            public UnityEngine.UI.Image ChrFaceImage;	// 顔絵
            public UnityEngine.UI.Image ChrTypeImage;	// 属性
            public UnityEngine.UI.Text ChrLevel;		// Lvテキスト
            public UnityEngine.UI.Text Text_Stamina;		// HPテキスト
            public UnityEngine.UI.Text Text_Stamina_Num;	// HP値テキスト
            public UnityEngine.UI.Text Text_Power;		// ATKテキスト
            public UnityEngine.UI.Text Text_Power_Num;	// ATK値テキスト
            public UnityEngine.UI.Text Text_Protect;		// DEFテキスト
            public UnityEngine.UI.Text Text_Protect_Num;	// DEF値テキスト
            public UnityEngine.UI.Text Text_Critical;	// CRIテキスト
            public UnityEngine.UI.Text Text_Critical_Num;	// CIR値テキスト
            public UnityEngine.UI.Text Text_Speed;		// SDテキスト
            public UnityEngine.UI.Text Text_Speed_Num;	// SD値テキスト
            public UnityEngine.UI.Button releasButton;
            public UnityEngine.UI.Button sortButton;
            /// <summary>
            /// Filled from Skill_Name/Name_00 to Name_05. SetChrParam clears every slot before
            /// writing unlocked skills in order.
            /// </summary>
            public UnityEngine.UI.Text[] Text_Skill = new UnityEngine.UI.Text[SKILL_MAX];

            // マスタデータから取るもの
            public CharaData CharaData;		    // キャラクターデータ
            public MasterData.Character.CharacterInfo MstChrInfo;	// キャラクターマスタデータ
        }

        /// <summary>
        /// Release popup references. The two Save flags keep the release buttons' interactable
        /// states while the legal-notice web view is open, and its close callback writes them back.
        /// </summary>
        public class ReleasePopupCtrl
        {
            public GameObject ReleasePopupObj;
            public Animator animator;

            // UI
            public UnityEngine.UI.Image top_image;
            public UnityEngine.UI.Image paid_image;
            public UnityEngine.UI.Button releasChargeButton;
            public UnityEngine.UI.Button releasMaterialButton;
            public UnityEngine.UI.Button specifiedButton;
            public UnityEngine.UI.Text top_text;
            public UnityEngine.UI.Text need_text;
            public UnityEngine.UI.Text get_text;
            /// <summary>
            /// Taken from the paid release button's object.
            /// </summary>
            public Animator releasButtonAnimator;
            /// <summary>
            /// Elements are created in StartScene, one per slot.
            /// </summary>
            public UiMaterialDataLsit[] materialData = new UiMaterialDataLsit[MATERIAL_MAX];
            public bool releasChargeButtonSave;
            public bool releasMaterialButtonSave;
        }

        /// <summary>
        /// Confirmation popup shown before a paid release. ChargeStep, set in OnKaikaButtonClick,
        /// decides whether its yes button releases or goes to the shop.
        /// </summary>
        public class ChargePopupCtrl
        {
            public GameObject ChargePopupObj;		// ポップアップ全体のGameObject
            public Animator animator;

            // UI
            public UnityEngine.UI.Image payidImage;		// 有償石のアイコン画像
            public UnityEngine.UI.Text text;			// 警告テキスト
            public UnityEngine.UI.Text get_num;		// 獲得数
            public UnityEngine.UI.Text need_num;		// 必要数
            public UnityEngine.UI.Button yesButton;		// はいのボタン
            public UnityEngine.UI.Button noButton;		// いいえのボタン
            public int ChargeStep;						// 0,足りているので開花する。1,足りないのでショップ画面に移行
        }

		#endregion
        #region Member Variables

        
        private SCENE_TYPE SceneType = SCENE_TYPE.CHARACTER;				// シーンのタイプ
        private Home mHome;									// ホーム画面
        /// <summary>
        /// True when the scene was entered with a character id string. In that case the list is
        /// never built, the board opens at once, and leaving returns straight to the parent scene.
        /// </summary>
        private bool mbParty;
        /// <summary>
        /// Indexed by typeId minus one. StartScene fills it from entries 0 to 6 of the canvas
        /// sprite list.
        /// </summary>
        private Sprite[] SpriteList = new Sprite[7];		// 属性・スキル用のスプライトリスト

        /// <summary>
        /// Holds real nodes only, not empty cells, in board order: row by row, left to right.
        /// </summary>
        private List<KaikaObjectData> KaikaObjDataList = new List<KaikaObjectData>();
        /// <summary>
        /// Count of entries in the layout table. The actual board may end earlier, at a row of all
        /// zeros.
        /// </summary>
        private int KAIKA_HEIGHT;			// 開花盤の大きさ
        /// <summary>
        /// Indexed [y, x]. Values are sphereInsId numbers and 0 means an empty cell. -1 in column 0
        /// of the first all-zero row marks the end.
        /// </summary>
        private int[,] BordData;            // 開花設定
        private UISpriteList ChrFaceSpriteList;     // 顔絵画像
        private UISpriteList ChrAttrSpriteList;     // 属性
        private GameObject KaikaChrPartsOrg;         // キャラクターのパーツオリジナル
        private GameObject KaikaPartsOrg;       // 開花一覧のパーツオリジナル
        private GameObject KaikaHidePartsOrg;       // 開花一覧の空パーツオリジナル
        private UISpriteList UISpriteList;
        private UIChaListView ListView;             // キャラクター一覧の一覧表示管理
        private BaseCtrl KaikaBaseCtrl = new BaseCtrl();		// 開花系の管理
        private ReleasePopupCtrl ReleasePopup = new ReleasePopupCtrl();   // 開花の解放のポップアップの管理
        private ChargePopupCtrl ChargePopup = new ChargePopupCtrl();    // 課金ポップアップの管理
        public MasterData.Character MstCharacter;                 // キャラクターマスタ

        /// <summary>
        /// Written by ApiCBComplete just before SetUpBord, which only reads it.
        /// </summary>
        private API_GetSphereboardInfo.ResultData SphereBoardInfo; // 開花情報
        /// <summary>
        /// Reused for every release request; CallGrowthSphereboardAPI overwrites all four fields
        /// before each call.
        /// </summary>
        private API_GrowthSphereboard.SendGrowthSphere sendGrowthSphere = new API_GrowthSphereboard.SendGrowthSphere();

        private Canvas mCanvas;
        /// <summary>
        /// Replaced in StartScene by the owned-count text color of the popup prefab, so that red
        /// warnings can be reset to it.
        /// </summary>
        private UnityEngine.Color GetNumMaterialBaseColor = new UnityEngine.Color(1.0f, 1.0f, 1.0f);

        /// <summary>
        /// Node whose popup was opened last. CallGrowthSphereboardAPI sends its ids,
        /// StartApiCBComplete marks it released, and a return from the shop reopens its popup.
        /// </summary>
        private KaikaObjectData CurrentKaikaObjData;
        /// <summary>
        /// Key of the local layout table, rebuilt from ChrID in KaikaCallback; for example ChrID 12
        /// gives SphereBoard_0012.
        /// </summary>
        private string BoardName = "SphereBoard_0001";
        /// <summary>
        /// Kept as is when no entry parameter is given, until the player picks a character from the
        /// list.
        /// </summary>
        private int ChrID = 1;

        private string STR_YES;
        private string STR_NO;
        /// <summary>
        /// Made of the item-count text followed by the multiply text, and put before owned counts.
        /// </summary>
        private string STR_ITEMNUM;
        private string STR_MULTI;
        private string STR_CHARGEMSG1;
        private string STR_CHARGEMSG2;
        private string STR_CANNOTUSE;

        private string CHR_HP;
        private string CHR_ATK;
        private string CHR_DEF;
        private string CHR_CRI;
        private string CHR_SPD;
        private string CHR_BURST;
        private string CHR_JGUARD;
        /// <summary>
        /// Each flag is true while its tutorial save check returns false; it is cleared when its
        /// dialog is shown.
        /// </summary>
        private bool IsTutorial;
        private bool IsTutorialHageki;
        private bool IsTutorialJust;
		/// <summary>
		/// Type and growth number of the node whose popup was opened last. StartApiCBComplete uses
		/// them for the sound choice, the extra LOCK refresh and the tutorial checks.
		/// </summary>
		private KAIKA_TYPE mCurrentType;
		private int mCurrentValue;

        /// <summary>
        /// Read by OnBackButton to decide which popup a back press closes.
        /// </summary>
        private bool mIsOpenReleasePopup;
        private bool mIsChargeReleasePopup;
		#endregion

		/// <summary>
		/// Synchronously reads the entry parameter, tutorial state, character data, sprite lists
		/// and localized texts, then runs a serialized chain that loads and binds every prefab
		/// before fading in. The main canvas step calls SetChrParam and sets stat labels, so the
		/// texts and sprite lists must be ready before the chain starts.
		/// </summary>
		override protected void StartScene()
        {
            gameObject.name = "Kaikaban";
            mbParty = false;
            SceneType = SCENE_TYPE.CHARACTER;
            mHome = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
            mHome.SetBackBtnHandler(OnBackButton);
            // A non-empty string is parsed as a character id; int.Parse throws on text that is not
            // a number.
            var param = EntryParam as string;
            if (!string.IsNullOrEmpty(param))
            {
                ChrID = int.Parse(param);
                mbParty = true;
            }

            // チュートリアル
            if (!SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData(TutorialManager.TUTORIAL_TYPE.DOJO_KAIKA))
            {
                // A false save check marks this tutorial as pending. The fade-in step then shows
                // dialog 0 and saves DOJO_KAIKA.
                IsTutorial = true;

            }
            if (!SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData(TutorialManager.TUTORIAL_TYPE.DOJO_HAGEKI))
            {
                IsTutorialHageki = true;

            }
            if (!SingletonGO<TutorialManager>.Instance.CheckTutorialSaveData(TutorialManager.TUTORIAL_TYPE.DOJO_JUSTGUARD))
            {
                IsTutorialJust = true;

            }

            // プレイヤーデータからキャラクターデータを取得
            KaikaBaseCtrl.CharaData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterDataFromID(ChrID);
            // CharaData above and MstChrInfo below both come from ChrID. They are replaced
            // together whenever the player picks another character.
            MstCharacter = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.Character)) as MasterData.Character;
            KaikaBaseCtrl.MstChrInfo = MstCharacter.GetCharacterInfoFromID(ChrID);
            ChrFaceSpriteList = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.CHR_FACE);
            ChrAttrSpriteList = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.BATTLE_ICON);

            // テキスト取得
            UIManager uiManager = SingletonGO<UIManager>.GetInstance();
            LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;

            STR_YES = textMapper.GetText("1900.Sphereord_Yes");
            STR_NO = textMapper.GetText("1900.Sphereord_No");
            STR_MULTI = textMapper.GetText("1900.Sphereord_Multi");
            STR_CHARGEMSG1 = textMapper.GetText("1900.Sphereord_ChargeMessage1");
            STR_CHARGEMSG2 = textMapper.GetText("1900.Sphereord_ChargeMessage2");
            STR_ITEMNUM = textMapper.GetText("1900.Sphereord_ItemNum") + textMapper.GetText("1900.Sphereord_Multi");
            STR_CANNOTUSE = textMapper.GetText("1900.Sphereord_CannotUse");

            CHR_HP = textMapper.GetText("2000.CharacterParam_HP");
            CHR_ATK = textMapper.GetText("2000.CharacterParam_ATK");
            CHR_DEF = textMapper.GetText("2000.CharacterParam_DEF");
            CHR_CRI = textMapper.GetText("2000.CharacterParam_CRI");
            CHR_SPD = textMapper.GetText("2000.CharacterParam_SPD");
            CHR_BURST = textMapper.GetText("2000.CharacterParam_BURST");
            CHR_JGUARD = textMapper.GetText("2000.CharacterParam_JGUARD");

            // The serializer below runs its steps in order. The three part originals must be
            // loaded before the last prefab callback calls ChracterListSetUp, and before SetUpBord
            // instantiates nodes.
            ChargePopup.ChargeStep = 0;

            // 非同期処理
            new CoroutineManager.Serializer()
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))
                .Add(SingletonGO<LocalParamManager>.GetInstance().LoadData<sphere_board_growth_info>())
                .Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE, "UI_Parts_Cha_Child", null), (obj) =>
                    {
                        // If the result is not an AssetBundleAssetObject the original stays null.
                        AssetBundleAssetObject obj_c = obj as AssetBundleAssetObject;
                        if (obj_c != null)
                        {
                            KaikaChrPartsOrg = (obj_c.Asset as GameObject);
                        }
                        return null;
                    })
                // 開花一覧時のパーツオリジナルのロード
                .Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE, "UI_Parts_Tree_Child", null), (obj) =>
                {
                    AssetBundleAssetObject obj_c = obj as AssetBundleAssetObject;
                    if (obj_c != null)
                    {
                        KaikaPartsOrg = (obj_c.Asset as GameObject);
                    }
                    return null;
                })
                .Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE, "UI_Parts_Tree_Hide", null), (obj) =>
                {
                    AssetBundleAssetObject obj_c = obj as AssetBundleAssetObject;
                    if (obj_c != null)
                    {
                        KaikaHidePartsOrg = (obj_c.Asset as GameObject);
                    }
                    return null;
                })
                .Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE, "UI_Canvas_Kaikaban", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true), (obj) =>
                {
                    // All later UI access goes through references bound here by child path. A path
                    // that does not exist makes FindChild return null.
                    KaikaBaseCtrl.BaseObj = (obj as GameObject);
                    mCanvas = KaikaBaseCtrl.BaseObj.GetComponent<Canvas>();
                    // UIの中身を紐づけていく
                    KaikaBaseCtrl.ChrName = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Name/Text_Name").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.ChrFaceImage = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/UI_Parts_Cha_Child/Pos/Point/Icon").gameObject.GetComponent<UnityEngine.UI.Image>();
                    KaikaBaseCtrl.ChrTypeImage = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/UI_Parts_Cha_Child/Pos/Point/Attribute").gameObject.GetComponent<UnityEngine.UI.Image>();
                    var btn = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/UI_Parts_Cha_Child").GetComponent<UnityEngine.UI.Button>();
                    // Removes the Button from the character tile, so the tile shows the character
                    // without responding to clicks.
                    GameObject.Destroy(btn);
                    btn = null;
                    KaikaBaseCtrl.ChrLevel = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/UI_Parts_Cha_Child/Pos/Point/Text_Lv").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Stamina = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Stamina").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Stamina_Num = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Stamina_Num").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Power = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Power").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Power_Num = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Power_Num").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Protect = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Protect").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Protect_Num = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Protect_Num").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Critical = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Critical").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Critical_Num = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Critical_Num").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Speed = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Speed").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.Text_Speed_Num = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Data/Text_Speed_Num").gameObject.GetComponent<UnityEngine.UI.Text>();
                    KaikaBaseCtrl.SkillObj = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Skill_Name").gameObject;
                    for (int i = 0; i < SKILL_MAX; i++)
                    {
                        // The path is built by appending i to "Name_0", giving Name_00 to Name_05.
                        KaikaBaseCtrl.Text_Skill[i] = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Skill_Name/Name_0" + i + "/Text").gameObject.GetComponent<UnityEngine.UI.Text>();
                    }

                    KaikaBaseCtrl.Text_Stamina.text = CHR_HP;
                    KaikaBaseCtrl.Text_Power.text = CHR_ATK;
                    KaikaBaseCtrl.Text_Protect.text = CHR_DEF;
                    KaikaBaseCtrl.Text_Critical.text = CHR_CRI;
                    KaikaBaseCtrl.Text_Speed.text = CHR_SPD;

                    // First fill, with no preview.
                    SetChrParam();

                    KaikaBaseCtrl.releasButton = KaikaBaseCtrl.BaseObj.transform.FindChild("Cha/Pos/Btn_Free/UI_Parts_Btn_OK_Child").gameObject.GetComponent<UnityEngine.UI.Button>();
                    // In list mode this button opens the board for the character currently in
                    // ChrID.
                    KaikaBaseCtrl.releasButton.onClick.AddListener(OnCharacterReleaseButtonClick);

                    KaikaBaseCtrl.sortButton = KaikaBaseCtrl.BaseObj.transform.FindChild("Tree/Btn_Sort/UI_Parts_Btn_OK_Child").gameObject.GetComponent<UnityEngine.UI.Button>();
                    KaikaBaseCtrl.sortButton.onClick.AddListener(OnSortButton);

                    KaikaBaseCtrl.animator = KaikaBaseCtrl.BaseObj.transform.FindChild("Tree/ScrollView_All").gameObject.GetComponent<Animator>();
                    KaikaBaseCtrl.ChrScrollView = KaikaBaseCtrl.BaseObj.transform.FindChild("Tree/ScrollView_All/ScrollView_Chara").gameObject;
                    KaikaBaseCtrl.PartsRoot = KaikaBaseCtrl.BaseObj.transform.FindChild("Tree/ScrollView_All/ScrollView/Viewport/Content");
                    UISpriteList = KaikaBaseCtrl.BaseObj.transform.FindChild("SpriteList").gameObject.GetComponent<UISpriteList>();
                    // Copies the first seven sprites; their order must follow KAIKA_TYPE because
                    // SetUpBord indexes them by typeId minus one.
                    for (int i = 0; i < SpriteList.Length; ++i)
                    {
                        SpriteList[i] = UISpriteList.Get(i);
                    }

                    // Skill names are only shown in board mode; ApiCBComplete turns them on and
                    // RequestCurrentDestroy turns them off.
                    KaikaBaseCtrl.SkillObj.SetActive(false);

                    return null;

                })
                        .Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE, "UI_Canvas_Kaikaban_Free_PopUP_Child", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true), (obj) =>
                        {
                            ReleasePopup.ReleasePopupObj = (obj as GameObject);
                            ReleasePopup.animator = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();
                            ReleasePopup.top_image = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/PowerupIcon/Icon").GetComponent<UnityEngine.UI.Image>();
                            ReleasePopup.top_text = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/PowerupIcon/Text").GetComponent<UnityEngine.UI.Text>();
                            // 素材
                            for(int i = 0; i< MATERIAL_MAX;i++)
                            {
                                ReleasePopup.materialData[i] = new UiMaterialDataLsit();
                                ReleasePopup.materialData[i].obj = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Material/IconSet_0"+i).gameObject;
                                ReleasePopup.materialData[i].image = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Material/IconSet_0" + i +"/Icon").GetComponent<UnityEngine.UI.Image>();
                                ReleasePopup.materialData[i].need_num = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Material/IconSet_0" + i + "/Text_ItemCount").GetComponent<UnityEngine.UI.Text>();
                                ReleasePopup.materialData[i].get_num = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Material/IconSet_0" + i + "/Text_GetCount").GetComponent<UnityEngine.UI.Text>();
                                // Overwritten on each pass, so the color kept is that of the last
                                // slot's owned-count text.
                                GetNumMaterialBaseColor = ReleasePopup.materialData[i].get_num.color;
                            }

                            ReleasePopup.specifiedButton = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_Tokutei/UI_Parts_Btn_OK_Child").GetComponent<UnityEngine.UI.Button>();
                            ReleasePopup.releasMaterialButton = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child").GetComponent<UnityEngine.UI.Button>();
                            ReleasePopup.releasChargeButton = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child").GetComponent<UnityEngine.UI.Button>();
                            // Taken from the paid release button's object.
                            ReleasePopup.releasButtonAnimator = ReleasePopup.releasChargeButton.GetComponent<Animator>();
                            ReleasePopup.specifiedButton.onClick.AddListener(OnSpecifiedButtonClick);
                            ReleasePopup.releasMaterialButton.onClick.AddListener(OnMaterialReleaseButtonClick);
                            ReleasePopup.releasChargeButton.onClick.AddListener(OnChargeReleaseButtonClick);

                            // Closing through this button also clears the stat preview.
                            var closeButton = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/UI_Parts_Btn_Close_Child").GetComponent<UnityEngine.UI.Button>();
                            closeButton.onClick.AddListener(OnReleasePopupCloseButton);
                            ReleasePopup.paid_image = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Charges/IconSet/Icon").GetComponent<UnityEngine.UI.Image>();
                            ReleasePopup.need_text = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Charges/IconSet/Text_ItemCount").GetComponent<UnityEngine.UI.Text>();
                            ReleasePopup.get_text = ReleasePopup.ReleasePopupObj.transform.FindChild("UI_Layout_Window/Content/Charges/IconSet/Text_GetCount").GetComponent<UnityEngine.UI.Text>();

                            return null;
                        })
                .Add(ResourceLoader.LoadPrefab(DOJO_BUNDLE, "UI_Canvas_Kaikaban_PopUP_Child", SingletonGO<UIManager>.GetInstance().GetRootContent("UIRootMain").parent, true), (obj) =>
                        {
                            ChargePopup.ChargePopupObj = (obj as GameObject);
                            // 内部への参照
                            ChargePopup.animator = ChargePopup.ChargePopupObj.transform.FindChild("UI_Layout_Window").GetComponent<Animator>();
                            // Sets the two-button layout once, at load.
                            ChargePopup.animator.SetTrigger("Btn_Two");
                            ChargePopup.text = ChargePopup.ChargePopupObj.transform.FindChild("UI_Layout_Window/Content/Text").GetComponent<UnityEngine.UI.Text>();
                            ChargePopup.payidImage = ChargePopup.ChargePopupObj.transform.FindChild("UI_Layout_Window/Content/IconSet/Icon").GetComponent<UnityEngine.UI.Image>();
                            ChargePopup.need_num = ChargePopup.ChargePopupObj.transform.FindChild("UI_Layout_Window/Content/IconSet/Text_ItemCount").GetComponent<UnityEngine.UI.Text>();
                            ChargePopup.get_num = ChargePopup.ChargePopupObj.transform.FindChild("UI_Layout_Window/Content/IconSet/Text_GetCount").GetComponent<UnityEngine.UI.Text>();
                            ChargePopup.yesButton = ChargePopup.ChargePopupObj.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child").GetComponent<UnityEngine.UI.Button>();
                            UnityEngine.UI.Text yesText = ChargePopup.ChargePopupObj.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_OK_Child/Pos/Text").GetComponent<UnityEngine.UI.Text>();
                            yesText.text = STR_YES;
                            ChargePopup.noButton = ChargePopup.ChargePopupObj.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child").GetComponent<UnityEngine.UI.Button>();
                            UnityEngine.UI.Text noText = ChargePopup.ChargePopupObj.transform.FindChild("UI_Layout_Window/Content/Btn_Set/Btn_Two/UI_Parts_Btn_NO_Child/Pos/Text").GetComponent<UnityEngine.UI.Text>();
                            noText.text = STR_NO;
                            ChargePopup.yesButton.onClick.AddListener(OnChargePopupYesButton);
                            ChargePopup.noButton.onClick.AddListener(OnChargePopupClose);

                            // Runs only after all three canvases exist. In party mode the list is
                            // skipped because the board opens right after loading.
                            mHome.SetMenuTitle(this);
                            if (!mbParty)
                            {
                                ChracterListSetUp();
                            }
                            return null;

                        })
                .Add(CoroutineManager.If(() => IsTutorial || IsTutorialHageki || IsTutorialJust, SingletonGO<TutorialManager>.Instance.LoadDialog(TutorialManager.TUTORIAL_TYPE.DOJO_KAIKA)))
                .Add(CoroutineManager.If(() => mbParty, CoroutineManager.Coroutine(() =>
                {
                    // In party mode the board request starts as soon as loading ends, and the
                    // Break ends this coroutine step.
                    KaikaCallback();
                    return new CoroutineManager.Break(null);
                })))
                .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false), (dummy) =>
                {
                    // Only DOJO_KAIKA is shown here, after the fade back in. The other two
                    // tutorials wait for matching SKILL unlocks in StartApiCBComplete.
                    if(IsTutorial)
                    {
                        IsTutorial = false;
                        SingletonGO<TutorialManager>.Instance.StartDialog(0);
                        SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_KAIKA, true);
                    }
                    return null;
                })
                .AsStart("KaikabanLoad");

        }

        /// <summary>
        /// Back handler set on Home. It returns true after closing a popup and null when neither
        /// popup is open. The charge popup is checked first because it is opened from inside the
        /// release popup.
        /// </summary>
        private object OnBackButton(GameObject target, object[] cbParams)
        {
            if (mIsChargeReleasePopup)
            {
                OnChargePopupClose();
                return true;
            }
            if (mIsOpenReleasePopup)
            {
                OnReleasePopupCloseButton();
                return true;
            }
            return null;
        }

        /// <summary>
        /// キャラクターの情報を変更する
        /// </summary>
        /// <param name="type">開花の種類</param>
        /// <param name="value">開花後の値</param>
        private void SetChrParam(KAIKA_TYPE type = KAIKA_TYPE.NONE, int value = 0)
        {
            // Each stat shows the player value plus the master base. The stat matching type
            // instead adds value and turns blue as a preview. Example: hp 120, hpBase 300 and a
            // STAMINA preview of 50 show 470 in blue, while the others stay white.
            UnityEngine.Color White = new UnityEngine.Color(1.0f, 1.0f, 1.0f);
            UnityEngine.Color Blue = new UnityEngine.Color(62.0f / 255, 143.0f / 255, 255.0f / 255);

            KaikaBaseCtrl.ChrName.text = KaikaBaseCtrl.MstChrInfo.name;
            KaikaBaseCtrl.ChrLevel.text = "Lv" + KaikaBaseCtrl.CharaData.level;
            // Sprite key from typeId padded to four digits; for example typeId "7" gives mdl0007.
            // typeId must parse as an integer.
            KaikaBaseCtrl.ChrFaceImage.sprite = ChrFaceSpriteList.Get(string.Format("mdl{0:D4}", int.Parse(KaikaBaseCtrl.MstChrInfo.typeId)));
            KaikaBaseCtrl.ChrTypeImage.sprite = ChrAttrSpriteList.Get(string.Format("UI_BattleIcon_16_{0}", KaikaBaseCtrl.MstChrInfo.attribute));

            KaikaBaseCtrl.Text_Stamina_Num.text = (KaikaBaseCtrl.CharaData.hp + KaikaBaseCtrl.MstChrInfo.hpBase).ToString();
            KaikaBaseCtrl.Text_Stamina_Num.color = White;
            if (type == KAIKA_TYPE.STAMINA)
            {
                KaikaBaseCtrl.Text_Stamina_Num.text = (KaikaBaseCtrl.CharaData.hp + KaikaBaseCtrl.MstChrInfo.hpBase + value).ToString();
                KaikaBaseCtrl.Text_Stamina_Num.color = Blue;
            }
            KaikaBaseCtrl.Text_Power_Num.text = (KaikaBaseCtrl.CharaData.attack + KaikaBaseCtrl.MstChrInfo.atkBase).ToString();
            KaikaBaseCtrl.Text_Power_Num.color = White;
            if (type == KAIKA_TYPE.ATTACK)
            {
                KaikaBaseCtrl.Text_Power_Num.text = (KaikaBaseCtrl.CharaData.attack + KaikaBaseCtrl.MstChrInfo.atkBase + value).ToString();
                KaikaBaseCtrl.Text_Power_Num.color = Blue;
            }
            KaikaBaseCtrl.Text_Protect_Num.text = (KaikaBaseCtrl.CharaData.defence + KaikaBaseCtrl.MstChrInfo.defBase).ToString();
            KaikaBaseCtrl.Text_Protect_Num.color = White;
            if (type == KAIKA_TYPE.DEFENSE)
            {
                KaikaBaseCtrl.Text_Protect_Num.text = (KaikaBaseCtrl.CharaData.defence + KaikaBaseCtrl.MstChrInfo.defBase + value).ToString();
                KaikaBaseCtrl.Text_Protect_Num.color = Blue;
            }
            KaikaBaseCtrl.Text_Critical_Num.text = (KaikaBaseCtrl.CharaData.critical + KaikaBaseCtrl.MstChrInfo.criticalBase).ToString();
            KaikaBaseCtrl.Text_Critical_Num.color = White;
            if (type == KAIKA_TYPE.CRITICAL)
            {
                KaikaBaseCtrl.Text_Critical_Num.text = (KaikaBaseCtrl.CharaData.critical + KaikaBaseCtrl.MstChrInfo.criticalBase + value).ToString();
                KaikaBaseCtrl.Text_Critical_Num.color = Blue;
            }
            KaikaBaseCtrl.Text_Speed_Num.text = (KaikaBaseCtrl.CharaData.move + KaikaBaseCtrl.MstChrInfo.moveBase).ToString();
            KaikaBaseCtrl.Text_Speed_Num.color = White;
            if (type == KAIKA_TYPE.SPEED)
            {
                KaikaBaseCtrl.Text_Speed_Num.text = (KaikaBaseCtrl.CharaData.move + KaikaBaseCtrl.MstChrInfo.moveBase + value).ToString();
                KaikaBaseCtrl.Text_Speed_Num.color = Blue;
            }

            // Skill ids 0 to 2 map to the burst name and 3 to 5 to the guard name. Ids outside 0
            // to 5, or more than SKILL_MAX unlocks, index past the arrays.
            string[] skill = { CHR_BURST, CHR_BURST, CHR_BURST, CHR_JGUARD, CHR_JGUARD, CHR_JGUARD };	// 開花順で保存してるスキル名

            for (int i = 0; i < SKILL_MAX; i++)
            {
                KaikaBaseCtrl.Text_Skill[i].text = string.Empty;
            }
            int skill_num = 0;
            for (int i = 0; i < KaikaBaseCtrl.CharaData.unlockGrowthSkillId.Count; i++)
            {
                int skillId = KaikaBaseCtrl.CharaData.unlockGrowthSkillId[i];
                // Slots fill in the order unlockGrowthSkillId lists the skills.
                KaikaBaseCtrl.Text_Skill[i].text = skill[skillId];
                KaikaBaseCtrl.Text_Skill[i].color = White;
                skill_num++;
            }
            // For a SKILL preview, value is a skill id written in blue into the next free slot.
            // For example, with two skills unlocked, a preview id of 4 puts the guard name in slot
            // 2.
            if (type == KAIKA_TYPE.SKILL)
            {
                KaikaBaseCtrl.Text_Skill[skill_num].text = skill[value];
                KaikaBaseCtrl.Text_Skill[skill_num].color = Blue;
            }

        }

		#region Update

        /// <summary>
        /// No per-frame work; all progress is driven by callbacks and coroutines.
        /// </summary>
        override protected void UpdateScene()
        {
        }

		#endregion
		#region Destroy

		override protected void DestroyScene()
		{
			// Same cleanup as RequestCurrentDestroy uses.
			DestroyObject();
		}

		/// <summary>
		/// Each object is destroyed only while still set and is then nulled. A second call, as from
		/// RequestCurrentDestroy and then DestroyScene, skips objects already removed.
		/// </summary>
		public void DestroyObject()
        {
            if (mHome)
            {
                mHome.DispOffMenuTitle();
            }
            // 消すもの
            if (KaikaBaseCtrl.BaseObj != null)
            {
                GameObject.Destroy(KaikaBaseCtrl.BaseObj);		// 本体
                KaikaBaseCtrl.BaseObj = null;
            }
            if (ReleasePopup.ReleasePopupObj != null)
            {
                GameObject.Destroy(ReleasePopup.ReleasePopupObj);	// ポップアップ
                ReleasePopup.ReleasePopupObj = null;
            }
            if (ChargePopup.ChargePopupObj != null)
            {
                GameObject.Destroy(ChargePopup.ChargePopupObj);	// 課金ポップアップ
                ChargePopup.ChargePopupObj = null;
            }

            // Also drops any tutorial dialog loaded in StartScene.
            SingletonGO<TutorialManager>.Instance.DestroyDialog();
            return;
        }

		#endregion
		#region Scene Stack Callback

		override protected void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam)
		{
			// Only a return from ShopMain matters. That sub-scene is entered when a paid release
			// lacks points, so the release popup is reopened for CurrentKaikaObjData and the owned
			// points are read again.
			if (endScene is ShopMain)
			{
                mHome.SetMenuTitle(this);
                OnKaikaButtonClick(CurrentKaikaObjData);
			}
		}

		#endregion
        #region Custom Callbacks

		public override bool RequestCurrentDestroy()
		{
            // List mode and party mode leave the scene. Board mode goes back to the list. Both
            // paths fade to black first, and the method returns true either way.
            if (SceneType == SCENE_TYPE.CHARACTER || mbParty)
            {

                // 共通処理
                new CoroutineManager.Serializer()
                    .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), (dummy) =>
                    {
                        // The EditParty canvas is re-enabled only when this scene was entered from
                        // it with a character id.
                        if (mbParty && ParentScene is EditParty)
                        {
                            EditParty editParty = ParentScene as EditParty;
                            if (editParty)
                            {
                                editParty.CanvasTrue();
                            }
                        }
                        DestroyObject();
                        // FadeIn runs before Exit, so the parent is visible once this scene is
                        // gone.
                        LocalSystem<FadeCtrl>.Instance.FadeIn();
                        Exit();
                        return null;
                    })
                    .AsStart("DestroyScene : kaika");
            }
            else
            {
                // 共通処理
                new CoroutineManager.Serializer()
                    .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true))

                    // キャラクター選択に戻る
                    .Add(SingletonGO<LocalParamManager>.GetInstance().LoadData<SphereBoardParam>(BoardName), (obj) =>
                    {

                        // UI
                        SceneType = SCENE_TYPE.CHARACTER;
                        // Restores the list-mode buttons; the reverse of what ApiCBComplete does.
                        KaikaBaseCtrl.releasButton.gameObject.SetActive(true);
                        KaikaBaseCtrl.sortButton.gameObject.SetActive(true);
                        KaikaBaseCtrl.SkillObj.SetActive(false);

                        // データリセット
                        foreach (Transform child in KaikaBaseCtrl.PartsRoot)
                        {
                            // Removes every node and empty-cell object. KaikaObjDataList keeps its
                            // stale entries until the next SetUpBord clears it.
                            GameObject.Destroy(child.gameObject);
                        }

                        // Finds the list item whose Name is ChrID as text, matching how
                        // ChracterListSetUp names items, and gives it the refreshed CharaData so
                        // the tile shows values after unlocks.
                        var listData = ListView.GetItemAll();
                        for (int i = 0; i < listData.Length; i++)
                        {
                            var item = listData[i].GetComponent<UIChaListItem>();

                            if ((item.ItemData as ListItemData).Name.Equals(ChrID.ToString()))
                            {
                                (item.ItemData as ListItemData).ItemData = KaikaBaseCtrl.CharaData;
                                SetCharaItem(item);
                                break;
                            }
                        }

                        // Animation back to the character scroll view; ApiCBComplete triggers
                        // ScrollView_ON going the other way.
                        KaikaBaseCtrl.animator.SetTrigger("ScrollView_Chara_ON");
                        return null;
                    })
                    .Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false))
                    .AsStart("Back ChrSelect");

            }
            return true;
        }
		#endregion

		#region CharacterList

        /// <summary>
        /// キャラクターのリストを作成します
        /// </summary>
        private void ChracterListSetUp()
        {
            // Built only in list mode; each item is created from KaikaChrPartsOrg inside the
            // character scroll view.
            ListView = FreeUtil.InitListView<UIChaListView>(
                ListViewBase.Direction.Vertical, KaikaBaseCtrl.ChrScrollView.GetComponent<RectTransform>(), "KaikaListView",
                KaikaChrPartsOrg, typeof(UIChaListItem), 5, 30);

            // ここでキャラクターのデータを引っ張ってくる。
            var list = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterList();
            // Ascending by charaId; for example ids 5, 2, 9 become 2, 5, 9.
            list.Sort((a, b) => a.charaId - b.charaId);

            foreach (CharaData data in list)
            {
                // The item's Name is the id as text, which RequestCurrentDestroy later matches on.
                ListItemData item = ListView.AddItemData<ListItemData>(data.charaId.ToString(), KaikaChrPartsOrg);
                item.ItemData = data;
            }

            ListView.SetItemDataChangedCallback((target, cbParams) =>
            {
                // When the second callback parameter is null, the item is left unchanged.
                if (cbParams[1] == null)
                {
                    return null;
                }

                UIChaListItem item = cbParams[0] as UIChaListItem;
                UIButtonCtrl btnCtrl = item.gameObject.GetComponent<UIButtonCtrl>();
                if (btnCtrl != null)
                {
                    // Resets the button state of the reused item before its data is redrawn.
                    btnCtrl.Reset();
                }

                SetCharaItem(item);

                return null;
            });


            // リストビューに登録するアイテム数設定処理を登録する。
            ListView.SetInitializeItemCallback((target, cbParams) =>
            {
                ListItemBase item = cbParams[0] as ListItemBase;

                // Each created item gets a UIButtonCtrl linked to the character scroll view.
                UIButtonCtrl button = item.gameObject.AddComponent<UIButtonCtrl>();
                button.mScrollRectEx = KaikaBaseCtrl.ChrScrollView.GetComponent<ScrollRectEx>();
                // A tap selects the character: it sets CharaData, ChrID and master info and
                // redraws the stats. It does not open the board; the release button does that.
                button.onClick.AddListener(() =>
                {
                    SoundPlayer.OK();
                    ListItemBase selectedItem = button.GetComponent<ListItemBase>();
                    CharaData select = (selectedItem.ItemData as ListItemData).ItemData as CharaData;
                    KaikaBaseCtrl.CharaData = select;
                    ChrID = select.charaId;
                    KaikaBaseCtrl.MstChrInfo = MstCharacter.GetCharacterInfoFromID(ChrID);
                    SetChrParam();
                });
                // A long press makes the same selection, then opens the details sub-scene for
                // ChrID with this scene's canvas passed in.
                button.onLongPress.AddListener(() =>
                {
                    ListItemBase selectedItem = button.GetComponent<ListItemBase>();
                    CharaData select = (selectedItem.ItemData as ListItemData).ItemData as CharaData;
                    KaikaBaseCtrl.CharaData = select;
                    ChrID = select.charaId;
                    KaikaBaseCtrl.MstChrInfo = MstCharacter.GetCharacterInfoFromID(ChrID);
                    SetChrParam();

                    var param = new CharcterDetails.Param();
                    param.id = ChrID;
                    param.canvasArray = new Canvas[] { mCanvas };
                    EntrySubScene<CharcterDetails>(param);
                });

                return null;
            });

            // Repositioning and the scroll position are set through FreeUtil.WaitOneTime rather
            // than right away.
            SingletonGO<CoroutineManager>.GetInstance().StartCO(null, FreeUtil.WaitOneTime(() =>
                {
                    ListView.RepositionItem();
                    ListView.ScrollPosition = new UnityEngine.Vector2(0, 1);
                }));

            return;
        }

        /// <summary>
        /// アイテム表示に必要な情報を格納する
        /// </summary>
        /// <param name="item"></param>
        private void SetCharaItem(UIChaListItem item)
        {
            // Items with no data keep their current display.
            if (item.ItemData == null)
                return;

            CharaData chara = (item.ItemData as ListItemData).ItemData as CharaData;

            item.ui.SetDetail(chara);
        }

        #endregion

		#region 花開

        /// <summary>
        /// 開花のデータを受け取る
        /// </summary>
        private void KaikaCallback()
        {
            // Builds the info request for the current ChrID. It is only sent after the layout
            // table has loaded, because SetUpBord, called from ApiCBComplete, reads that table.
            var sphereApi = new API_GetSphereboardInfo(ChrID, new Action<string, int, API_GetSphereboardInfo.ResultData>(ApiCBComplete), new Func<string, int, EnhancedEnumerator>(ApiCBError));
            BoardName = string.Format("SphereBoard_{0:D4}", ChrID);

            new CoroutineManager.Serializer()
                // フェードを行う
                .Add(CoroutineManager.If(() => mbParty, CoroutineManager.Coroutine(() =>
                {
                    // In party mode the screen is still black from StartScene, so this empty step
                    // replaces the fade.
                    return null;
                }), LocalSystem<FadeCtrl>.Instance.FadeToBlack(true)))
                // 開花盤のデータを読み込んでから開花情報を取得する
                .Add(SingletonGO<LocalParamManager>.GetInstance().LoadData<SphereBoardParam>(BoardName), (obj) =>
                {
                    // Runs once the layout for BoardName has loaded.
                    sphereApi.CallCoroutine();
                    return null;
                })
                .AsStart("GetSphereboardInfo");
        }

        private void ApiCBComplete(string result_info, int result_code, API_GetSphereboardInfo.ResultData result)
        {
            // Switches to board mode; RequestCurrentDestroy will now return to the list instead of
            // leaving.
            SceneType = SCENE_TYPE.KAIKA;                   // シーンタイプを変更
            KaikaBaseCtrl.releasButton.gameObject.SetActive(false);            // 一覧ボタンの状態を変える
            KaikaBaseCtrl.sortButton.gameObject.SetActive(false);            // 一覧ボタンの状態を変える
            KaikaBaseCtrl.SkillObj.SetActive(true);

            SphereBoardInfo = result;
            // Must follow the assignment above, since SetUpBord reads SphereBoardInfo.
            SetUpBord();

            KaikaBaseCtrl.animator.SetTrigger("ScrollView_ON");
            LocalSystem<FadeCtrl>.Instance.FadeIn();
        }
        /// <summary>
        /// On failure the screen fades out, and SceneType and the list stay as they were.
        /// </summary>
        private EnhancedEnumerator ApiCBError(string result_info, int result_code)
        {
            LocalSystem<FadeCtrl>.Instance.FadeOut();
            return null;
        }

        /// <summary>
        ///  開花盤に情報をセットする
        ///  レイアウトはローカルで取得をする。
        /// </summary>
        private void SetUpBord()
        {
            // Three passes: read layout rows up to the first all-zero row; walk the rows, where
            // even rows create node or empty objects and odd rows switch on arrows; then enable
            // nodes that follow released ones. Clearing here drops references to objects that
            // RequestCurrentDestroy already destroyed.
            KaikaObjDataList.Clear();
            LocalParamGetter<SphereBoardParam> paramGetter = new LocalParamGetter<SphereBoardParam>(BoardName);
            KAIKA_HEIGHT = paramGetter.Count;
            BordData = new int[KAIKA_HEIGHT, KAIKA_WIDTH];      // [y,x]でデータを作る
            for (int i = 0; i < KAIKA_HEIGHT; i++)
            {
                int zeroCheck = 0;
                // Layout entries are keyed by row index as text: "0", "1" and so on.
                var data = paramGetter.Get(i.ToString());
                BordData[i, 0] = data.ROW1;
                zeroCheck += data.ROW1;
                BordData[i, 1] = data.ROW2;
                zeroCheck += data.ROW2;
                BordData[i, 2] = data.ROW3;
                zeroCheck += data.ROW3;
                BordData[i, 3] = data.ROW4;
                zeroCheck += data.ROW4;
                BordData[i, 4] = data.ROW5;
                zeroCheck += data.ROW5;
                BordData[i, 5] = data.ROW6;
                zeroCheck += data.ROW6;
                BordData[i, 6] = data.ROW7;
                zeroCheck += data.ROW7;
                BordData[i, 7] = data.ROW8;
                zeroCheck += data.ROW8;
                BordData[i, 8] = data.ROW9;
                zeroCheck += data.ROW9;

                // For example a row of nine zeros ends the board. Rows below it are never read,
                // and -1 stops the later walk at that row.
                if (zeroCheck == 0)
                {
                    // 全部0ならデータ終了
                    BordData[i, 0] = -1;
                    break;
                }
            }

            // ボードデータから花開一覧を作成
            bool EndFlg = false;
            for (int y = 0; y < KAIKA_HEIGHT; y++)
            {
                if (EndFlg)
                {
                    break;
                }

                for (int x = 0; x < KAIKA_WIDTH; x++)
                {
                    // End marker written by the first pass; it stops both loops.
                    if (BordData[y, x] == -1)
                    {
                        EndFlg = true;
                        break;
                    }
                    // Even rows hold nodes or empty cells. Odd rows hold connector cells whose
                    // value is the sphereInsId of a node created in an earlier row.
                    if (y % 2 == 0)
                    {
                        // 花開がある
                        if (BordData[y, x] != 0)
                        {
                            // Linear search for the server entry. A nonzero cell with no matching
                            // entry creates no object.
                            for (int i = 0; i < SphereBoardInfo.dataList.Length; i++)
                            {
                                if (SphereBoardInfo.dataList[i].sphereInsId == BordData[y, x])
                                {
                                    // ボタンのオーバーライド
                                    GameObject kaikaObj = GameObject.Instantiate(KaikaPartsOrg) as GameObject;
                                    kaikaObj.name = "KaikaObj_" + y + "_" + x;
                                    kaikaObj.transform.SetParent(KaikaBaseCtrl.PartsRoot);
                                    // Position and scale are copied from the original before
                                    // layout.
                                    kaikaObj.transform.position = KaikaPartsOrg.transform.position;
                                    kaikaObj.transform.localScale = KaikaPartsOrg.transform.localScale;
                                    KaikaObjectData kData = kaikaObj.AddComponent<KaikaObjectData>();
                                    kData.image = kaikaObj.transform.FindChild("Icon").GetComponent<UnityEngine.UI.Image>();
                                    kData.button = kaikaObj.GetComponent<UnityEngine.UI.Button>();
                                    kData.animator = kaikaObj.GetComponent<Animator>();
                                    kData.flash_animator = kaikaObj.transform.FindChild("Flash").GetComponent<Animator>();
                                    kData.arrow[0] = kaikaObj.transform.FindChild("Arrow/Arrow_01").gameObject;
                                    kData.arrow[1] = kaikaObj.transform.FindChild("Arrow/Arrow_00").gameObject;
                                    kData.arrow[2] = kaikaObj.transform.FindChild("Arrow/Arrow_02").gameObject;
                                    kData.button.interactable = true;

                                    // ステップの挿入と演出時
                                    if (SphereBoardInfo.dataList[i].status == 1)
                                    {
                                        // Nodes already released on the server start as RELEASE
                                        // with black arrows.
                                        kData.step = KAIKABUTTON_STEP.RELEASE;
                                        for (int num = 0; num < ARROW_NUM; num++)
                                        {
                                            UnityEngine.UI.Image img = kData.arrow[num].GetComponent<UnityEngine.UI.Image>();
                                            img.color = new UnityEngine.Color(0, 0, 0);
                                        }
                                        kData.animator.SetTrigger("Normal");
                                    }

                                    else if (y == 0)
                                    {
                                        // Unreleased nodes in the first row are open from the
                                        // start.
                                        kData.button.interactable = true;
                                        kData.animator.SetTrigger("Normal");
                                        kData.flash_animator.SetTrigger("ON");
                                        kData.step = KAIKABUTTON_STEP.ENABLE;
                                    }
                                    else
                                    {
                                        // Other unreleased nodes stay DISABLE until the last pass
                                        // finds them in a released node's next list.
                                        kData.step = KAIKABUTTON_STEP.DISABLE;
                                    }

                                    // All arrows start hidden; connector cells in odd rows switch
                                    // on the ones needed.
                                    for (int num = 0; num < ARROW_NUM; num++)
                                    {
                                        kData.arrow[num].SetActive(false);
                                    }

                                    // Only the first type entry is used. Example: typeId 4 gives
                                    // SPEED and sprite index 3.
                                    kData.kaika_type = (KAIKA_TYPE)(SphereBoardInfo.dataList[i].typeList[0].typeId - 1);
                                    kData.image.sprite = SpriteList[SphereBoardInfo.dataList[i].typeList[0].typeId - 1];
                                    kData.button_name = kaikaObj.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>();
                                    kData.button_name.text = SphereBoardInfo.dataList[i].name;
                                    // 開花先を挿入
                                    string[] next = SphereBoardInfo.dataList[i].nextInsIds.Split(',');
                                    for (int j = 0; j < next.Length; j++)
                                    {
                                        kData.nextKaikaList.Add(int.Parse(next[j]));
                                    }
                                    // Pos等を入れ込む
                                    kData.bordPos.x = x;
                                    kData.bordPos.y = y;
                                    kData.info = SphereBoardInfo.dataList[i];
                                    kData.materialID[0] = kData.info.materialId1;
                                    kData.materialID[1] = kData.info.materialId2;
                                    kData.materialID[2] = kData.info.materialId3;
                                    kData.materialID[3] = kData.info.materialId4;
                                    kData.materialID[4] = kData.info.materialId5;
                                    kData.materialNum[0] = kData.info.point1;
                                    kData.materialNum[1] = kData.info.point2;
                                    kData.materialNum[2] = kData.info.point3;
                                    kData.materialNum[3] = kData.info.point4;
                                    kData.materialNum[4] = kData.info.point5;
                                    kData.uiObj = kaikaObj;

                                    // 開花していないならボタンを登録する
                                    if (SphereBoardInfo.dataList[i].status == 0)
                                    {
                                        // The listener is added only for unreleased nodes. DISABLE
                                        // nodes still open the popup as a preview, and nodes
                                        // released later in the session keep the listener, but
                                        // OnKaikaButtonClick returns early for RELEASE.
                                        kData.button.onClick.AddListener(() =>

                                        {
                                            OnKaikaButtonClick(kData);
                                        });
                                    }

                                    KaikaObjDataList.Add(kData);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // 開花がない
                            // ボタンのオーバーライド
                            GameObject kaikaObj = GameObject.Instantiate(KaikaHidePartsOrg) as GameObject;
                            // An empty cell gets an object from the hide original but no
                            // KaikaObjectData, so it is not in KaikaObjDataList.
                            kaikaObj.name = "KaikaObj_" + y + "_" + x;
                            kaikaObj.transform.SetParent(KaikaBaseCtrl.PartsRoot);
                            kaikaObj.transform.position = KaikaPartsOrg.transform.position;
                            kaikaObj.transform.localScale = KaikaPartsOrg.transform.localScale;
                        }
                    }
                    else
                    {
                        // 開花がある
                        if (BordData[y, x] != 0)
                        {
                            // 開花リストから探す
                            KaikaObjectData data = KaikaObjDataList.Find(list => list.info.sphereInsId == BordData[y, x]);
                            // 花開があれば
                            if (data != null)
                            {
                                // Arrow choice for a node at column 4: a connector at column 3
                                // turns on arrow[0], at 4 arrow[1], at 5 arrow[2].
                                if (x < data.bordPos.x)
                                {
                                    data.arrow[0].SetActive(true);
                                }
                                else if (data.bordPos.x == x)
                                {
                                    data.arrow[1].SetActive(true);
                                }
                                else if (x > data.bordPos.x)
                                {
                                    data.arrow[2].SetActive(true);
                                }
                            }
                        }
                    }
                }
            }

            // 開花した先を開花可能にする
            // NextKaikaListの中にあるボードの開花を開花可能にする
            foreach (KaikaObjectData data in KaikaObjDataList)
            {
                // Uses the server status, so only nodes released before the board was built open
                // their followers here.
                if (data.info.status == 1)
                {
                    foreach (int num in data.nextKaikaList)
                    {
                        var nextData = KaikaObjDataList.Find(list => num == list.info.sphereInsId);
                        if (nextData != null)
                        {
                            // Only followers not yet released are raised to ENABLE.
                            if (nextData.info.status == 0)
                            {
                                nextData.step = KAIKABUTTON_STEP.ENABLE;
                                nextData.animator.SetTrigger("Normal");
                                nextData.flash_animator.SetTrigger("ON");
                                nextData.button.interactable = true;

                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 開花のボタンを押した時の挙動
        /// </summary>
        /// <param name="obj"></param>
        public void OnKaikaButtonClick(KaikaObjectData obj)
        {
            // Set before the RELEASE check, so even a click on a released node changes the node
            // that a return from the shop reopens.
            CurrentKaikaObjData = obj;
            if (CurrentKaikaObjData.step == KAIKABUTTON_STEP.RELEASE)
            {
                return;
            }

            SoundPlayer.OK();

            // 所持数を取る
            int paid = SingletonGO<UserDataManager>.Instance.GetData<UDPlayerData>().PlayerData.GetPaidTotalPoint();

            // 画像を設定する
            ReleasePopup.top_image.sprite = obj.image.sprite;
            ReleasePopup.top_text.text = obj.button_name.text;

            // 必要数を設定する
            ReleasePopup.need_text.text = STR_MULTI + obj.info.needPaidPoint.ToString();
            ReleasePopup.need_text.color = new UnityEngine.Color(1.0f, 1.0f, 1.0f);
            ReleasePopup.get_text.text = STR_ITEMNUM + paid.ToString();

            // A cost of 0 means paid release is not offered: red cannot-use text, an empty owned
            // count, and the paid button disabled further down.
            if (obj.info.needPaidPoint == 0)
            {
                // 課金アイテムは使用できないと表示
                ReleasePopup.need_text.text = STR_CANNOTUSE;
                ReleasePopup.need_text.color = new UnityEngine.Color(1, 0, 0);
                ReleasePopup.get_text.text = string.Empty;
            }

            // 解放アイテムのポップアップ

            var itemSprite = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_ITEM);

            // The charge popup is prefilled for the case of enough points. Example: a cost of 50
            // with 30 owned sets ChargeStep 1, so yes leads to the shop.
            ChargePopup.ChargeStep = 0;
            ChargePopup.text.text = STR_CHARGEMSG1;
            ChargePopup.payidImage.sprite = itemSprite.Get("UI_Cmn_Item_Kakin");
            ChargePopup.need_num.text = STR_MULTI + obj.info.needPaidPoint.ToString();
            ChargePopup.get_num.text = STR_ITEMNUM + paid.ToString();
            ReleasePopup.paid_image.sprite = itemSprite.Get("UI_Cmn_Item_Kakin");
            ChargePopup.get_num.color = GetNumMaterialBaseColor;
            ReleasePopup.get_text.color = GetNumMaterialBaseColor;
            if (obj.info.needPaidPoint > paid)
            {
                // 有償石が足りないので足りないよと表示
                ChargePopup.ChargeStep = 1;
                ChargePopup.text.text = STR_CHARGEMSG2;
                ChargePopup.get_num.color = new UnityEngine.Color(1, 0, 0);
                ReleasePopup.get_text.color = new UnityEngine.Color(1, 0, 0);
            }

            // 素材の配置
            bool releasMaterial = true;
            for (int i = 0; i < MATERIAL_MAX; i++)
            {
                // Only slots with an id above 0 are shown and checked.
                if (obj.materialID[i] > 0)
                {
                    ReleasePopup.materialData[i].obj.SetActive(true);
                    var mData = SingletonGO<UserDataManager>.Instance.GetData<UDMaterialData>().GetMaterialDataFromID(obj.materialID[i]);
                    ReleasePopup.materialData[i].need_num.text = STR_MULTI + obj.materialNum[i].ToString();

                    var materialSprite = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_ITEM);
                    var met = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.MasterMaterial)) as MasterData.MasterMaterial;
                    var info = met.GetMaterialInfoFromID(obj.materialID[i]);
                    if (info != null)
                    {
                        ReleasePopup.materialData[i].image.sprite = materialSprite.Get(info.iconName);
                    }

                    ReleasePopup.materialData[i].get_num.color = GetNumMaterialBaseColor;
                    // A material the player has never owned counts as 0 and blocks the material
                    // release.
                    if (mData == null)
                    {
                        releasMaterial = false;
                        ReleasePopup.materialData[i].get_num.color = new UnityEngine.Color(1, 0, 0);
                        ReleasePopup.materialData[i].get_num.text = STR_ITEMNUM + "0";
                    }
                    else
                    {
                        // 個数が足りていない場合は素材での開花ボタンを押せなくする
                        if (obj.materialNum[i] > mData.num)
                        {
                            // Example: 10 required and 7 owned shows 7 in red and blocks the
                            // material button.
                            releasMaterial = false;
                            ReleasePopup.materialData[i].get_num.color = new UnityEngine.Color(1, 0, 0);
                        }
                        ReleasePopup.materialData[i].get_num.text = STR_ITEMNUM + mData.num;
                    }
                }
                else
                {
                    // 画像を消す
                    ReleasePopup.materialData[i].obj.SetActive(false);
                }
            }

            // リセット
            if (!releasMaterial)
            {
                // The material button is usable only when every shown slot is covered.
                ReleasePopup.releasMaterialButton.interactable = false;
            }
            else
            {
                ReleasePopup.releasMaterialButton.interactable = true;
            }

            // この開花を行った時のキャラクターの上昇値を算出
            var paramGetter = new LocalParamGetter<sphere_board_growth_info>();
            // Takes the first growth row matching this character and node. With no match there is
            // no preview, and mCurrentType and mCurrentValue keep the values of the previous
            // click.
            for (int j = 0; j < paramGetter.Count; j++)
            {
                sphere_board_growth_info gData = paramGetter.Get(j.ToString());
                if (gData.sphereId == ChrID && gData.sphereInsId == obj.info.sphereInsId)
                {
                    SetChrParam(obj.kaika_type, gData.growthNum);
					mCurrentType = obj.kaika_type;
                    mCurrentValue = gData.growthNum;
                    break;
                }
            }
            if(CurrentKaikaObjData.step == KAIKABUTTON_STEP.DISABLE)
            {
                // A DISABLE node only previews, so both buttons are off whatever the materials and
                // points.
                ReleasePopup.releasChargeButton.interactable = false;
                ReleasePopup.releasMaterialButton.interactable = false;
            }
            else
            {
                // ENABLE turns the paid button on, and the material button keeps the state
                // computed above.
                ReleasePopup.releasChargeButton.interactable = true;
            }
            if (obj.info.needPaidPoint == 0)
            {
                // Checked last, so a cost of 0 disables the paid button even for an ENABLE node.
                ReleasePopup.releasChargeButton.interactable = false;
            }
            ReleasePopup.animator.SetTrigger("Open");
            // From here a back press closes this popup.
            mIsOpenReleasePopup = true;
        }


        public void OnCharacterReleaseButtonClick()
        {
            SoundPlayer.OK();
            // Opens the board for the selected ChrID.
            KaikaCallback();
        }

        public void OnMaterialReleaseButtonClick()
        {
            SoundPlayer.OK();
            // Flag 16 selects the material refresh path in StartApiCBComplete; release type 0 is
            // sent.
            SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(16); // NeedUpdate
            CallGrowthSphereboardAPI(0);
        }

        public void OnSpecifiedButtonClick()
        {
            SoundPlayer.OK();
            // States are saved first, because both buttons are disabled while the web view is
            // open.
            ReleasePopup.releasMaterialButtonSave = ReleasePopup.releasMaterialButton.interactable;
            ReleasePopup.releasChargeButtonSave = ReleasePopup.releasChargeButton.interactable;
            ReleasePopup.releasMaterialButton.interactable = false;
            ReleasePopup.releasChargeButton.interactable = false;

            LocalizedTextMapper textMapper = Singleton<LocalizeManager>.GetInstance().TextMapper;
            // 特定商取引法の表示
            var webDialog = CmnDialogUtil.CreateWebview(
                    (DialogBase dlg, DialogBase.CallbackType cbType, object[] cbprm) =>
                    {
                        // The close callback restores the saved states.
                        ReleasePopup.releasMaterialButton.interactable = ReleasePopup.releasMaterialButtonSave;
                        ReleasePopup.releasChargeButton.interactable = ReleasePopup.releasChargeButtonSave;
                        return null;
                    },
                    MenuDefine.GetSpecifiedLawURL(),
                    textMapper.GetText("10.WebView_Title_SpecifiedLaw"));
            webDialog.StartDisplay();
        }

        public void OnChargeReleaseButtonClick()
        {
            SoundPlayer.OK();
            // Both buttons are re-enabled on each opening, since _ChargePopupClose leaves them
            // disabled.
            mIsChargeReleasePopup = true;
            ChargePopup.yesButton.interactable = true;
            ChargePopup.noButton.interactable = true;
            ChargePopup.animator.SetTrigger("Open");
        }

        public void OnReleasePopupCloseButton()
        {
            SoundPlayer.OK();
            // Clears the stat preview set by OnKaikaButtonClick.
            SetChrParam();
            ReleasePopupClose();
        }

        public void OnChargePopupYesButton()
        {
            SoundPlayer.OK();
            // With enough points, flag 1 is set and release type 1 is sent. Otherwise both popups
            // close and ShopMain opens with "Out", and EndSubSceneNotify reopens the release popup
            // on return.
            if (ChargePopup.ChargeStep == 0)
            {
                SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(1); // NeedUpdate
                _ChargePopupClose();
                CallGrowthSphereboardAPI(1);
            }
            else
            {
                _ChargePopupClose();
                ReleasePopupClose();
                EntrySubScene<ShopMain>((object)"Out");
            }
        }

        public void OnChargePopupClose()
        {
            SoundPlayer.OK();
            // Plays the sound, unlike _ChargePopupClose, which the yes path uses.
            _ChargePopupClose();
        }


        private void _ChargePopupClose()
        {
            // Disables both buttons so the popup takes no more clicks until reopened.
            mIsChargeReleasePopup = false;
            ChargePopup.yesButton.interactable = false;
            ChargePopup.noButton.interactable = false;
            ChargePopup.animator.SetTrigger("Close");
        }

        public void ReleasePopupClose()
        {
            // Both release buttons stay off until the next OnKaikaButtonClick works them out
            // again.
            ReleasePopup.releasMaterialButton.interactable = false;
            ReleasePopup.releasChargeButton.interactable = false;
            ReleasePopup.animator.SetTrigger("Close");
            mIsOpenReleasePopup = false;

        }

        private void OnSortButton()
        {
            SoundPlayer.OK();
            // ListView exists only in list mode, so the sort button does nothing in party mode.
            if (ListView != null)
            {
                ListView.ReqSortPopUp();
            }
        }


        private void StartApiCBComplete(string result_info, int result_code, API_GrowthSphereboard.ResultData result)
        {
            // Updates the board without rebuilding it: the node becomes RELEASE, its active arrows
            // turn black as SetUpBord does for released nodes, and DISABLE followers become
            // ENABLE. A data refresh follows.
            CurrentKaikaObjData.step = KAIKABUTTON_STEP.RELEASE;
            CurrentKaikaObjData.button.interactable = false;
            CurrentKaikaObjData.flash_animator.SetTrigger("OFF");


            // 自分の矢印を消す
            for (int i = 0; i < ARROW_NUM; i++)
            {
                // Only arrows switched on by connector cells are recolored.
                if (CurrentKaikaObjData.arrow[i].activeSelf)
                {
                    UnityEngine.UI.Image img = CurrentKaikaObjData.arrow[i].GetComponent<UnityEngine.UI.Image>();
                    img.color = new UnityEngine.Color(0, 0, 0);
                }
            }

            // 次の開花があるなかの挙動
            foreach (int num in CurrentKaikaObjData.nextKaikaList)
            {
                // 一番目に発見される
                KaikaObjectData nextData = KaikaObjDataList.Find(list => num == list.info.sphereInsId);
                if (nextData != null)
                {
                    // Followers already ENABLE or RELEASE are left as they are.
                    if (nextData.step == KAIKABUTTON_STEP.DISABLE)
                    {
                        nextData.step = KAIKABUTTON_STEP.ENABLE;
                        nextData.button.interactable = true;
                        nextData.animator.SetTrigger("Normal");
                        nextData.flash_animator.SetTrigger("ON");
                    }
                }
            }

            // Flag 16 is tested before flag 1. Both paths run the same steps; they differ only in
            // the flag refreshed and the coroutine name.
            if (SingletonGO<UserDataManager>.Instance.IsNeedUpdateF(16)) // NeedUpdate
            {
                SingletonGO<UserDataManager>.Instance.GetDataSerializer(16)  // NeedUpdate
                    .Add(SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().UpdateCharacterDataFromID(ChrID).GetEnumerator())
                    .Add(() =>
                    {
                        // Reloads the character after the refresh, so the stats shown include the
                        // unlock.
                        KaikaBaseCtrl.CharaData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterDataFromID(ChrID);
                        SetChrParam();
                        ReleasePopupClose();
                        LocalSystem<NowLoading>.Instance.EndLoading_S();
                        // LOCK plays its sound after the flag-8 refresh at the end of this chain.
                        if (mCurrentType != KAIKA_TYPE.LOCK)
                        {
                            CallReleseSE();
                        }
                        // A SKILL unlock with value 2 shows dialog 1 and saves DOJO_HAGEKI, and
                        // value 3 shows dialog 2 and saves DOJO_JUSTGUARD. Because of the else, at
                        // most one dialog runs per release.
                        if (IsTutorialHageki && mCurrentType == KAIKA_TYPE.SKILL && mCurrentValue == 2)
                        {
                            IsTutorialHageki = false;
                            SingletonGO<TutorialManager>.Instance.StartDialog(1);
                            SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_HAGEKI, true);
                        }
                        else if (IsTutorialJust && mCurrentType == KAIKA_TYPE.SKILL && mCurrentValue == 3)
                        {
                            IsTutorialJust = false;
                            SingletonGO<TutorialManager>.Instance.StartDialog(2);
                            SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_JUSTGUARD, true);
                        }
                        return null;
                    })
                    .Add(CoroutineManager.If(() => mCurrentType == KAIKA_TYPE.LOCK, CoroutineManager.Coroutine(() =>
                    {
                        // Refreshes the data behind flag 8 before the LOCK sound.
                        SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(8);    // NeedUpdate
                        return SingletonGO<UserDataManager>.Instance.GetDataSerializer(8);
                    }, (at) =>
                    {
                        CallReleseSE();
                        return null;
                    })))
                    .AsStart("kaika.GetMaterialData");
            }
            else if (SingletonGO<UserDataManager>.Instance.IsNeedUpdateF(1)) // NeedUpdate
            {
                SingletonGO<UserDataManager>.Instance.GetDataSerializer(1)  // NeedUpdate
                    .Add(SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().UpdateCharacterDataFromID(ChrID).GetEnumerator())
                    .Add(() =>
                    {
                        // Same as the material path above, reached when the release used paid
                        // points.
                        KaikaBaseCtrl.CharaData = SingletonGO<UserDataManager>.Instance.GetData<UDCharacterData>().GetCharacterDataFromID(ChrID);
                        SetChrParam();
                        ReleasePopupClose();
                        LocalSystem<NowLoading>.Instance.EndLoading_S();
                        if (mCurrentType != KAIKA_TYPE.LOCK)
                        {
                            CallReleseSE();
                        }
                        if(IsTutorialHageki && mCurrentType == KAIKA_TYPE.SKILL && mCurrentValue == 2)
                        {
                            IsTutorialHageki = false;
                            SingletonGO<TutorialManager>.Instance.StartDialog(1);
                            SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_HAGEKI, true);
                        }
                        else if(IsTutorialJust && mCurrentType == KAIKA_TYPE.SKILL && mCurrentValue == 3)
                        {
                            IsTutorialJust = false;
                            SingletonGO<TutorialManager>.Instance.StartDialog(2);
                            SingletonGO<TutorialManager>.Instance.ApplyTutorialSave(TutorialManager.TUTORIAL_TYPE.DOJO_JUSTGUARD, true);
                        }
                        return null;
                    })
                    .Add(CoroutineManager.If(() => mCurrentType == KAIKA_TYPE.LOCK, CoroutineManager.Coroutine(() =>
                   {
                       SingletonGO<UserDataManager>.Instance.SetNeedUpdateF(8);    // NeedUpdate
                       return SingletonGO<UserDataManager>.Instance.GetDataSerializer(8);
                   },(at)=>
                   {
                       CallReleseSE();
                       return null;
                   })))
                    .AsStart("kaika.PlayerData");

            }
        }

        private void CallReleseSE()
        {
            // Plays OpenAll when every node is RELEASE, otherwise Open1. An empty node list counts
            // as all released.
            bool isAll = true;
            foreach (var list in KaikaObjDataList)
            {
                if (list.step != KAIKABUTTON_STEP.RELEASE)
                {
                    isAll = false;
                    break;
                }
            }
            if (isAll)
            {
                SoundPlayer.SE("Dojo_KaikaB_OpenAll");
            }
            else
            {
                SoundPlayer.SE("Dojo_KaikaB_Open1");
            }
        }
        private EnhancedEnumerator StartApiCBError(string result_info, int result_code)
        {
            // Only ends loading: the node, the popup and the step stay unchanged, so the release
            // can be tried again.
            LocalSystem<NowLoading>.Instance.EndLoading_S();

            return null;
        }

        private void CallGrowthSphereboardAPI(int type)
        {
            // Type 0 is sent by the material button and 1 by the paid confirmation. The loading
            // shown here is ended by either callback, and CurrentKaikaObjData must have been set
            // by OnKaikaButtonClick.
            LocalSystem<NowLoading>.Instance.StartLoading_S();
            sendGrowthSphere.chara_id = ChrID;
            sendGrowthSphere.sphere_id = CurrentKaikaObjData.info.sphereId;
            sendGrowthSphere.sphere_ins_id = CurrentKaikaObjData.info.sphereInsId;
            sendGrowthSphere.type = type;

            var sendApi = new API_GrowthSphereboard(sendGrowthSphere, new Action<string, int, API_GrowthSphereboard.ResultData>(StartApiCBComplete), new Func<string, int, EnhancedEnumerator>(StartApiCBError));
            sendApi.Call();
        }

		#endregion
	}
}
