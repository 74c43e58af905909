/*
 * Sphere and capsule hit shapes are stored as local offsets attached to character joints, and
 * their world-space positions are recomputed from the parent's transforms on each Update. Static
 * tests then compare the cached positions: sphere–sphere, capsule–capsule and sphere–capsule. Each
 * test fills a HIT_RESULT with a contact point, a direction and an overlap depth. Update must run
 * on both shapes before a check, because the checks read only mWPos, mWPosS and mWPosE and never
 * read the offsets. When AppSystem.Instance.bColZposOff is set, every updated position has z
 * forced to 0, so the tests work in the XY plane.
 */
using UnityEngine;

public class Collision
{
    [System.Serializable]
    public class HIT_SPHERE
    {
        /// <summary>
        /// ofs is expressed in the space of the chosen joint, or of the parent object when joint is
        /// J_NULL or the joint cannot be found.
        /// </summary>
        public Vector3 ofs = Vector3.zero;
        public float radius = 1.0f;
        public ChrDefine.eJoint joint = ChrDefine.eJoint.J_NULL;

        public HIT_SPHERE() { }

        public HIT_SPHERE(Vector3 setOfs, float setRadius, ChrDefine.eJoint setJoint)
        {
            this.ofs = setOfs;
            this.radius = setRadius;
            this.joint = setJoint;
        }
    }

    [System.Serializable]
    public class HIT_CAPSULE
    {
        public Vector3 ofsS = Vector3.zero;
        public Vector3 ofsE = Vector3.zero;
        public float radius = 1.0f;
        public ChrDefine.eJoint jointS = ChrDefine.eJoint.J_NULL;
        public ChrDefine.eJoint jointE = ChrDefine.eJoint.J_NULL;

        public HIT_CAPSULE() { }

        public HIT_CAPSULE(Vector3 setOfsS, Vector3 setOfsE, float setRadius, ChrDefine.eJoint setJointS, ChrDefine.eJoint setJointE)
        {
            this.ofsS = setOfsS;
            this.ofsE = setOfsE;
            this.radius = setRadius;
            this.jointS = setJointS;
            this.jointE = setJointE;
        }
    }

    public class GeomSphere : HIT_SPHERE
    {
        /// <summary>
        /// mWPos holds the world position from the latest Update, and mWPosOld holds the one from
        /// the Update before it.
        /// </summary>
        new public Vector3 mWPos;
        new public Vector3 mWPosOld;
        public GameObject mParent;
        /// <summary>
        /// This is a cached joint path relative to mParent, filled by setData; an empty string
        /// means the parent's own transform is used.
        /// </summary>
        public string mJointPath;

        //コンストラクタ
        public GeomSphere(GameObject parent)
        {
            // The base field initialisers leave ofs at zero, radius at 1 and joint at J_NULL, so
            // this shape sits at the parent's origin until setData is called.
            mParent = parent;
            mWPos = Vector3.zero;
            mWPosOld = Vector3.zero;
            mJointPath = string.Empty;
        }

        //コンストラクタ
        public GeomSphere(HIT_SPHERE sphere, GameObject parent)
        {
            mParent = parent;
            this.setData(sphere);
        }

        // キャラごとのデータセット
        public void setData(HIT_SPHERE sphere)
        {
            this.ofs = sphere.ofs;
            this.radius = sphere.radius;
            this.joint = sphere.joint;
            if (this.joint != ChrDefine.eJoint.J_NULL)
            {
                // Only the path string is kept; the Transform is looked up again on every Update.
                mJointPath = ChrDefine.JointTbl(this.joint).jpath;
            }
            else
            {
                mJointPath = string.Empty;
            }
        }

