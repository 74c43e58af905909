/*
 * Component holding an Inspector-editable list of parts, each with a path, a name and two flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class PartsList : MonoBehaviour {
    [Serializable]
    public class Parts{
        public string path;
        public string name;
        public bool origin;
        public bool disp;
    }
    public List<Parts> mList = new List<Parts>();
}
