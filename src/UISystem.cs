/*
 * Battle UI helper: finds the child UIRoot once and caches it, creates prefabs from Resources
 * beneath it, looks up components and toggles children by path under a root, sets Animator bools
 * after a delay through a coroutine, and passes fade calls on to the FadeCtrl instance.
 */
using System.Collections;
using UnityEngine;
using App;

/// <summary>
/// バトルのUIルート(子の「UIRoot」)とフェード
/// </summary>
public class UISystem : LocalSystem<UISystem>
{
	private GameObject mUIRoot;

	public GameObject GetUIRoot
	{
		get
		{
			if (mUIRoot == null) mUIRoot = transform.FindChild("UIRoot").gameObject;
			return mUIRoot;
		}
	}

	// Resources/pathのUIをルートの下に作る
	public GameObject CreateUI(string path, string name)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		// Returns null without instantiating anything when no prefab exists at the path.
		if (prefab == null) return null;
		// Passing false keeps the prefab's local position, rotation and scale under the root
		// instead of its world placement.
		GameObject ui = Instantiate(prefab, GetUIRoot.transform, false);
		ui.name = name;
		return ui;
	}

	public T GetUIComponent<T>(string path) where T : Component
	{
		return GetUIComponent<T>(GetUIRoot, path);
	}

	public T GetUIComponent<T>(GameObject root, string path) where T : Component
	{
		Transform child = root.transform.FindChild(path);
		return child != null ? child.GetComponent<T>() : null;
	}

	// ルート直下の名前のUIを表示・非表示
	public void SetActiveUI(string[] names, bool active)
	{
		foreach (string name in names)
		{
			Transform child = GetUIRoot.transform.FindChild(name);
			// Names not found directly under the root are skipped without any error.
			if (child != null) child.gameObject.SetActive(active);
		}
	}

	// delay秒後にAnimatorのboolを設定
	public void AnimSetBool(Animator anim, string name, bool value, float delay)
	{
		StartCoroutine(animSetBool(anim, name, value, delay));
	}

	private IEnumerator animSetBool(Animator anim, string name, bool value, float delay)
	{
		// The delay is in scaled game time, and the bool is never set if this object is disabled
		// or destroyed before it ends.
		yield return new WaitForSeconds(delay);
		anim.SetBool(name, value);
	}

	public void FadeIn()
	{
		LocalSystem<FadeCtrl>.Instance.FadeIn();
	}

	public void FadeOut()
	{
		LocalSystem<FadeCtrl>.Instance.FadeOut();
	}

	public bool IsFadeEnd()
	{
		// True once FadeCtrl reports that no fade is running.
		return !LocalSystem<FadeCtrl>.Instance.isFade();
	}
}
