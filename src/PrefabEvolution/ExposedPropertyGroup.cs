/*
 * Remembers whether a property group is expanded, keyed by Id in a static dictionary that every
 * instance shares. The getter reads the dictionary once, then uses the cached field. If the Id is
 * absent, TryGetValue writes false into the field, overriding its initial true.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PrefabEvolution {
[System.Serializable]
public class ExposedPropertyGroup 
	: BaseExposedData 
{
    private bool expandedLoaded = false;    
    private bool expanded = true;

    public static Dictionary<int, bool> expandedDict = new Dictionary<int, bool>();

    public bool Expanded {
        get {
            if (!expandedLoaded) {
                expandedDict.TryGetValue(this.Id, out expanded);
                expandedLoaded = true;
            }
            return expanded;
        }
        set {
            // Only a real change is written, so reading alone never adds a dictionary entry.
            if (value != expanded) {
                if (!expandedDict.ContainsKey(this.Id))
                    expandedDict.Add(this.Id, true);
                expandedDict[this.Id] = value;
                expanded = value;
            }
        }
    }    
}
}
