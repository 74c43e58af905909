// Stands in for Unity's Standard Assets: ColorCorrectionMode, of the ColorCorrectionCurves image effect.
public enum ColorCorrectionMode
{
	Simple = 0,
	Advanced = 1,
}
