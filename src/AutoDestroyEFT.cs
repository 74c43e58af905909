/*
 * Destroys a particle effect object on its own. Each Update first removes it when
 * isAnmChangeDestory is set and the owner's current animation number differs from anmNo. It then
 * removes the object, or its parent, once the non-looping system has emptied.
 */
using UnityEngine;

public class AutoDestroyEFT : MonoBehaviour
{
        public ParticleSystem myParticleSystem;
        private float timer;
        public bool isAnmChangeDestory;
        public CharacterCore owner = null;
        public AnimBase.eANIMNO  anmNo = AnimBase.eANIMNO.NONE;

        public bool isParentDestroy = true;

        void Awake()
        {
            myParticleSystem = GetComponent<ParticleSystem>();
        }

        void Update()
        {
            if (isAnmChangeDestory)
            {
                if (owner != null && anmNo != owner.mCurrentAnim.getAnimNo())
                {
					//<!爆発とかで出て独り歩きして欲しいので、親オブジェクトで消すのはやめよう
                    myParticleSystem.Clear();
                    Destroy(gameObject);
				}
            }

            // The timer is raised by AppFrame only after this test, so the first pass compares
            // against 0. With isParentDestroy and a parent present, the whole parent object is
            // removed instead of this one.
            if (myParticleSystem != null && myParticleSystem.particleCount == 0 && timer >= myParticleSystem.startLifetime && !myParticleSystem.loop)
            {
                if (gameObject.transform.parent != null && isParentDestroy)
                {
                    Destroy(gameObject.transform.parent.gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            timer += App.LocalSystem<AppSystem>.Instance.AppFrame;
        }

}
