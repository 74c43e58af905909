/*
 * Particle effect held at a fixed spot on screen. Awake records its viewport position clamped to 0
 * to 1, and LateUpdate puts it back there each frame at a depth derived from the camera's local z.
 * Update destroys it when the owner's animation changes, if asked to, or once a non-looping system
 * has emptied after its start lifetime.
 */
using UnityEngine;

public class ViewportEFT : MonoBehaviour {

	private ParticleSystem myParticleSystem;
	private float timer;
	public bool isAnmChangeDestory;
	public CharacterCore owner;
	public bool isParentDestroy = true;
	public AnimBase.eANIMNO anmNo = AnimBase.eANIMNO.NONE;
	private Camera mCamera;
	private Vector3 screenPos;
	
	// Use this for initialization
	void Awake () {
		myParticleSystem = this.GetComponent<ParticleSystem>();
		GameObject gameCamera = GameObject.FindGameObjectWithTag(App.TagNames.MainCamera);
		mCamera = gameCamera.GetComponent<Camera>();
		if(mCamera != null)
		{
			screenPos = mCamera.WorldToViewportPoint(transform.position);

			if(screenPos.x < 0)
			{
				screenPos.x = 0;
			}
			else if(screenPos.x > 1)
			{
				screenPos.x = 1;
			}
			if(screenPos.y < 0)
			{
				screenPos.y = 0;
			}
			else if(screenPos.y > 1)
			{
				screenPos.y = 1;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		//オーナーのアニメーションが変わった場合はパーティクルをDestroy
		if(isAnmChangeDestory == true && owner != null && anmNo != owner.mCurrentAnim.getAnimNo())
		{
			myParticleSystem.Clear();
			Destroy(this.gameObject);
		}

		if (myParticleSystem != null && myParticleSystem.particleCount == 0 && timer >= myParticleSystem.startLifetime
		    	&& 
			    myParticleSystem.loop == false)
		{
			// Destroys the parent too when there is one and isParentDestroy is set, so the whole
			// effect hierarchy is removed.
			if(this.gameObject.transform.parent != null && isParentDestroy == true)
			{
				Destroy(this.gameObject.transform.parent.gameObject);
			}
			else
			{
				Destroy(this.gameObject);
			}
		}
			
			
		// timer advances after the checks, so cleanup is tested against the previous frame's
		// total.
		timer += App.LocalSystem<AppSystem>.Instance.AppFrame;
	}

	void LateUpdate()
	{
		if(mCamera != null)
		{
			Vector3 lTop;
			Vector3 rDown;
			GetViewportToWorldPoint(out lTop, out rDown);

			// lTop is viewport (0,0) and rDown is (1,1), so both axes interpolate from lTop to
			// rDown.
			float posX = Mathf.Lerp(lTop.x, rDown.x, screenPos.x);
			float posY = Mathf.Lerp(lTop.y, rDown.y, screenPos.y);
			
			this.transform.position = new Vector3(posX, posY, rDown.z);

		}
	}

	#region カメラから見た特定レイヤーから見た左上と右下の座標を求める

	private void GetViewportToWorldPoint(out Vector3 lTop, out Vector3 rDown)
	{
		// Depth is the negated camera local z scaled by forward's z: a camera at local z -10
		// looking straight along z puts the corners on the plane 10 units ahead.
		var cameraDirection = -(mCamera.transform.localPosition.z);
		var cameraDirectionVec = mCamera.transform.forward * cameraDirection;

		lTop = mCamera.ViewportToWorldPoint(new Vector3(0, 0, cameraDirectionVec.z));
		rDown = mCamera.ViewportToWorldPoint(new Vector3(1, 1, cameraDirectionVec.z));
	}

	#endregion
}
