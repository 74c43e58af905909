// Stands in for Unity's Standard Assets image effect ColorCorrectionCurves. Its settings are kept;
// nothing is drawn. The curves (AnimationCurve in Unity) are only copied, so they are plain objects.
using UnityEngine;

public class ColorCorrectionCurves : MonoBehaviour
{
	public object redChannel;
	public object greenChannel;
	public object blueChannel;
	public object depthRedChannel;
	public object depthGreenChannel;
	public object depthBlueChannel;
	public object zCurve;
	public float saturation = 1f;
	public bool selectiveCc;
	public Color selectiveFromColor = Color.white;
	public Color selectiveToColor = Color.white;
	public ColorCorrectionMode mode;
	public Shader simpleColorCorrectionCurvesShader;
	public Shader colorCorrectionCurvesShader;
	public Shader colorCorrectionSelectiveShader;
}
