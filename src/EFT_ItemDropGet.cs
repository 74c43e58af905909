/*
 * Once setupEffect stores a screen position, each LateUpdate turns this object to face the world
 * point that the game camera maps it to; Update only advances timer by the app frame step.
 */
using UnityEngine;

public class EFT_ItemDropGet : MonoBehaviour {

	float timer;
	bool bExec;
	Vector3 mStartPos = Vector3.zero;
	Vector3 mTarget2DPos = Vector3.zero;

	// Use this for initialization
	void Awake () {
	
	}

	void Start () {
	
	}

	void Update () {
		if(!bExec)	return;

		timer += App.LocalSystem<AppSystem>.Instance.AppFrame;
	}

	void LateUpdate()
	{
		if(!bExec)	return;

		Vector3 	viewPort_target = App.LocalSystem<ActionSystem>.Instance.GameCamera.mBaseCamera.ScreenToWorldPoint(mTarget2DPos);

		transform.LookAt(viewPort_target);
	}

	public void setupEffect(Vector3 startPos, Vector3 target2DPos)
	{
		mStartPos = startPos;
		mTarget2DPos = target2DPos;

		bExec = true;
	}



}
