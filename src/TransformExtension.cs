using UnityEngine;

public static class TransformExtension
{
    /// <summary>
    /// GameObject의 서브트리 까지 포함해 find
    /// </summary>
    public static Transform FindChildAll(this Transform t, string name)
    {
        // Direct children win over deeper matches.
        Transform retObject = t.FindChild(name);

        if (retObject == null)
        {
            for (var i = 0; i < t.childCount; i++)
            {
                var child = t.GetChild(i);

                // Depth-first in child order; the first match stops the search, else null.
                retObject = child.FindChildAll(name);

                if (retObject != null)
                {
                    break;
                }
            }
        }

        return retObject;
    }

    public static string GetPath(this Transform t)
    {
        string path = t.name;
        Transform currentView = t.parent;

        while (currentView != null)
        {
            // Prepends ancestors: Hand under Arm under Root gives "Root/Arm/Hand".
            path = currentView.name + "/" + path;
            currentView = currentView.parent;
        }
        return path;
    }
}
