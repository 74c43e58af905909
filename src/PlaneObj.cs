/*
 * Finds the world-space X and Z extent of every floor-tagged mesh collider once, then clamps
 * positions onto that rectangle at height zero; Start must run before IsHitPlane gives results.
 */
using System;
using UnityEngine;

[Serializable]
public class PlaneObj
{
    public Vector2 XMinMax;
    public Vector2 ZMinMax;

    public bool isStart = false;
    public bool isValid = false;

    public void Start()
    {
        if (isStart == true) { return; }
        // Ranges start inverted, minimum at MaxValue and maximum at MinValue, so the first vertex
        // sets both ends.
        XMinMax = new Vector2(float.MaxValue, float.MinValue);
        ZMinMax = new Vector2(float.MaxValue, float.MinValue);
        GameObject[] Pan = GameObject.FindGameObjectsWithTag(App.TagNames.Floor);
        foreach (GameObject obj in Pan)
        {
            MeshCollider mc = obj.GetComponent<MeshCollider>();
            if (mc != null)
            {
                Mesh planeMesh = mc.sharedMesh;
                foreach (Vector3 lv in planeMesh.vertices)
                {
                    Vector3 v = obj.transform.TransformPoint(lv);
                    if (XMinMax.x > v.x) XMinMax.x = v.x;
                    if (XMinMax.y < v.x) XMinMax.y = v.x;
                    if (ZMinMax.x > v.z) ZMinMax.x = v.z;
                    if (ZMinMax.y < v.z) ZMinMax.y = v.z;
                }
                // Becomes valid as soon as any floor object has a MeshCollider.
                isValid = true;
            }
        }
        isStart = true;
    }

    /// <summary>
    /// Returns true only if pos lay outside the rectangle and was clamped: with an X range of (-5,
    /// 5), x = 7 becomes 5. Before a valid Start it returns false and zero.
    /// </summary>
    public bool IsHitPlane(Vector3 pos, out Vector3 dst)
    {
        bool ret = false;
        if (isStart == false || isValid == false)
        {
            dst = Vector3.zero;
            return false;
        }

        dst = pos;
        dst.y = 0;
        // tmp holds the unclamped values, so each test compares against the original position.
        Vector3 tmp = dst;
        if (XMinMax.x > tmp.x)
        {
            dst.x = XMinMax.x;
            ret = true;
        }
        if (XMinMax.y < tmp.x)
        {
            dst.x = XMinMax.y;
            ret = true;
        }

        if (ZMinMax.x > tmp.z)
        {
            dst.z = ZMinMax.x;
            ret = true;
        }
        if (ZMinMax.y < tmp.z)
        {
            dst.z = ZMinMax.y;
            ret = true;
        }
        return ret;
    }
}
