/*
 * Extension methods that switch given HideFlags bits on or off and leave all other bits as they
 * were.
 */
using UnityEngine;

namespace PrefabEvolution {
/// <summary>
/// Incapsulates HideFlags modifications
/// </summary>
static internal class PEHideFlagsUtility {

  internal static void HideFlagsSet(this Object obj, HideFlags flags, bool value) {
    if (value) {
      AddHideFlags(obj, flags);
    } else {
      RemoveHideFlags(obj, flags);
    }
  }

  internal static void AddHideFlags(this Object obj, HideFlags flags) {
    obj.hideFlags |= flags;
  }

  internal static void RemoveHideFlags(this Object obj, HideFlags flags) {
    // ANDing with the complement clears only the requested bits, so other flags already set are
    // kept.
    obj.hideFlags &= (~flags);
  }
}
}
