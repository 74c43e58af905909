/*
 * Component listing ultimate spells, each with animation data for three levels and with action
 * data, plus a shared list of effect parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class UltimateSpellDatabase : MonoBehaviour {

	[System.Serializable]
	public class UltimateSpellData
    {
        public AnimList.AnimData    mAnimDataLv1;
		public AnimList.AnimData    mAnimDataLv2;
		public AnimList.AnimData    mAnimDataLv3;

        /// <summary>
        /// Checks level 1, 2 then 3 and returns the first whose param name matches, else null; all
        /// three fields must be set.
        /// </summary>
        public ChrParam.AnimParam  getAnimParam( string key ){
            if( this.mAnimDataLv1.param.Name == key ){
                return this.mAnimDataLv1.param;
            }
            if( this.mAnimDataLv2.param.Name == key ){
                return this.mAnimDataLv2.param;
            }
            if( this.mAnimDataLv3.param.Name == key ){
                return this.mAnimDataLv3.param;
            }
            return null;
        }

        public ActionList.ActionData    mActionData;
    }
	public List<ChrParam.EffectParam>   mEffectList;
	public List<UltimateSpellData>      mSpellList  =   new List<UltimateSpellData>();

}
