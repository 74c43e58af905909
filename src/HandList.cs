/*
 * Describes a character's hand setup, a default hand type per side and a list of left and right
 * hand names, and can copy itself onto another GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandList : MonoBehaviour
{

    public enum HANDTYPE
    {
        FIST,
        PAR,
        WEAPON,
        UNIQUE0,
        UNIQUE1,
        UNIQUE2,
        UNIQUE3,
        UNIQUE4,
    };

    [System.Serializable]
    public class HandNames
    {
        public string LeftHandName;
        public string rigitHandName;
    }

    /// <summary>
    /// Max matches the eight HANDTYPE members.
    /// </summary>
    public const int Max = 8;

    public HANDTYPE DefaultHandLeft;
    public HANDTYPE DefaultHandRight;

    public List<HandNames> mHandsList = new List<HandNames>();

    public void CopyComponent(GameObject obj)
    {
        HandList script = obj.AddComponent<HandList>();

        script.DefaultHandLeft = DefaultHandLeft;
        script.DefaultHandRight = DefaultHandRight;

        // Entries are added by reference, so the copy shares each HandNames object.
        foreach( HandNames Names in mHandsList)
        {
            script.mHandsList.Add(Names);
        }
    }
}
