/*
 * Runs a subclass's one-time setup through initializeObject, either from Unity's Awake or from an
 * earlier explicit CallInitialize.
 */
using UnityEngine;

namespace Zenlavan
{
    public abstract class InitializedObjectSealedBase : MonoBehaviour
    {
        protected virtual void Awake() { }
    }


    public abstract class InitializedObjectBase : InitializedObjectSealedBase
    {
        public bool IsInitialized { get { return (this._initialized); } }

        private bool _initialized = false;

        public void CallInitialize()
        {
            if (this._initialized)
            {
                return;
            }
            // The flag is set before initializeObject runs, so a nested CallInitialize from inside
            // it returns at once.
            this._initialized = true;

            this.initializeObject();
        }

        protected virtual void initializeObject()
        {
        }

        /// <summary>
        /// Sealed so that subclasses put their setup in initializeObject; an Awake after an
        /// explicit CallInitialize does nothing.
        /// </summary>
        protected sealed override void Awake()
        {
            this.CallInitialize();
        }
    }
}