        // 本体変換(アニメ動いてるかも)
        new public void Update()
        {
            // With no parent the identity matrix is used, so ofs is treated directly as a world
            // position.
            Matrix4x4 offset = Matrix4x4.identity;
            if (mParent != null)
            {
                if (!mJointPath.Equals(string.Empty))
                {
                    // ジョイントパスから大本ジョイントTransform取得
                    Transform joint = mParent.transform.Find(mJointPath);
                    if (joint != null)
                    {
                        // ジョイント位置から乗算
                        offset = joint.localToWorldMatrix;
                    }
                    else
                    {
                        // ジョイントがなければ親オブジェクトの位置
                        offset = mParent.transform.localToWorldMatrix;
                    }
                }
                else
                {
                    offset = mParent.transform.localToWorldMatrix;
                }
            }

            // 位置情報更新
            mWPosOld = mWPos;
            // MultiplyPoint applies the joint's translation, rotation and scale to the offset. For
            // example, a joint at (0,1,0) with no rotation and unit scale, and an ofs of
            // (0,0.5,0), gives (0,1.5,0). The radius is not scaled.
            mWPos = offset.MultiplyPoint(this.ofs);  // ローカル変位とワールド変換位置の合成

            if (AppSystem.Instance.bColZposOff == true)
            {
                mWPos.z = 0.0f;
            }
        }

        // 中身確認用デバッグ
        public void debugDraw(Color c)
        {
        }
    }

    /// <summary>
    /// This works like GeomSphere, but each end resolves its own joint, and both joint paths are
    /// looked up in the table on every Update instead of being cached.
    /// </summary>
    public class GeomCapsule : HIT_CAPSULE
    {
        public Vector3 mWPosS;
        public Vector3 mWPosE;
        public GameObject mParent;

        //コンストラクタ
        public GeomCapsule(GameObject parent)
        {
            mWPosS = Vector3.zero;
            mWPosE = Vector3.zero;
            mParent = parent;
        }

        //コンストラクタ
        public GeomCapsule(HIT_CAPSULE capsule, GameObject parent)
        {
            mParent = parent;
            this.setData(capsule);
        }

        // キャラごとのデータセット
        public void setData(HIT_CAPSULE capsule)
        {
            this.ofsS = capsule.ofsS;
            this.ofsE = capsule.ofsE;
            this.radius = capsule.radius;
            this.jointS = capsule.jointS;
            this.jointE = capsule.jointE;
        }

        // 本体変換(アニメ動いてるかも)
        new public void Update()
        {
            Matrix4x4 offsetS = Matrix4x4.identity;
            Matrix4x4 offsetE = Matrix4x4.identity;
            if (mParent != null)
            {
                if (this.jointS != ChrDefine.eJoint.J_NULL)
                {
                    // ジョイント位置から乗算
                    Transform jS = mParent.transform.Find(ChrDefine.JointTbl(this.jointS).jpath);
                    // If the joint is missing, the parent transform is used instead, so the end
                    // still follows the object.
                    offsetS = (jS != null) ? jS.localToWorldMatrix : mParent.transform.localToWorldMatrix;
                }
                else
                {
                    offsetS = mParent.transform.localToWorldMatrix;
                }

                if (this.jointE != ChrDefine.eJoint.J_NULL)
                {
                    // ジョイント位置から乗算
                    Transform jE = mParent.transform.Find(ChrDefine.JointTbl(this.jointE).jpath);
                    offsetE = (jE != null) ? jE.localToWorldMatrix : mParent.transform.localToWorldMatrix;
                }
                else
                {
                    offsetE = mParent.transform.localToWorldMatrix;
                }
            }

            // 位置情報更新
            mWPosS = offsetS.MultiplyPoint(this.ofsS);  // ローカル変位とワールド変換位置の合成
            mWPosE = offsetE.MultiplyPoint(this.ofsE);  // ローカル変位とワールド変換位置の合成

            if (AppSystem.Instance.bColZposOff == true)
            {
                // Both ends are flattened together so the capsule stays in the XY plane.
                mWPosS.z = mWPosE.z = 0.0f;
            }
        }

        // 中身確認用デバッグ
        public void debugDraw(Color c)
        {
        }
    }

