/*
 * Component holding an Inspector-editable list of weapons, each a name with a display flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponList : MonoBehaviour {


	[System.Serializable]
	public class WeaponInfo{
        public WeaponInfo( string wpName, bool wpDisp ){
            name = wpName;
            disp = wpDisp;
        }

        public string name;
        public bool disp;
    }
    public List<WeaponInfo> mList = new List<WeaponInfo>();
}
