/*
 * Empty component subclass of PEPrefabScript, hidden from the Add Component menu.
 */
using UnityEngine;

namespace PrefabEvolution {
[AddComponentMenu("")]
public class EvolvePrefab : PEPrefabScript {
}
}