    [System.Serializable]
    public struct HIT_RESULT
    {
        public Vector3 pos;  //接触点
        public Vector3 way;  //接触点から抜ける方向
        public float hitRange;    //移動量
    }

    // 球と球の当たり判定
    static public bool CheckSphere(ref HIT_RESULT ret, GeomSphere aS, GeomSphere bS)
    {
        // The test only reads cached world positions, so both spheres must already have been
        // updated this frame.
        Vector3 aS_wp = aS.mWPos;
        Vector3 bS_wp = bS.mWPos;

        // 方向ベクトル
        Vector3 vec = aS_wp - bS_wp;
        float dis = vec.magnitude;

        // 均等に移動できるように考える
        float limit = aS.radius + bS.radius;    // 限界
        // Touching exactly (dis equal to limit) still counts as a hit, with hitRange 0.
        if (dis > limit)
        {
            return false;
        }

        // 接触計算
        ret.hitRange = limit - dis;                 // 後ろにどれだけ下がればいいか
        // If the centres coincide, normalized returns zero, so way and the offset below become
        // zero and pos equals a's centre.
        ret.way = vec.normalized;

        // 中間地点
        vec = ret.way * (-aS.radius + (ret.hitRange * 0.5f));
        // Continuing the example: way is (-1,0,0), so pos = (0,0,0) + (-1,0,0)·(-0.75) =
        // (0.75,0,0). This is the middle of the overlap between b's surface at 0.5 and a's surface
        // at 1.
        ret.pos = aS_wp + vec;

        // After the flip, way points from a's centre toward b's, giving (1,0,0) in the example.
        ret.way = ret.way * -1.0f;

        return true;
    }

