/*
 * Line effect between two points. setupMoveEft pins joint B at the end position and starts the
 * effect; each Update then shrinks the whole object quadratically from startScale to zero over
 * endtime, and destroys it once timer reaches endtime.
 */
using UnityEngine;

public class KengekiMoveEFT : MonoBehaviour {

	float timer;
	CharacterCore Owner;
	bool bExec;
	public string JointAName = "eff_cm_kengekiline00_b/joint1";
	public string JointBName = "eff_cm_kengekiline00_b/joint1/joint2";
	GameObject mJointA;
	GameObject mJointB;
	Vector3 StartPosJointA = Vector3.zero;
	Vector3 StartPosJointB = Vector3.zero;
	public float endtime = 0.25f;
	public float startScale = 2.0f;

	// Use this for initialization
	void Awake () {
	
		mJointA = transform.FindChild(JointAName).gameObject;
		mJointB = transform.FindChild(JointBName).gameObject;

	}

	// Use this for initialization
	void Start () {
	
	}

	void Update () {
		if(!bExec)	return;

		timer += App.LocalSystem<AppSystem>.Instance.AppFrame;

		if(timer >= endtime)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Vector3 setScale = transform.localScale;
			
			// Scale is startScale times the squared remaining fraction: with startScale 2 and
			// endtime 0.25, a timer of 0.125 gives 2 × 0.25 = 0.5.
			setScale.x = (startScale * ((endtime - timer) * (endtime - timer)))/(endtime * endtime);
			setScale.y = (startScale * ((endtime - timer) * (endtime - timer)))/(endtime * endtime);
			setScale.z = (startScale * ((endtime - timer) * (endtime - timer)))/(endtime * endtime);
			
			transform.localScale = setScale;

			// Joint B is pinned again in world space each frame, so the shrinking parent does not
			// drag it along.
			mJointB.transform.position = StartPosJointB;
		}

	}

	void LateUpdate()
	{
		if(!bExec)	return;
	}

	public void setupMoveEft(CharacterCore owner, Vector3 startPos, Vector3 endPos)
	{
		Owner = owner;
		StartPosJointA = startPos;
		StartPosJointB = endPos;

		// The effect only starts when an owner is given and both joints were found in Awake.
		if(Owner != null
		&& mJointA != null
		&& mJointB != null)
		{
			mJointB.transform.position = StartPosJointB;
			bExec = true;
		}
	}

}
