using SLua;
using UnityEngine;
using Zenlavan;


namespace App
{
	[DoNotToLua]
	public class Bootstrap : MonoBehaviour
	{
		void Awake()
		{
		}


		// Use this for initialization
		void Start()
		{
		// 起動処理
			AppInterface.AppInitialize ();
			// Initialization must come first; the bootstrap object is then destroyed.
			AppInterface.EntryBootScene ();

		// ターゲットを外す
			Destroy (this.gameObject);
		} // Start ()
	} // class Bootstrap
}
