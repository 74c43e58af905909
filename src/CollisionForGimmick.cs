/*
 * A Unity sphere or capsule collider is driven for one attack, owned either by a character or by a
 * shot. One of the two Init overloads binds a world-space shape and attack parameters, and a
 * manager then calls Execute each frame. Execute follows the sphere's position, counts down a
 * start delay, switches the collider on, and pauses it during a re-hit interval or after a maximum
 * hit count. It then counts down a lifetime and deactivates through ColNoActive. HitInfoUpdate
 * feeds the interval and combo limits back from atkCtrl after each hit.
 */
using UnityEngine;

public class CollisionForGimmick : MonoBehaviour
{
    // ヒット用コライダー
    public SphereCollider colSphere;
    public CapsuleCollider colCapsule;

    Collision.GeomSphere parentSphere;
    Collision.GeomCapsule parentCapsule;

    // キャラ情報
    AtkCtrl atkCtrl;
    ChrParam.AtkParam atkParam;

    // ダメージ発生遅延
    public float delayTime;
    // コライダー生存時間
    public float lifeTime;
    // ダメージ
    public int damage;

    public bool isActive; // 当たり判定発生
    public bool isCapsule;

    public CharacterCore chrOwner; // 出す人
    public ShotCore shotOwner;     // 発生するもの

    // わざが当たったか
    public bool isHit;

    // 一定間隔で当たり判定を発生させるか
    private float activeInterval;
    // 最大ヒット数
    private float maxCombo;
    // 当たり判定が終了からの経過時間
    private float hitTime;
    // 当たった回数
    private int hitNum;

    public ChrParam.AtkParam GetAtkParam { get { return this.atkParam; } }

    void Start()
    {
        // The object needs both a SphereCollider and a CapsuleCollider, because each one is
        // fetched and disabled here whichever shape is used.
        colSphere = gameObject.GetComponent<SphereCollider>();
        colSphere.enabled = false;

        colCapsule = gameObject.GetComponent<CapsuleCollider>();
        colCapsule.enabled = false;
    }

    /// <summary>
    /// 通常キャラ用初期化
    /// </summary>
    public void Init(Collision.GeomSphere sphere, ChrParam.AtkParam param, CharacterCore chrCore, bool isNow = false)
    {
        isActive = true;

        parentSphere = sphere;
        colSphere.radius = sphere.radius;
        colSphere.enabled = false;
        atkParam = param;

        // delayTime and lifeTime are counted in frames, since Execute subtracts deltaTime·fps from
        // them. For example, DelayFrame 3 at 60 fps with a deltaTime of 1/60 enables the collider
        // on the third Execute call.
        delayTime = param.DelayFrame;
        if (isNow)  // 即時発生
        {
            delayTime = 0.0f;
        }

        // The extra frame means LifeFrame 2 gives three calls that return early and ends on the
        // fourth, counted only once the delay has passed.
        lifeTime = param.LifeFrame + 1f;

        damage = param.mAtkParamList.Power;

        chrOwner = chrCore;
        atkCtrl = chrCore.mAtkCtrl;

        isHit = false;

        // Zero interval and zero maxCombo mean no pause until the first HitInfoUpdate sets real
        // limits.
        activeInterval = 0f;
        maxCombo = 0f;
        hitTime = 0f;
        hitNum = 0;
    }

    /// <summary>
    /// ショットギミック用初期化
    /// </summary>
    public void Init(Collision.GeomCapsule capsule, ChrParam.AtkParam param, ShotCore shotCore, bool isNow = false)
    {
        isActive = true;

        isCapsule = true;

        parentCapsule = capsule;
        colCapsule.radius = capsule.radius;
        colCapsule.enabled = false;
        atkParam = param;

        delayTime = param.DelayFrame;
        if (isNow)  // 即時発生
        {
            delayTime = 0.0f;
        }

        lifeTime = param.LifeFrame + 1f;

        damage = param.mAtkParamList.Power;

        shotOwner = shotCore;
        atkCtrl = shotCore.mAtkCtrl;

        isHit = false;

        activeInterval = 0f;
        maxCombo = 0f;
        hitTime = 0f;
        hitNum = 0;
    }

    // 管理クラスから行動
    public void Execute(float deltaTime)
    {
        // 攻撃が切れていたら判定消える
        if (atkCtrl == null || atkCtrl.AtkStart == false) {
            // This runs when there is no atkCtrl or when its AtkStart has been cleared.
            ColNoActive();
            return;
        }

        if (!isCapsule)
        {
            // Only the sphere case moves this object; the capsule collider stays wherever the
            // object already is.
            transform.position = parentSphere.mWPos;
        }

        // 待ち時間を待つ
        delayTime -= deltaTime * AppSystem.Instance.fps;
        if (delayTime > 0.0f)
        {
            return;
        }

        // 待ち時間待ったら、判定発生
        if (!isCapsule)
        {
            colSphere.enabled = true;
        }
        else
        {
            colCapsule.enabled = true;
        }
        if (shotOwner != null)
        {
            // A Rigidbody that stops moving can fall asleep in the physics engine, and waking it
            // keeps its collider simulated. The object must have a Rigidbody for this call.
            if (shotOwner.mSpeed < 0.0001f)
            {
                gameObject.GetComponent<Rigidbody>().WakeUp();
            }
        }

        // hitTime grows by plain seconds, unlike the frame-based delay and life, and HitInfoUpdate
        // resets it.
        hitTime += deltaTime;

        // 間隔時間を超えたら、当たり判定一瞬停止
        if ( activeInterval > hitTime || ( maxCombo != 0f && hitNum >= maxCombo ) )
        {
            // This switches the collider off again in the same call while the time since the last
            // hit is below the interval, or once hitNum reaches a non-zero maxCombo. The next call
            // re-enables it.
            colSphere.enabled = false;
            colCapsule.enabled = false;
        }

        // 常時発動フラグが立っていたら生存しての当たり判定行動を終了
        if (Utility.tstFLAG(atkCtrl.Flag, AtkCtrl.eFlag.LIFE_FREAM) == false)
        {
            // With the LIFE_FREAM flag set, this countdown is skipped and the call falls through
            // to ColNoActive. Without the flag, the call returns until lifeTime has dropped to
            // about 0.
            bool isEnd = false;
            if (lifeTime > 0.0001f)
            {
                lifeTime -= deltaTime * AppSystem.Instance.fps;
            }
            else
            {
                isEnd = true;
            }
            if ( !isEnd )
            {
                return;
            }
        }

        ColNoActive();
    }

    // 当たり判定消滅
    public void ColNoActive()
    {
        isActive = false;

        colSphere.enabled = false;
        colCapsule.enabled = false;
    }

    // 当たり判定発生(当たったとき)
    // 「ColforGimmickManager.cs」で呼ばれる
    public void HitGimmick()
    {
        if (chrOwner != null)
        {
            chrOwner.ColforGimmickUpdate();
        }

        if (shotOwner != null)
        {
            shotOwner.ColforGimmickUpdate();
        }
    }

    // 当たった時の情報更新
    // 「ColforGimmickManager.cs」で呼ばれる
    public void HitInfoUpdate()
    {
        // This reads atkCtrl, so it must follow one of the Init calls.
        activeInterval = atkCtrl.Interval;
        maxCombo = atkCtrl.MaxCombo;
        hitTime = 0f;
        hitNum++;
    }
}
