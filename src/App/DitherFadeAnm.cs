/*
 * Hides and restores a set of mesh renderers and drives a dither-fade material through a
 * MaterialCtrl. Start collects every MeshRenderer under this object, and LateUpdate reads that
 * array. Renderers stay hidden only while ChangeCulling keeps being called each frame, because
 * LateUpdate clears the hide request every frame and re-enables them once it stops. While the
 * shared IsCutIn flag is set, both ChangeCulling and LateUpdate do nothing. UpdateMaterial applies
 * the current fade rate, and RestoreMat puts the material back to full opacity on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App
{
    public class DitherFadeAnm : MonoBehaviour
    {
        private bool m_IsKeepCulling = false;
        private bool mIsFullCulling = false;

        /// <summary>
        /// Static, so one value governs every instance at once.
        /// </summary>
        public static bool  IsCutIn = false;

        private bool m_IsStarted = false;
        private bool m_IsForceFade = false;
        public bool IsForceFade
        {
            get { return m_IsForceFade; }
            set { m_IsForceFade = value; }
        }

        [SerializeField]
        private float m_DefFadeRate = 1.0f;
        public float DefFadeRate
        {
            get { return m_DefFadeRate; }
            set { m_DefFadeRate = value; }

        }

        // フェードの刻み幅
        private float mFadeDiv = 16f;

        // 現在のレート
        private float m_CurrentFadeRate = 1f;

        private MaterialCtrl mMaterialCtrl;
        private float mTimer = 0.0f;
        private float mTimerCount = 0.0f;
        private int _DitherFade = 0;
        private int _SZWrite = 0;

        // Use this for initialization
        void Start()
        {
            // LateUpdate and ChangeCulling index this array, so they rely on Start having filled
            // it.
            mMeshRenderer = GetComponentsInChildren<MeshRenderer>();
        }

        private bool IsFaded
        {
            // True when the configured default rate is below full (1.0).
            get { return m_DefFadeRate < 1.0f; }
        }

        /// <summary>
        /// Set by ChangeCulling and cleared at the end of every LateUpdate, so it only survives the
        /// frame in which ChangeCulling was called.
        /// </summary>
        private bool mIsDispOff = false;
        /// <summary>
        /// Makes the re-enable in LateUpdate run once per hide rather than every frame.
        /// </summary>
        private bool mIsDispOffSwitch = false;

        // Update is called once per frame
        void LateUpdate()
        {
            if (IsCutIn)
            {

            }
            else
            {
                // This runs on the first LateUpdate with no ChangeCulling call since the last
                // hide, and turns every renderer back on once.
                if (mIsDispOff == false && mIsDispOffSwitch == false)
                {
                    mIsDispOffSwitch = true;
                    for (int i = 0; i < mMeshRenderer.Length; i++)
                    {
                        mMeshRenderer[i].enabled = true;
                    }
                }
                mIsDispOff = false;
            }
        }

        void OnDestroy()
        {
            RestoreMat();
        }

        private float GetFadeParam(float param)
        {
            // Quantises the value down to steps of 1/mFadeDiv: with 16 steps, 0.7 gives
            // floor(11.2) = 11, which returns 0.6875.
            float fval = Mathf.Floor(mFadeDiv * param);
            return fval / mFadeDiv;
        }

        private void UpdateMaterial()
        {
            // The material is woken first so that the property writes below have a target.
            if (mMaterialCtrl.IsActivate == false)
            {
                mMaterialCtrl.wakeMaterial();
            }

            mMaterialCtrl.Clear();
            mMaterialCtrl.SetFloat(_DitherFade, m_CurrentFadeRate);
            mMaterialCtrl.ApplyPropertyBlock();

            // This is written directly rather than through the property block applied above.
            mMaterialCtrl.SetIntNoMpb(_SZWrite, 0);
        }

        public void ChangeCulling()
        {
            if (IsCutIn)
            {

            }
            else
            {
                mIsDispOff = true;
                mIsDispOffSwitch = false;
                for (int i = 0; i < mMeshRenderer.Length; i++)
                {
                    mMeshRenderer[i].enabled = false;
                }
            }
        }

        void RestoreMat()
        {
            // Without a MaterialCtrl there is nothing to restore.
            if (null == mMaterialCtrl)
                return;

            mMaterialCtrl.Clear();
            // Resets the fade to fully opaque and the integer property back to 1, which undoes
            // UpdateMaterial's values before the material is put to sleep.
            mMaterialCtrl.SetFloat(_DitherFade, 1.0f);
            mMaterialCtrl.ApplyPropertyBlock();
            mMaterialCtrl.SetIntNoMpb(_SZWrite, 1);
            mMaterialCtrl.sleepMaterial();
        }

        /// <summary>
        /// Pairs a renderer with the shadow mode it had, so RestoreShadow can put it back.
        /// </summary>
        private class RenderInfo
        {
            public UnityEngine.Rendering.ShadowCastingMode mOrgMode;
            public Renderer mRendarer;
        }

        private List<RenderInfo> mRenderInfo = new List<RenderInfo>();
        private MeshRenderer[] mMeshRenderer;

        void ChangeShadow()
        {
            for (int i = 0; i < mRenderInfo.Count; i++)
            {
                // Leaves each renderer casting shadows but no longer drawing itself.
                mRenderInfo[i].mRendarer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
            }
        }

        void RestoreShadow()
        {
            for (int i = 0; i < mRenderInfo.Count; i++)
            {
                mRenderInfo[i].mRendarer.shadowCastingMode = mRenderInfo[i].mOrgMode;
            }
        }

    }
}
