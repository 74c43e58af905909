// Stands in for PrefabEvolution: PrefabEvolution.PEPrefabScript, the base of a prefab's evolution
// data, which only the editor reads.
using UnityEngine;

namespace PrefabEvolution
{
	public class PEPrefabScript : MonoBehaviour
	{
	}
}
