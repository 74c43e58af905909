/*
 * Tracks objects through weak references, so being tracked never keeps an object from being
 * collected. Associate stores a new WeakReference and returns it, and the caller keeps that handle
 * to pass to Unassociate, because the set matches entries by that reference instance.
 * CheckAssociate prunes entries whose targets are gone and reports whether any tracked object is
 * still alive.
 */
using System;
using System.Collections.Generic;

namespace Zenlavan
{
    public class AssociateObject
    {
        private HashSet<WeakReference> _objects = new HashSet<WeakReference>();
        public HashSet<WeakReference> Objects { get { return this._objects; } }

        public WeakReference Associate(object obj)
        {
            var reference = new WeakReference(obj);
            if (this._objects.Add(reference))
            {
                return reference;
            }
            return null;
        }

        public bool Unassociate(WeakReference reference)
        {
            return this._objects.Remove(reference);
        }

        /// <summary>
        /// Dead entries are gathered first and removed afterwards, because removing from a HashSet
        /// while enumerating it throws. Returns false once no tracked object survives.
        /// </summary>
        public bool CheckAssociate()
        {
            LinkedList<WeakReference> removeList = null;
            foreach (var reference in this._objects)
            {
                if (false == reference.IsAlive)
                {
                    if (null == removeList)
                    {
                        removeList = new LinkedList<WeakReference>();
                    }
                    removeList.AddLast(reference);
                }
            }
            if (null != removeList)
            {
                foreach (var reference in removeList)
                {
                    this._objects.Remove(reference);
                }
            }

            return (0 < this._objects.Count);
        }
    }
}
