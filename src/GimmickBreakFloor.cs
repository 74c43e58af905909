/*
 * Floor gimmick that, when broken, spawns each EffectList entry whose useName is exactly "Break"
 * at that entry's offset on this object, then runs the base break that hides and disables it.
 */
using UnityEngine;

public class GimmickBreakFloor : Gimmick {
    
    #region paramater
    #endregion

    #region Program method
    #endregion

    #region Gimmick process
    public override void GimmickBreak()
    {
        if(EffectList!=null){
            foreach (GimmickEffectParam geparam in EffectList)
            {
                if(geparam.useName.Equals("Break"))
                    App.LocalSystem<EffectSystem>.Instance.CreateEffect(geparam.path, this.gameObject,ChrDefine.eJoint.J_NULL,
                                                        string.Empty, geparam.pos, Quaternion.identity,
                                                        string.Empty, false, false);
            }
        }
        base.GimmickBreak();
    }

    #endregion
}
