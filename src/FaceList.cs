/*
 * Describes a character's face setup, three preset FaceGroup choices of eye, eye-line and mouth
 * type plus lists of material names, and can copy itself onto another GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaceList : MonoBehaviour {

    public enum EYETYPE
    {
        UNIQUE0,
        UNIQUE1,
        UNIQUE2,
        UNIQUE3,
        UNIQUE4,
        UNIQUE5,
        UNIQUE6,
        UNIQUE7,
    }

    public enum EYELINETYPE
    {
        UNIQUE0,
        UNIQUE1,
        UNIQUE2,
        UNIQUE3,
        UNIQUE4,
        UNIQUE5,
        UNIQUE6,
        UNIQUE7,
    }

    public enum MOUTHTYPE
    {
        UNIQUE0,
        UNIQUE1,
        UNIQUE2,
        UNIQUE3,
        UNIQUE4,
        UNIQUE5,
        UNIQUE6,
        UNIQUE7,
    }

    [System.Serializable]
    public class FaceGroup
    {
        public EYETYPE Eye;
        public EYELINETYPE EyeLine;
        public MOUTHTYPE Mouth;
    }

    public FaceGroup DefaultFace;
    public FaceGroup DamageFace;
    public FaceGroup AttackFace;

    public List<string> mEyeList = new List<string>(); 		//!< 目のマテリアル
    public List<string> mEyeLineList = new List<string>(); 	//!< 目の縁取りのマテリアル
    public List<string> mMouthList = new List<string>(); 	//!< 口のマテリアル


    /// <summary>
    /// Adds a new FaceList to obj and copies the settings into it. The FaceGroup presets are
    /// assigned by reference, so both components share the same objects and see each other's edits,
    /// while the three name lists are copied element by element into the new component's own lists.
    /// </summary>
    public void CopyComponent(GameObject obj)
    {
        FaceList script = obj.AddComponent<FaceList>();

        script.DefaultFace = DefaultFace;
        script.DamageFace = DamageFace;
        script.AttackFace = AttackFace;

        foreach( string name in mEyeList)
        {
            script.mEyeList.Add(name);
        }

        foreach (string name in mEyeLineList)
        {
            script.mEyeLineList.Add(name);
        }

        foreach (string name in mMouthList)
        {
            script.mMouthList.Add(name);
        }
    }
}
