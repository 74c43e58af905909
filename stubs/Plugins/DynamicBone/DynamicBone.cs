// Stands in for DynamicBone, the soft-body bone plug-in. No bone moves; the weight is kept.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
	float m_Weight = 1f;

	public void SetWeight(float w)
	{
		m_Weight = w;
	}
}
