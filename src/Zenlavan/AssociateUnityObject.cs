/*
 * Holds strong references to Unity objects and, on each CheckAssociate, drops the ones that have
 * been destroyed, reporting whether any remain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlavan
{
    public class AssociateUnityObject
    {
        private HashSet<UnityEngine.Object> _objects = new HashSet<UnityEngine.Object>(new UnityObjectEqualityComparer());
        private LinkedList<UnityEngine.Object> _removeList = new LinkedList<UnityEngine.Object>();
        public HashSet<UnityEngine.Object> Objects { get { return (this._objects); } }

        public bool Associate(UnityEngine.Object obj)
        {
            return (this._objects.Add(obj));
        }

        public bool Unassociate(UnityEngine.Object obj)
        {
            return (this._objects.Remove(obj));
        }

        public bool CheckAssociate()
        {
            foreach (var obj in this._objects)
            {
                // Unity overloads == so that a destroyed object compares equal to null, even
                // though the reference is still in the set.
                if (null == obj)
                {
                    this._removeList.AddLast(obj);
                }
            }
            // Removal waits until enumeration ends, since changing a HashSet mid-foreach throws.
            // The reused list is cleared after every pass.
            foreach (var o in this._removeList)
            {
                this._objects.Remove(o);
            }
            this._removeList.Clear();

            return (0 < this._objects.Count);
        }
    }
}
