/*
 * Base behaviour for a breakable stage object. Once the battle starts, Update runs a step machine
 * from SETUP through MAIN to END. A trigger contact, or a direct shot call, with a
 * CollisionForGimmick records its damage and sets isHit, which HpUpdate consumes on the next MAIN
 * frame. Running out of Hp or lifetime calls an overridable end hook and then GimmickBreak, which
 * hides and disables the object until GimmickInit restores it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ギミック予めPrefab化されている想定です
/// </summary>
public class Gimmick : MonoBehaviour {

    public enum eGIMMICK_STEP
    {
        NONE = 0,
        SETUP,
        MAIN,
        END = 0xFF,
    }

    [Serializable]
    public class GimmickEffectParam
    {
        public string useName;
        public string path;
        public Vector3 pos;

    }

    public eGIMMICK_STEP step = eGIMMICK_STEP.SETUP;

    /// <summary>
    /// A lifeFrame of zero or less means the gimmick never expires by time; lifeCounter counts up
    /// toward it.
    /// </summary>
    public float lifeFrame = -1;
    public float lifeCounter = 0;
    public int Hp = 5;
    public int damage = 0;

    [HideInInspector]
    public bool isEnable = true;
    [HideInInspector]
    public bool isHit = false;
    public bool isInvincible = false;
    public bool isNotHit = false;

    // 子オブジェクトショットの名前
    public List<string> ShotNameList;

    // 演出エフェクトList
    public List<GimmickEffectParam> EffectList;

    public MeshCollider col;
    public MeshRenderer mesh;

    WallControl wallCtrl;

    void Start()
    {
        col = gameObject.GetComponent<MeshCollider>();
        mesh = gameObject.GetComponent<MeshRenderer>();
        wallCtrl = gameObject.GetComponent<WallControl>();
    }

    void Update()
    {
        MainUpdate();
    }

    public virtual void MainUpdate()
    {
        if (!App.LocalSystem<ActionSystem>.Instance.mbBattleStart) return;

        // SETUP runs SetUp once and then moves to MAIN, END keeps calling GimmickEndUpdate, and
        // NONE does nothing.
        switch (step)
        {
            case eGIMMICK_STEP.SETUP:
                SetUp();
                step = eGIMMICK_STEP.MAIN;
                break;
            case eGIMMICK_STEP.MAIN:
                LifeUpdate();
                HpUpdate();
                break;
            case eGIMMICK_STEP.END:
                GimmickEndUpdate();
                break;
        }
    }

    public virtual void SetUp()
    {
    }

    public virtual void LifeUpdate()
    {
        if (!isEnable)
            return; 

        if (PadCore.GetSyncPause())
        {
            return;
        }
      

        // Frames come from seconds times fps, so with fps 60 a lifeFrame of 300 expires after
        // about five seconds of unpaused play.
        lifeCounter += Time.deltaTime * App.LocalSystem<AppSystem>.Instance.fps;

        if (lifeFrame > 0 &&
            lifeCounter >= lifeFrame)
        {
            GimmickLifeEnd();
            GimmickBreak();
            step = eGIMMICK_STEP.END;
        }
    }

    public virtual void HpUpdate()
    {
        if (!isEnable)
            return; 
      
        // Each contact overwrites damage, and the flag is cleared here, so only the latest
        // contact's damage is applied, and only once.
        if (isHit)
        {
            Hp -= damage;
            isHit = false;
        }
        else
        { }

        // An invincible gimmick stays in MAIN even at zero or negative Hp, and further hits keep
        // lowering Hp.
        if (Hp <= 0 && !isInvincible)
        {
            GimmickDead();
            GimmickBreak();
            step = eGIMMICK_STEP.END;
        }
    }

    /// <summary>
    /// ギミック終了した時（Hp　０でギミック終了は含めない）
    /// </summary>
    public virtual void GimmickLifeEnd()
    {
    }

    /// <summary>
    /// ギミック破壊した時に実行したい場合
    /// </summary>
    public virtual void GimmickDead()
    {

    }

    

    /// <summary>
    /// Leaves step unchanged, so callers set END afterwards; lifeCounter is reset so that a later
    /// GimmickInit starts the lifetime fresh.
    /// </summary>
    public virtual void GimmickBreak()
    {
        if (wallCtrl != null) wallCtrl.enabled = false;
        col.enabled = false;
        mesh.enabled = false;
        
        lifeCounter = 0;
        isEnable = false;
    }
    /// <summary>
    /// ギミック終了状態
    /// </summary>
    public virtual void GimmickEndUpdate()
    {

    }

    public virtual void GimmickHitObject(CollisionForGimmick colgim)
    {
        Vector3 mthis = colgim.transform.position;
        Vector3 this_pos = this.transform.position;
        Vector3 dis, pos;
        float checkRadius = 0f;

        dis = (this_pos - mthis);

        // Uses the sphere radius when it is positive, otherwise the capsule radius.
        if (colgim.colSphere.radius > 0)
        {
            checkRadius = colgim.colSphere.radius;
        }
        else
        {
            checkRadius = colgim.colCapsule.radius;
        }

        // The effect lands on the hitter's radius toward this gimmick: for a hitter of radius 0.5
        // that is two units away, it spawns 0.5 units from the hitter's centre rather than at the
        // gimmick.
        dis = dis.normalized * checkRadius;

        pos = mthis + dis; // Hit Effeectの発生位置(破片がちょっととび過ぎている気がしたので補正用)

        App.LocalSystem<EffectSystem>.Instance.reqHit(colgim.GetAtkParam.EftId_H, null, null, pos, Vector3.zero, null, string.Empty, false);
        App.LocalSystem<EffectSystem>.Instance.reqHit(colgim.GetAtkParam.EftIdSub_H, null, null, pos, Vector3.zero, null, string.Empty, false);
    }

    /// <summary>
    /// Runs for every physics step of contact, so a lingering collider marks a new hit each time
    /// and calls HitGimmick on the hitter.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if (!isEnable
            || isNotHit)
            return;

        CollisionForGimmick colGim = col.gameObject.GetComponent<CollisionForGimmick>();
        if (colGim == null)
            return;

        damage = colGim.damage;
        isHit = true;

        GimmickHitObject(colGim);
        colGim.HitGimmick();
    }

    /// <summary>
    /// ギミックを復帰させたい時に用いる
    /// </summary>
    public void GimmickInit()
    {
        col = gameObject.GetComponent<MeshCollider>();
        mesh = gameObject.GetComponent<MeshRenderer>();
        wallCtrl = gameObject.GetComponent<WallControl>();

        // Components are fetched again so this works even before Start, and resetting step to
        // SETUP makes SetUp run again on the next battle frame.
        if (wallCtrl != null) wallCtrl.enabled = true; 
        col.enabled = true;
        mesh.enabled = true;

        lifeCounter = 0;
        step = eGIMMICK_STEP.SETUP;
        isEnable = true;
    }

    /// <summary>
    /// Has the same effect as a trigger contact, for callers that report a shot hit directly.
    /// </summary>
    public void GimmickHitShot(CollisionForGimmick colGim)
    {
        if (!isEnable
            || isNotHit)
            return;

        damage = colGim.damage;
        isHit = true;

        GimmickHitObject(colGim);
        colGim.HitGimmick();
    }

    void sendGimmick()
    {
        string arg = "" + gameObject.tag;
    }

    /// <summary>
    /// Only while this gimmick is in MAIN, each active object with the given tag whose Gimmick has
    /// a lifeFrame other than -1 is ended as if its lifetime ran out. This gimmick is included if
    /// it carries that tag.
    /// </summary>
    public void receiveGimmick(string data)
    {
		if (step == eGIMMICK_STEP.MAIN)
        {
            GameObject[] objList = GameObject.FindGameObjectsWithTag(data);

            foreach (GameObject obj in objList){
                Gimmick grp = obj.GetComponent<Gimmick>();
                // 相手が再使用可能、Activeであれば、アイテム使用したと伝える
                if (obj.activeInHierarchy &&
                    grp != null &&
                    grp.lifeFrame != -1)
                {
                    grp.lifeCounter = grp.lifeFrame;
                    grp.GimmickLifeEnd();
                    grp.GimmickBreak();
                    grp.step = eGIMMICK_STEP.END;
                }
            }
        }
    }

}
