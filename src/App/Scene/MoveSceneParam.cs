/*
 * Holds a scene name together with a text parameter to pass along with it.
 */
using UnityEngine;

namespace App.Scene
{
	public class MoveSceneParam
	{
		public string SceneName;
		public string Param;
	}
}
