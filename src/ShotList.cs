/*
 * Component holding named groups of shot parameters, with lookups over them by name. Each lookup
 * scans in list order, returns the first match, and returns null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ShotList : MonoBehaviour {

    public List< ShotData > mList = new List< ShotData >();




    /// <summary>
    /// Searches every group's paramList, so a name found in two groups resolves to the earlier
    /// group.
    /// </summary>
    public ChrParam.ShotParam getShotParam( string key ){
        for( int i = 0; i < mList.Count; i++ ){
            ShotData data = mList[ i ];
            for( int d = 0; d < data.paramList.Count; d++ ){
                ChrParam.ShotParam param = data.paramList[ d ];
                if( param.name == key ){
                    return param;
                }
            }
        }
        return null;
    }

    public ShotData getShotData( string key ){

        for( int i = 0; i < mList.Count; i++ ){
            ShotData data = mList[ i ];
            if( data.ApplyName == key ){
                return data;
            }
        }
        return null;
    }

    [Serializable]
    public class ShotData{
        public string ApplyName;
        public List< ChrParam.ShotParam > paramList;

        public ChrParam.ShotParam getShotParam( string key ){
            // A null paramList counts as no match.
            if( paramList == null ) return null;
            for( int i = 0; i < paramList.Count; i++ ){
                ChrParam.ShotParam param = paramList[ i ];
                if( param.name == key ){
                    return param;
                }
            }
            return null;
        }
    }



    public void checkApplyAtkTemplate(){
    }

}
