/*
 * Hazard gimmick. On SetUp it creates one shot for each ShotNameList entry and an effect one unit
 * above itself, both on this object. On break it plays a second effect, destroys the first effect
 * and every created shot, then hides itself through the base break.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickDamageObject : Gimmick {

    #region paramater

    GameObject fireEffect = null;
    List<GameObject> damageShot = new List<GameObject>();
    #endregion

    #region Program method

    public override void SetUp()
    {
        base.SetUp(); 

        // ShotNameList must be set; each created shot's GameObject is kept so that GimmickBreak
        // can destroy it.
        for (int i = 0; i < ShotNameList.Count; i++)
        {
            damageShot.Add(App.LocalSystem<ShotSystem>.Instance.CreateShot( ShotNameList[i], this.gameObject).gameObject);
        }

        fireEffect = App.LocalSystem<EffectSystem>.Instance.CreateEffect("eff_cm_1000_00",
                                                         this.gameObject, ChrDefine.eJoint.J_NULL,
                                                         string.Empty, new Vector3(0.0f, 1f, 0.0f),
                                                        Quaternion.identity, string.Empty, false, false);
    }

    #endregion

    #region Gimmick process
    public override void GimmickBreak()
    {
        App.LocalSystem<EffectSystem>.Instance.CreateEffect("eff_cm_1001_00",
                                                    this.gameObject, string.Empty, false, false);
                                                    
        Destroy(fireEffect); 
        fireEffect = null; 

        foreach (GameObject damage in damageShot)
        {
            Destroy(damage);
        }

        base.GimmickBreak();
    }
    #endregion
}
