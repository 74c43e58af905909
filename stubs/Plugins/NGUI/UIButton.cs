// Stands in for NGUI: UIButton. A click (NGUI's OnClick message) runs onClick while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;

	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}
