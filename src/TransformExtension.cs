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

    /// <summary>
    /// Screen rectangle of the RectTransform's world corners, measured from the screen's top left
    /// </summary>
    public static Rect GetScreenRect(this RectTransform t, Canvas canvas)
    {
        Rect r = t.rect;
        Vector3 a = t.TransformPoint(r.min), b = t.TransformPoint(r.max);
        // Overlay canvases (no camera) have their world units in screen pixels.
        if (canvas.worldCamera != null)
        {
            a = canvas.worldCamera.WorldToScreenPoint(a);
            b = canvas.worldCamera.WorldToScreenPoint(b);
        }
        return new Rect(a.x, Screen.height - b.y, b.x - a.x, b.y - a.y);
    }
}