    // カプセルとカプセルの判定
    static public bool CheckCapsule(ref HIT_RESULT ret, GeomCapsule aC, GeomCapsule bC)
    {
        Vector3 aC_s = aC.mWPosS;
        Vector3 aC_e = aC.mWPosE;
        Vector3 bC_s = bC.mWPosS;
        Vector3 bC_e = bC.mWPosE;
        Vector3 VecA, VecB, C;
        float aR, bR;
        float S, T;

        // ０だとゼロ割する、もしくはnormalize出来なくることがある
        if (aC.radius < 0.0001f)
        {
            aR = 0.0001f;
        }
        else
        {
            aR = aC.radius;
        }
        if (bC.radius < 0.0001f)
        {
            bR = 0.0001f;
        }
        else
        {
            bR = bC.radius;
        }

        // ２球間の距離と最短距離を算出

        VecA = aC_e - aC_s;         // aのベクトル（向き）
        Vector3 vecAn = VecA.normalized;
        VecB = bC_e - bC_s;         // bのベクトル（向き）
        Vector3 SUBA_B = aC_s - bC_s;

        // This finds the closest points between two segments. a and b are the squared lengths, e =
        // B·(As−Bs), c = A·(As−Bs) and d = A·B. S is the parameter on A and T the parameter on B,
        // both within [0,1].
        float a = Vector3.Dot(VecA, VecA);
        float b = Vector3.Dot(VecB, VecB);
        float e = Vector3.Dot(VecB, SUBA_B);

        Vector3 aP, bP;

        // If both segments have collapsed to points, both start points are compared. If only A has
        // collapsed, T is the projection of A's point onto B.
        if (a <= 0.0001f && b <= 0.0001f)
        {
            S = T = 0;
        }
        else if (a <= 0.0001f)
        {
            S = 0f;
            T = e / b;
            T = Mathf.Clamp(T, 0f, 1f);
        }
        else
        {
            float c = Vector3.Dot(VecA, SUBA_B);
            if (b <= 0.0001f)
            {
                T = 0;
                S = Mathf.Clamp(-c / a, 0f, 1f);
            }
            else
            {
                float d = Vector3.Dot(VecA, VecB);
                float f = a * b - d * d;
                // f is zero when the segments are parallel; S is then fixed at 0 and T follows
                // from it.
                if (f != 0)
                {
                    S = Mathf.Clamp((d * e - c * b) / f, 0f, 1f);
                }
                else
                {
                    S = 0f;
                }
                // Example: A runs (0,0,0)→(2,0,0) and B runs (1,1,0)→(1,3,0). This gives a=b=4,
                // c=e=−2, d=0 and f=16, so S=0.5 and T=−0.5. T is clamped to 0 and S is recomputed
                // as 0.5.
                T = (d * S + e) / b;

                // Tがマイナスだったら線分外
                if (T < 0)
                {
                    T = 0;      // 0にクランプ
                    S = Mathf.Clamp(-c / a, 0f, 1f);
                }
                else if (T > 1)
                {
                    T = 1;      // 1にクランプ
                    S = Mathf.Clamp((d - c) / a, 0f, 1f);
                }
            }
        }

        // aPは線分AB上の最近接点 ベクトル
        Vector3 vec;
        vec = VecA * S;
        aP = aC_s + vec;
        // bPは線分CD上の最近接点 ベクトル  
        vec = VecB * T;
        bP = bC_s + vec;
        // pos is the midpoint of the closest points. It is written even when the function returns
        // false, so ret changes on a miss too.
        ret.pos = Vector3.Lerp(aP, bP, 0.5f);
        vec = aP - bP;    // 最短ベクトル
        // This is the distance between the closest points, which is then subtracted from the
        // summed radii.
        float s = Mathf.Sqrt(Vector3.Dot(vec, vec)); // 最短距離

        // In the example, aP=(1,0,0) and bP=(1,1,0), so s is 1. With radii of 0.5 each, hitRange
        // is 0, which counts as a hit.
        ret.hitRange = (aR + bR) - s;

        // 戻りベクトル設定
        if (ret.hitRange + 0.0001f >= aR + bR)
        {
            ret.way = vecAn;   // 反発ベクトルを返す
        }
        else
        {
            // way points from a's closest point toward b's: (0,1,0) in the example, the same sense
            // as CheckSphere.
            ret.way = vec * -1.0f;

            if (ret.way.magnitude < 0.0001f)
            {
                ret.way = Vector3.up;
            }
            else
            {
                ret.way = ret.way.normalized;
            }
        }

        if (ret.hitRange >= 0)
        {
            return true;
        }

        return false;
    }

    // 線分Lineと点Posを含む面の法線Retを求める
    static public bool VEC_LineVertical(ref Vector3 Ret, Vector3 VLS, Vector3 VLE, Vector3 Pos)
    {
        // The cross product is normal to the plane containing the line and Pos. Its length is
        // |A||B|sinθ and it is not normalised. The function returns false, leaving Ret unchanged,
        // when Pos lies on the line or the line has zero length.
        Vector3 A = VLE - VLS;
        Vector3 B = Pos - VLS;
        Vector3 C = Vector3.Cross(A, B);
        if (C.magnitude < 0.0001f)
        {
            return false;
        }
        Ret = C;
        return true;
    }

