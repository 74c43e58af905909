/*
 * Holds the frame timing settings and loads prefabs from Resources. Awake takes fFps from the
 * target frame rate when one is set. The static loaders add the PREFAB_ROOT prefix, except the
 * untyped loadResource and getSoundFiles, which use the path as given. The name helpers return one
 * name for each loaded asset, in load order.
 */
using UnityEngine;

/// <summary>
/// アプリの時間(フレームレート)とプレハブの読み込み。
/// データはfFixFps(60)のフレーム単位で作られ、実行はfpsのフレームで進む
/// </summary>
public class AppSystem : App.LocalSystem<AppSystem>
{
	public const string PREFAB_ROOT = "Prefabs/";

	public float fFixFps = 60.0f;		// データのフレームレート
	public float fFps = 30.0f;			// 実行のフレームレート
	public bool bColZposOff;			// 当たりの奥行き(Z)を見ない
	public int inputDelayFrame;			// 入力遅延(デバッグ)
	public float screenSizeAdjust = 1.0f;	// 画面の座標からUIの座標への倍率

	public float fps { get { return fFps; } }
	// 実行1フレームがデータの何フレームか
	public float DiffFPS { get { return fFixFps / fFps; } }
	// このフレームの経過時間(秒)
	public float AppFrame { get { return Time.deltaTime; } }
	/// <summary>
	/// Computes the rate from the last frame's duration, so 0.02 seconds shows FPS 50.0. A zero
	/// delta shows 0 instead of dividing by zero.
	/// </summary>
	public string strFPS { get { return string.Format("FPS {0:F1}", Time.deltaTime > 0.0f ? 1.0f / Time.deltaTime : 0.0f); } }

	protected override void Awake()
	{
		base.Awake();
		// A positive target frame rate replaces the inspector value, and 0 or -1 keeps it. For
		// example, a target of 60 makes DiffFPS 60/60 = 1 instead of 2.
		if (Application.targetFrameRate > 0) fFps = Application.targetFrameRate;
	}

	/// <summary>
	/// Prefabs/pathを生成してnameを付ける。relativeならこのオブジェクトの子にして位置・回転はその中で
	/// </summary>
	public static GameObject createGameObject(string path, Vector3 pos, Quaternion rot, string name = "", bool relative = false)
	{
		GameObject prefab = Resources.Load<GameObject>(PREFAB_ROOT + path);
		if (prefab == null) return null;
		GameObject go = Object.Instantiate(prefab);
		// The object is parented only when relative is set and an instance exists. Otherwise the
		// position and rotation below apply at the scene root, where local values are world
		// values.
		if (relative && isInstance()) go.transform.SetParent(Instance.transform, false);
		go.transform.localPosition = pos;
		go.transform.localRotation = rot;
		if (!string.IsNullOrEmpty(name)) go.name = name;
		return go;
	}

	public static Object loadResource(string path)
	{
		return Resources.Load(path);
	}

	// Prefabs/pathのプレハブのT。instantiateなら複製して返す
	public static T loadResource<T>(string path, bool instantiate = false) where T : Component
	{
		GameObject prefab = Resources.Load<GameObject>(PREFAB_ROOT + path);
		if (prefab == null) return null;
		// With instantiate false, the component comes from the prefab asset itself, not from a
		// scene copy.
		return (instantiate ? Object.Instantiate(prefab) : prefab).GetComponent<T>();
	}

	public static void getPrefabFiles(string dir, out string[] names)
	{
		names = getNames(Resources.LoadAll<GameObject>(PREFAB_ROOT + dir));
	}

	public static void getSoundFiles(string dir, out string[] names)
	{
		// Sound paths do not get the Prefabs prefix.
		names = getNames(Resources.LoadAll<AudioClip>(dir));
	}

	private static string[] getNames(Object[] objs)
	{
		string[] names = new string[objs.Length];
		for (int i = 0; i < objs.Length; i++) names[i] = objs[i].name;
		return names;
	}
}
