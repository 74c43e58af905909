// Unity's part in loading the game's prefabs: the stand-in makes a prefab as a blank placeholder, and this
// puts in it the parts that the code counts by type or finds by walking the children, as the code names them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Prefabs
	{
		const string Window = "UI_Layout_Window/Content/Btn_Set/";

		public static void Fill(GameObject prefab)
		{
			switch (prefab.name)
			{
			case "UI_Parts_Btn_Quest_Stage":
				Add<Image>(prefab, "Pos/Content/Strength/Icon/", 10);
				break;
			case "UI_Canvas_Menu_PopUP":	// the menu's buttons, named after the rows of GetMainMenuList
				foreach (string menu in new string[] { "Archive", "Other", "HowTo", "OfficialLink", "Item", "MyRoom", "Option", "Inheritance" })
					prefab.transform.Find("UI_Layout_Menu_PopUP/Content/Scroll_Size/Scroll View/Viewport/Content/Button_" + menu).gameObject.AddComponent<Button>();
				break;
			case "UI_Canvas_Battle":	// each enemy search arrow colours its two images
				foreach (string dir in new string[] { "Top", "Under", "Left", "Right" })
					Add<Image>(prefab, "UI_Layout_Battle/Enemy_Search/Search_" + dir + "/", 2);
				break;
			case "UI_Canvas_Menu_List":	// the menu list dialogs look for their close button among all the parts
				prefab.transform.Find("UI_Layout_Menu_List/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child");
				break;
			case "UI_Canvas_Window_PopUP":	// the windows count their buttons: right, left; middle, left, right
				Buttons(prefab, Window + "Btn_Two/", "UI_Parts_Btn_OK_Child", "UI_Parts_Btn_NO_Child");
				Buttons(prefab, Window + "Btn_Three/", "UI_Parts_Btn_Back_Child", "UI_Parts_Btn_NO_Child", "UI_Parts_Btn_OK_Child");
				break;
			case "UI_Canvas_SubMenu_Friend_PopUP_Child":	// confirm, cancel
				Buttons(prefab, Window + "Btn_Two/", "UI_Parts_Btn_OK_Child", "UI_Parts_Btn_NO_Child");
				break;
			case "UI_Canvas_Card_Select_PopUP":	// OK, cancel
				Buttons(prefab, "UI_Layout_Card_Select_PopUP/Content/Btn_Set/Btn_Two/", "UI_Parts_Btn_OK_Child", "UI_Parts_Btn_NO_Child");
				break;
			case "UI_Canvas_Contract_PopUP":	// the terms and the under-age dialog find their buttons by name
				Buttons(prefab, "", "UI_Parts_Btn_OK_Child", "UI_Parts_Btn_NO_Child", "UI_Parts_Btn_Normal_Child");
				prefab.transform.Find("UI_Layout_Window/Content/Point/Scroll View").gameObject.AddComponent(Type.GetType("ScrollRectEx, Assembly-CSharp"));
				break;
			case "UI_Canvas_Load":	// the loading screen finds its parts by walking the children
				prefab.transform.Find("Download/gage").gameObject.AddComponent<Image>();
				foreach (string text in new string[] { "Download/Text_Download", "Download/Text_Percent", "Download/Text_PercentNum", "Download/Text_Caution", "Load/Text" })
					prefab.transform.Find(text).gameObject.AddComponent<Text>();
				prefab.transform.Find("TIPS");
				break;
			case "UI_Canvas_SubMenu_Pretent_PopUP_Child":	// the presents' result window
				prefab.transform.Find("UI_Layout_Window").gameObject.AddComponent<Animator>();
				Buttons(prefab, Window + "Btn_One/", "UI_Parts_Btn_NO_Child");
				break;
			case "UI_Canvas_SubMenu_Mission_Child":	// the mission list finds its parts by walking the children
				foreach (string item in new string[] { "Item_Money", "Item_Hikenseki", "Item_Friend", "Item_Kengeki" })
					prefab.transform.Find("UI_Layout_Window/Content/Item/" + item + "/Text_Num").gameObject.AddComponent<Text>();
				Toggles(prefab, "UI_Layout_Window/Content/Tab", "Btn_Daily", "Btn_Mission");
				foreach (string tab in new string[] { "Btn_Daily", "Btn_Mission" })
				{
					prefab.transform.Find("UI_Layout_Window/Content/Tab/" + tab + "/UI_Parts_Circle_Child").gameObject.AddComponent<Animator>();
					prefab.transform.Find("UI_Layout_Window/Content/Tab/" + tab + "/UI_Parts_Circle_Child/Text_Num").gameObject.AddComponent<Text>();
				}
				Buttons(prefab, "UI_Layout_Window/Content/", "Btn_Sort_Child", "Btn_All_Receive_Child", "UI_Parts_Btn_Close_Child");
				prefab.transform.Find("UI_Layout_Window/Content/Scroll View");
				break;
			case "UI_Canvas_SubMenu_Mission_PopUP_Child":	// the claimed prizes: a row to copy, the list, close
				prefab.transform.Find("UI_Layout_Window/Content/Scroll View/Viewport/Content/Element/Text").gameObject.AddComponent<Text>();
				prefab.transform.Find("UI_Layout_Window/Content/Scroll View/Viewport/Content/Element/Text_Num").gameObject.AddComponent<Text>();
				Buttons(prefab, Window + "Btn_One/", "UI_Parts_Btn_NO_Child");
				break;
			case "UI_Parts_Btn_Mission":	// a mission row
				prefab.transform.Find("UI_Layout_Btn_Mission/Nothing/Text").gameObject.AddComponent<Text>();
				Buttons(prefab, "UI_Layout_Btn_Mission/Display/Content/", "Btn_Receive_Child");
				prefab.transform.Find("UI_Layout_Btn_Mission/Display/Content/Gauge/Gauge_Bar").gameObject.AddComponent<Image>();
				foreach (string part in new string[] { "Date", "UI_Parts_Card_Child", "UI_Parts_Item_Icon_Child" })
					prefab.transform.Find("UI_Layout_Btn_Mission/Display/Content/" + part);
				break;
			case "UI_Canvas_SubMenu_Friend_Child":	// the mode tabs' labels, the search field
				foreach (string tab in new string[] { "Btn_List", "Btn_Request", "Btn_Search" })
					prefab.transform.Find("UI_Layout_Window/Content/Point/top/Toggle/" + tab + "/Text").gameObject.AddComponent<Text>();
				prefab.transform.Find("UI_Layout_Window/Content/Point/Search/Content/Form/InputField").gameObject.AddComponent<InputField>();
				break;
			case "UI_Canvas_SubMenu_Friend_Support_Child":	// a friend's support cards: their window, close
				prefab.transform.Find("UI_Layout_Window/Content/Window");
				Buttons(prefab, "UI_Layout_Window/Content/", "UI_Parts_Btn_Close_Child");
				break;
			case "UI_Canvas_Party":	// the editor's tabs, the first on
				Toggles(prefab, "UI_Layout_Party/Tab_All", "Btn_Trick", "Btn_Aid", "Btn_Dec");
				break;
			case "UI_Canvas_Menu_Item":	// the items' list
				prefab.transform.Find("UI_Layout_Card_Select_PopUP/Content/Point/Scroll/Scroll View");
				break;
			case "UI_Parts_Btn_Menu_Item":	// an item row's icon
				prefab.transform.Find("UI_Layout_Menu_Item/Display/Content/UI_Parts_Item_Icon_Child");
				break;
			case "UI_Canvas_Menu_MyRoom_PopUP_Child":	// the profile: its layout, the name change and close buttons
				prefab.transform.Find("UI_Layout_Menu_MyRoom_PopUP_Child").gameObject.AddComponent<Animator>();
				Buttons(prefab, "UI_Layout_Menu_MyRoom_PopUP_Child/Content/Point/Name/", "UI_Parts_Btn_Normal_Child");
				Buttons(prefab, "UI_Layout_Menu_MyRoom_PopUP_Child/Content/Btn_Set/Btn_One/", "UI_Parts_Btn_NO_Child");
				break;
			case "UI_Canvas_Menu_Setting":	// the settings: volumes, push and cut-in choices, button layout, close, tabs
				const string Setting = "UI_Layout_Quest_Category/Content/";
				prefab.transform.Find("UI_Layout_Quest_Category").gameObject.AddComponent<Animator>();
				foreach (string volume in new string[] { "BGM", "SE" })
					prefab.transform.Find(Setting + "Set＿System/" + volume + "/Slider").gameObject.AddComponent<Slider>();
				foreach (string choice in new string[] { "Set＿System/Push", "Set＿Battle/CutIn" })
				{
					prefab.transform.Find(Setting + choice + "/Btn_Choice").gameObject.AddComponent<ToggleGroup>();
					prefab.transform.Find(Setting + choice + "/Btn_Choice/Tab_ON").gameObject.AddComponent<Toggle>();
					prefab.transform.Find(Setting + choice + "/Btn_Choice/Tab_OFF").gameObject.AddComponent<Toggle>();
				}
				Buttons(prefab, Setting + "Set＿Battle/ButtonChange/", "UI_Parts_Btn_OK_Child");
				Buttons(prefab, Setting + "Btn_Set/Btn_One/", "UI_Parts_Btn_NO_Child");
				Toggles(prefab, Setting + "Tab_All", "Tab_System", "Tab_Battle");
				break;
			case "UI_Canvas_Menu_Inheritance":	// the takeover code: its layout, the player's id, OK and cancel
				prefab.transform.Find("UI_Layout_Window").gameObject.AddComponent<Animator>();
				prefab.transform.Find("UI_Layout_Window/Content/Point/ID/Text_MyID_Num").gameObject.AddComponent<Text>();
				Buttons(prefab, Window + "Btn_Two/", "UI_Parts_Btn_OK_Child", "UI_Parts_Btn_NO_Child");
				break;
			case "Camera2D Pixel (720p)":	// the gacha's reveal: the view the animations go in, the tap and its area
				prefab.transform.Find("View");
				prefab.transform.Find("hit").gameObject.AddComponent<Button>();
				prefab.transform.Find("hit_canvas");
				break;
			case "anime1_Control":
			case "anime2_Control":
			case "anime4_Control":
			case "card_get_01_Control":
			case "card_get_02_Control":
			case "card_get_03_Control":	// a reveal animation's first child plays it
				prefab.transform.Find(prefab.name.Replace("_Control", "")).gameObject.AddComponent(Type.GetType("Script_SpriteStudio_Root, Plugins"));
				break;
			}
		}

		static void Add<T>(GameObject prefab, string path, int count) where T : Component
		{
			for (int i = 0; i < count; i++)
				prefab.transform.Find(path + i).gameObject.AddComponent<T>();
		}

		// Toggles under path in a group of its own, the first on.
		static void Toggles(GameObject prefab, string path, params string[] names)
		{
			ToggleGroup group = prefab.transform.Find(path).gameObject.AddComponent<ToggleGroup>();
			foreach (string name in names)
			{
				Toggle toggle = prefab.transform.Find(path + "/" + name).gameObject.AddComponent<Toggle>();
				toggle.isOn = name == names[0];
				toggle.group = group;
			}
		}

		// Buttons under path in this order, each with its label.
		static void Buttons(GameObject prefab, string path, params string[] names)
		{
			foreach (string name in names)
			{
				prefab.transform.Find(path + name).gameObject.AddComponent<Button>();
				prefab.transform.Find(path + name + "/Pos/Text").gameObject.AddComponent<Text>();
			}
		}
	}
}
