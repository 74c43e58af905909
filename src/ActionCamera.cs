/*
 * Keeps a camera's view type and drives bloom and color-correction components on its own
 * GameObject. Init caches the Camera component and the view type. The two image-effect setters
 * share mbImageEffects and mImageEffectNo as the record of what is applied, and a call whose
 * enable flag and preset number both match it returns at once. SetImageEffct can fill bloom from a
 * numbered resource preset. SetImageEffctStageObj copies bloom and color-correction settings from
 * a given object's components. Both add any missing component before using it.
 */
using UnityEngine;

/// <summary>
/// ActionCamera.
/// </summary>
public class ActionCamera : MonoBehaviour
{
	/// <summary>
	/// Camera view type.
	/// </summary>
	public enum eType
	{
		Top,
		Side,
	};

	[Header("<< ActionCamera >>")]


	public Camera mBaseCamera;
	public Transform _target;
	public float DeltaTime;

	public DemoCamera DemoCamera = new DemoCamera();

    public Vector3 CameraCenter;
    public Vector3 CameraPos;
    public Vector3 CameraPosOffset;

    [HideInInspector]
    public GameObject DemoCameraData;

    private eType mType;

    public bool isImageEffects { get { return mbImageEffects; } }
    public bool mbImageEffects = false;

    /// <summary>
    /// -1 means no preset has been applied yet, so a first call with no = 0 does not hit the early
    /// return.
    /// </summary>
    private int mImageEffectNo = -1;
    public int ImageEffectNo { get { return mImageEffectNo; } }
    public eType CameraType { get { return mType; } }

	/// <summary>
	/// Init the specified type.
	/// </summary>
	/// <param name="type">Type.</param>
	public void Init(eType type)
	{
		mBaseCamera = GetComponent<Camera>();
		mType = type;
	}

    /// <summary>
    /// Returns true on every path. With bLoad false only the enabled flag changes and
    /// mImageEffectNo stays as it was, so a later call with the same flag but a new number still
    /// gets past the early check.
    /// </summary>
    public bool SetImageEffct(bool enable, int no = 0, bool bLoad = false)
    {
        if (mbImageEffects == enable && mImageEffectNo == no){
            return true;
        }
        mbImageEffects = enable;
        FastBloom bloom = gameObject.GetComponent<FastBloom>();
        if (bloom == null)
        {
            bloom = gameObject.AddComponent<FastBloom>();
        }
        bloom.enabled = mbImageEffects;

        // The preset number is recorded only after a successful load, so a failed load is tried
        // again on the next call with that number.
        if (bLoad == true && mImageEffectNo != no)
        {
            // D2 pads to two digits, so no = 3 gives "camera/Effect/FastBloom03".
            string path = string.Format( "camera/Effect/FastBloom{0,0:D2}", no);
            FastBloom dst = AppSystem.loadResource<FastBloom>(path, true);
            if (dst != null)
            {
                bloom.blurIterations = dst.blurIterations;
                bloom.blurSize = dst.blurSize;
                bloom.blurType = dst.blurType;
                bloom.fastBloomShader = dst.fastBloomShader;
                bloom.intensity = dst.intensity;
                bloom.resolution = dst.resolution;
                bloom.threshhold = dst.threshhold;
                mImageEffectNo = no;
            }
            else
            {
                Debug.LogError( "SetImageEffct Load Error " + path);
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true on every path. Without imageObj, neither component's enabled flag is touched
    /// and only mbImageEffects changes.
    /// </summary>
    public bool SetImageEffctStageObj(bool enable, int no = 0, GameObject imageObj = null)
    {
        if (mbImageEffects == enable && mImageEffectNo == no)
        {
            return true;
        }
        mbImageEffects = enable;
        
        FastBloom bloom = gameObject.GetComponent<FastBloom>();
        if (bloom == null)
        {
            bloom = gameObject.AddComponent<FastBloom>();
        }

        ColorCorrectionCurves color = gameObject.GetComponent<ColorCorrectionCurves>();
        if (color == null)
        {
            color = gameObject.AddComponent<ColorCorrectionCurves>();
        }

        FastBloom stage = null;
        ColorCorrectionCurves stageColor = null;

        if (imageObj != null)
        {
            stage = imageObj.GetComponent<FastBloom>();
            stageColor = imageObj.GetComponent<ColorCorrectionCurves>();
        }
                
        // A local effect is switched to the new flag only when the stage object carries the
        // matching component.
        if (bloom != null && stage != null)
        {
            bloom.enabled = mbImageEffects;
        }
        if (color != null && stageColor != null)
        {
            color.enabled = mbImageEffects;
        }
        

        // to stageSetting
        if (imageObj != null && mImageEffectNo != no)
        {
            // mImageEffectNo advances only when the stage object has bloom; if it has only color
            // correction, the number is left as it was.
            if (stage != null)
            {
                // copy bloom settings from imageObj
                bloom.blurIterations = stage.blurIterations;
                bloom.blurSize = stage.blurSize;
                bloom.blurType = stage.blurType;
                bloom.fastBloomShader = stage.fastBloomShader;
                bloom.intensity = stage.intensity;
                bloom.resolution = stage.resolution;
                bloom.threshhold = stage.threshhold;
                mImageEffectNo = no;
            }
            else
            {
                // The local bloom is turned off when the stage object has no bloom to copy,
                // overriding the flag set above.
                bloom.enabled = false;
            }

            if (stageColor != null)
            {
                // copy color correction settings from imageObj
                color.saturation = stageColor.saturation;
                color.mode = stageColor.mode;
                color.redChannel = stageColor.redChannel;
                color.greenChannel = stageColor.greenChannel;
                color.blueChannel = stageColor.blueChannel;
                color.depthRedChannel = stageColor.depthRedChannel;
                color.depthGreenChannel = stageColor.depthGreenChannel;
                color.depthBlueChannel = stageColor.depthBlueChannel;
                color.zCurve = stageColor.zCurve;
                color.selectiveCc = stageColor.selectiveCc;
                color.selectiveFromColor = stageColor.selectiveFromColor;
                color.selectiveToColor = stageColor.selectiveToColor;
                color.colorCorrectionCurvesShader = stageColor.colorCorrectionCurvesShader;
                color.simpleColorCorrectionCurvesShader = stageColor.simpleColorCorrectionCurvesShader;
                color.colorCorrectionSelectiveShader = stageColor.colorCorrectionSelectiveShader;
            }
            else
            {
                // Likewise, the local color correction is turned off when the stage object has
                // none.
                color.enabled = false;
            }
        }
        return true;
    }
};
