// Stands in for iTween. A tween ends at once: the target gets its end value, and the "onupdate"
// then "oncomplete" methods of the tweened object are called as iTween calls them (SendMessage).
using System.Collections;
using UnityEngine;

public class iTween
{
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// The colour goes to the materials of the object's renderers and its children's.
	public static void ColorTo(GameObject target, Color color, float time)
	{
		foreach (Renderer r in target.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material m in r.materials)
				m.color = color;
		}
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		if (args.Contains("onupdate"))
			target.SendMessage((string)args["onupdate"], args["to"], SendMessageOptions.DontRequireReceiver);
		if (args.Contains("oncomplete"))
			target.SendMessage((string)args["oncomplete"], null, SendMessageOptions.DontRequireReceiver);
	}
}
