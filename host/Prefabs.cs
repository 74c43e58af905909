// Unity's part in loading the game's prefabs: the stand-in makes a prefab as a blank placeholder, and this
// puts in it the parts that the code counts by type rather than finds by name, as many as it counts.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Prefabs
	{
		public static void Fill(GameObject prefab)
		{
			switch (prefab.name)
			{
			case "UI_Parts_Btn_Quest_Stage":
				Add<Image>(prefab, "Pos/Content/Strength/Icon/", 10);
				break;
			case "UI_Canvas_Menu_PopUP":	// the menu's buttons, named after the rows of GetMainMenuList
				foreach (string menu in new string[] { "Archive", "Other", "HowTo", "OfficialLink" })
					prefab.transform.Find("UI_Layout_Menu_PopUP/Content/Scroll_Size/Scroll View/Viewport/Content/Button_" + menu).gameObject.AddComponent<Button>();
				break;
			case "UI_Canvas_Battle":	// each enemy search arrow colours its two images
				foreach (string dir in new string[] { "Top", "Under", "Left", "Right" })
					Add<Image>(prefab, "UI_Layout_Battle/Enemy_Search/Search_" + dir + "/", 2);
				break;
			case "UI_Canvas_Menu_List":	// the menu list dialogs look for their close button among all the parts
				prefab.transform.Find("UI_Layout_Menu_List/Content/Btn_Set/Btn_One/UI_Parts_Btn_NO_Child");
				break;
			}
		}

		static void Add<T>(GameObject prefab, string path, int count) where T : Component
		{
			for (int i = 0; i < count; i++)
				prefab.transform.Find(path + i).gameObject.AddComponent<T>();
		}
	}
}
