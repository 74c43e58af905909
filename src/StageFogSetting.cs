/*
 * Copies the serialized fogParam into RenderSettings once in Start, and with ExecuteInEditMode
 * this also happens in the editor. Update is empty, so edits to fogParam after Start are not
 * applied. fFogStartDistance takes the float default 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StageFogSetting : MonoBehaviour
{
	[System.Serializable]
	public class StageFogParam
	{
		public bool          bfog           = true;
		public Color         cfogColor      = new Color( 0.9F, 0.5F, 0.25F, 1.0F );
		public FogMode       mFogMode       = FogMode.Exponential;
		public float         fFogDensity    = 0.001F;
		public float         fFogStartDistance;
		public float         fFogEndDistance= 100.0F;
	}

	public StageFogParam fogParam = new StageFogParam();

	// パラメータはAreaObjでやってるので、値の代入とレンダリング設定変更だけ
	void Start ()
	{
		RenderSettings.fog              = fogParam.bfog;
		RenderSettings.fogColor         = fogParam.cfogColor;
		RenderSettings.fogMode          = fogParam.mFogMode;
		RenderSettings.fogDensity       = fogParam.fFogDensity;
		RenderSettings.fogStartDistance = fogParam.fFogStartDistance;
		RenderSettings.fogEndDistance   = fogParam.fFogEndDistance;
	}

	void Update ()
	{
		
	}
}
