/*
 * Holds a camera scale, default 1, and copies it onto a component added to another GameObject.
 */
using UnityEngine;

public class HomeChrParam : MonoBehaviour
{
    public float mCameraScale = 1.0f;

    public void CopyComponent(GameObject obj)
    {
        HomeChrParam script = obj.AddComponent<HomeChrParam>();

        script.mCameraScale = mCameraScale;
    }
}
