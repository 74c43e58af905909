using UnityEngine;

/// <summary>
/// Scales its RectTransform so that it fits inside ref_rect, keeping its aspect.
/// </summary>
public class ECC_RectScale : MonoBehaviour
{
	public RectTransform ref_rect;

	void LateUpdate()
	{
		RectTransform rt = transform as RectTransform;
		if (ref_rect == null || rt == null || rt.rect.width <= 0f || rt.rect.height <= 0f) return;
		float scale = Mathf.Min(ref_rect.rect.width / rt.rect.width, ref_rect.rect.height / rt.rect.height);
		rt.localScale = new Vector3(scale, scale, 1f);
	}
}
