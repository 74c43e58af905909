/*
 * Component holding Inspector-tuned values: flying speed and height limit, tank speed, a combine
 * range, two get-up animations and four lists of collision settings. Each ColSetting pairs a hit
 * sphere with a joint name, which is empty by default.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TankParam : MonoBehaviour {

    [Serializable]
    public class ColSetting{
        public Collision.HIT_SPHERE mSphere                       = new Collision.HIT_SPHERE();
        public string               mPeculiarJoint                =   string.Empty;
    }

    public float                mFlyMoveSpd                 =   10.0f;
    public float                mFlyMoveHeightLimit         =   10.0f;
    public float                mTankMoveSpd                =   5.0f;

    public float                mCombineRange               =   2.0f;

    public ChrParam.AnimParam   mGetupMoveFront             =   new ChrParam.AnimParam();
    public ChrParam.AnimParam   mGetupMoveBack              =   new ChrParam.AnimParam();

    public List< ColSetting >   mTankDamageList             =   new List< ColSetting >();
    public List< ColSetting >   mTankPushList               =   new List< ColSetting >();

    public List< ColSetting >   mTankDamageList_Dmg         =   new List< ColSetting >();
    public List< ColSetting >   mTankPushList_Dmg           =   new List< ColSetting >();

   


}