    // 球とカプセルの当たり判定
    static public bool CheckSphereCapsule(ref HIT_RESULT ret, GeomSphere aS, GeomCapsule bC)
    {
        Vector3 vs, ve;
        Vector3 ssc;
        vs = bC.mWPosS;
        ve = bC.mWPosE;
        Vector3 svs, sve, evs;
        float a, b, c, d;
        float len, t;
        // upper is the combined radius, which is the largest centre-to-axis distance that still
        // counts as contact.
        float upper = aS.radius + bC.radius;
        svs = aS.mWPos - ve;
        sve = ve - vs;

        // カプセルが球で指定されてしまっている
        if (sve.magnitude < 0.0001f)
        {
            // A zero-length capsule becomes a temporary sphere at its start point. Its mWPos is
            // set directly and Update is never called, so its offset plays no part.
            GeomSphere bCtoS = new GeomSphere(bC.mParent);
            bCtoS.mWPos = bC.mWPosS;
            bCtoS.radius = bC.radius;
            return CheckSphere(ref ret, aS, bCtoS);
        }

        // The tests run in order: distance to the end, then distance to the start, then the
        // perpendicular distance. len keeps the value of the first test that passes, so it is not
        // always the smallest of the three.
        len = svs.magnitude;
        if (len > upper)
        {    // 最短距離を垂線で合わせる
            svs = aS.mWPos - vs;
            len = svs.magnitude;
            if (len > upper)
            {
                if (sve.magnitude < 0.0001f)
                {    // ゼロは除外
                    return false;
                }
                t = Vector3.Dot(svs, sve);
                len = sve.sqrMagnitude;
                // A miss is reported when the projection of the centre falls outside the open
                // segment, because both end distances already exceeded upper.
                if (!(0 < t) || !(t < len))
                {
                    return false;
                }
                t /= len;
                ssc = sve * t;
                // ssc runs from the sphere centre to the foot of the perpendicular on the axis.
                ssc += vs - aS.mWPos;
                len = ssc.magnitude;
                if (len > upper)
                {
                    return false;
                }
            }
        }

        // This is never negative, because every path that reaches it has len ≤ upper.
        ret.hitRange = upper - len;

        if (VEC_LineVertical(ref svs, vs, ve, aS.mWPos))
        {    // カプセルの垂線を算出
            svs.Normalize();
            sve = vs - aS.mWPos;
            len = Vector3.Dot(svs, sve);                // カプセルの最短距離
            svs *= bC.radius * (len / (aS.radius + bC.radius)); // その比率
            vs -= svs;
            ve -= svs;
        }

        // The sphere's squared radius, for the quadratic below.
        upper = aS.radius * aS.radius;  // 一番近い球がどっち？
        svs = vs - aS.mWPos;
        sve = ve - vs;
        t = Vector3.Dot(svs, sve);
        // The ray starts at vs and aims back along the axis when the axis points away from the
        // sphere.
        if (t >= 0)
        {
            sve = vs - ve;
        }
        else
        {
            sve = ve - vs;
        }

        if (sve.magnitude < 0.0001f)
        {
            ret.pos = vs;
            ret.way = ret.pos - aS.mWPos;
            if (ret.way.magnitude < 0.0001f)
            {
                ret.way = Vector3.up;
            }
            else
            {
                ret.way.Normalize();
            }
        }
        else
        {
            sve.Normalize();
            a = sve.x * sve.x + sve.y * sve.y + sve.z * sve.z;
            b = 2 * (svs.x * sve.x + svs.y * sve.y + svs.z * sve.z);
            c = svs.x * svs.x + svs.y * svs.y + svs.z * svs.z - upper;

            // sve is a unit vector, so a is 1. Taking the absolute value avoids the square root of
            // a negative number when the ray misses the sphere.
            d = Mathf.Abs(b * b - 4 * a * c);
            if (Mathf.Abs(d) < 0.0001f)
            {
                d = 0;
            }
            else
            {
                d = Mathf.Sqrt(d);
            }
            // Example: sphere at the origin with radius 1, vs=(2,0,0) and ve=(4,0,0). The ray
            // direction becomes (−1,0,0), b=−4, c=3 and d=2, so t=1. pos is then (1,0,0) on the
            // sphere surface, and way is (1,0,0).
            t = (-b - d) / (2 * a);
            svs = sve * t;
            ret.pos = vs + svs;
            ret.way = ret.pos - aS.mWPos;
            if (ret.way.magnitude < 0.0001f)
            {
                // If pos lands on the sphere centre, the capsule axis is used as the direction.
                ret.way = ve - vs;
                ret.way.Normalize();
            }
            else
            {
                ret.way.Normalize();
            }
        }

        // Every path past the distance tests reports a hit; a miss is only ever returned by the
        // early exits.
        return true;
    }
}
