/*
 * Drop shadow that follows basemObj's CharacterCore on the floor in each unpaused LateUpdate, and
 * destroys itself once basemObj is gone. It hides while the character is inactive, while its
 * position is saved, or when isShadow is off. It shrinks in x and z as the character rises above
 * the floor. With isMoveShadow it also turns toward the movement, stretches along z, and trails
 * behind by an amount that grows with speed.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {

	bool bActive = true;
	public float YOffset;
	public GameObject basemObj;

	CharacterCore chr = null;

	public float mYRate = 0.8f;
	public float mZRate = 0.04f;
	public float mZAtkRate = 0.02f;
    
	private bool isVisible = true;
	
	public float HipHeight = 1.0f;

	Vector3 scaleOrg = Vector3.zero;
	public Vector3 scaleOrgLocal = Vector3.one;

    bool isSavePosition;

	// Use this for initialization
	void Start () {
		if (basemObj == null) {
			Object.Destroy (this.gameObject);
			return;
		}
		chr = basemObj.GetComponent<CharacterCore> ();
		bActive = chr.gameObject.activeSelf;
        setVisible(bActive);

        isSavePosition = chr.isSavePosition;
        
		scaleOrg = this.transform.localScale;

		// A HipHeight above 1 divides the shrink rate, so the character must rise further for the
		// same shrink.
		if(HipHeight > 1.0f){
			mYRate /= HipHeight;
		} 
		
	}
	
	void LateUpdate () {

        if (basemObj == null)
        {
			Object.Destroy (this.gameObject);
            return;
		}

		if (PadCore.GetSyncPause() || PauseBase.GetPause()) {
			return;
		}

        if (chr != null) {

            // A change in the save-position state takes priority for the frame; otherwise
            // visibility follows activeSelf, and isShadow being off forces the shadow hidden.
            if (isSavePosition != chr.isSavePosition)
            {
                isSavePosition = chr.isSavePosition;
                if (isSavePosition)
                {
                    setVisible(false);
                }
                else
                { 
                    setVisible(bActive);
                }
            }
            else 
            { 
            	if (bActive != chr.gameObject.activeSelf) {
                    bActive = chr.gameObject.activeSelf;
                    setVisible(bActive);
                }

				if(!chr.isShadow){
					bActive = false;
					setVisible(bActive);
				}

            }
		   
			if(!isVisible)
			    return;
			
			float height = chr.transform.position.y;


			#region Hip Component change from EFT to Shadow.
			Matrix4x4 mat = new Matrix4x4 ();
			chr.getWorldMatrix (ChrDefine.eJoint.J_HIP, ref mat);
			// m13 is the hip joint's world y. When the root is below the hip, height becomes the
			// hip's y minus HipHeight, or HipHeight when bit 16 of mEtcF is set, or else the
			// floor, which gives no shrink.
			if(height < mat.m13){
				float hipMax = HipHeight;
				if(mat.m13 > hipMax)
				{
					height = mat.m13 - hipMax;
				}
				else if(Utility.tstFLAG(chr.mEtcF,Utility.Bit32(16)))
                {         
				    height = hipMax;
                }
                else
				{
					height = chr.mFloorY;
                }
			}
			#endregion
			
			
			#region Scale change when character move.
			// With mYRate 0.8, a height 0.5 above the floor gives a yscale of 0.4, so x and z
			// shrink to 60%; yscale is capped at 0.99 and tiny values snap to 0.
			float yscale = (height - chr.mFloorY) * mYRate;
			
			if(yscale > 0.99f) yscale = 0.99f;
			else if(yscale < 0.0001f) yscale = 0.0f;
			
			float orgYscale = 1.0f - yscale;
			
			if (chr.isMoveShadow) {
				Vector3 pos = chr.transform.position;
				float zScale = 1.0f;
				Vector3 mMove = chr.mMove;
				// Dividing by DeltaTime turns the per-frame move into a speed, and the infinity
				// check skips a zero DeltaTime; mZAtkRate replaces mZRate while bit 11 of mAnmF is
				// set.
				mMove /= chr.DeltaTime;
				mMove.y = 0.0f;
				float mMoveMagni = mMove.magnitude;
				float MoveZRate = mZRate;
				if (Utility.tstFLAG(chr.mAnmF, Utility.Bit32 (11))) {
					MoveZRate = mZAtkRate;
				}

				Quaternion rotId = Quaternion.identity;
				
				if((mMoveMagni != Mathf.Infinity) && (Mathf.Abs(mMoveMagni) > 0.0001f) )
				{
					float yrotate = Mathf.Atan2 (mMove.x, mMove.z) * Mathf.Rad2Deg;
					rotId = Quaternion.Euler(new Vector3(0.0f,yrotate,0.0f));
					// At speed 10 and rate 0.04, the shadow becomes 1.4 times longer along z and
					// shifts 0.4 units opposite to the motion.
					zScale += mMoveMagni * MoveZRate;
					mMove *= -MoveZRate;
					pos.x += mMove.x;
					pos.z += mMove.z;
							
				}
				pos.y = chr.mFloorY + YOffset;
				transform.localScale = new Vector3 (scaleOrg.x * orgYscale, scaleOrg.y, scaleOrg.z * orgYscale * zScale);
				transform.position = pos;
				transform.rotation = rotId;
			
			} else {
				transform.localScale = new Vector3 (scaleOrg.x * orgYscale, scaleOrg.y, scaleOrg.z * orgYscale);
				transform.position = new Vector3 (chr.transform.position.x, chr.mFloorY + YOffset, chr.transform.position.z);
			}
			#endregion


        } else {
			// Here chr is null, so the base object's own height stands in for the floor.
			transform.position = new Vector3(basemObj.transform.position.x,basemObj.transform.position.y + YOffset,basemObj.transform.position.z);
        }
	}

    /// <summary>
    /// isVisible only changes when a Renderer exists.
    /// </summary>
    private void setVisible(bool visible)
    {
        Renderer rnd = this.gameObject.GetComponent<Renderer>();
        
        if (rnd != null)
        {
            rnd.enabled = visible;
            isVisible = visible;
        }
    }
}
