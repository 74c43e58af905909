/*
 * At Start, which also runs in the editor, instantiates the assigned prefab as a child of this
 * object and, when the new object has a Script_SpriteStudio_Root, links it back here and supplies
 * this draw manager if it has none.
 */
using UnityEngine;
using Library_SpriteStudio.Miscellaneousness;

[ExecuteInEditMode]
[System.Serializable]
public class Script_SpriteStudio_ControlPrefab : MonoBehaviour
{
	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw = null;
	public Object PrefabUnderControl = null;
	
	void Start()
	{
		if(null != PrefabUnderControl)
		{
			GameObject GameObjectAdd = Asset.PrefabInstantiateChild(this.gameObject, (GameObject)PrefabUnderControl, null, false);
			if(null != GameObjectAdd)
			{
				Script_SpriteStudio_Root ScriptRoot = GameObjectAdd.GetComponent<Script_SpriteStudio_Root>();
				if(null != ScriptRoot)
				{
					ScriptRoot.InstanceGameObjectControl = this.gameObject;
					if(null == ScriptRoot.InstanceManagerDraw)
					{
						ScriptRoot.InstanceManagerDraw = InstanceManagerDraw;
					}
				}
			}
		}
	}
}
