/*
 * Finds an effect parameter by Name in an Inspector-filled list by linear scan, returning the
 * first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectList : MonoBehaviour {

    public List<ChrParam.EffectParam> mList;

    public ChrParam.EffectParam getEffectParam(string key)
    {
        for( int i = 0; i < mList.Count; i++)
        {
            if (mList[i].Name == key)
                return mList[i];
        }
        return null;
    }

}
