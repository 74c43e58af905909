/*
 * Defines small marker objects that a coroutine yields so that whatever drives it can read
 * GetEnumeratorType and react; SaveDataHelper, for example, yields CriticalEnumerator while it
 * waits on a task and finishes with an EndEnumerator holding its result.
 */
using System;

namespace Zenlavan
{
    public abstract class BaseEnumerator
    {
        public enum EnumeratorType
        {
            /// <summary>
            /// None is zero, the default value of an unset EnumeratorType.
            /// </summary>
            None = 0,
            End,
            AddEndAction,
            Critical,
        }

        public abstract EnumeratorType GetEnumeratorType();
    }
  

    public class EndEnumerator : BaseEnumerator
    {
        public EndEnumerator()
        {
        }
        public EndEnumerator(object current)
        {
            this.Current = current;
        }
        public override BaseEnumerator.EnumeratorType GetEnumeratorType()
        {
            return BaseEnumerator.EnumeratorType.End;
        }
        /// <summary>
        /// Carries a coroutine's result: SaveDataHelper passes a bool, a byte array or a
        /// DataContainer here, or null on failure.
        /// </summary>
        public object Current
        {
            get;
            protected set;
        }
    }

  
    public class AddEndActionEnumerator : BaseEnumerator
    {
        public AddEndActionEnumerator(Action action)
        {
            this.Action = action;
        }

        public override BaseEnumerator.EnumeratorType GetEnumeratorType()
        {
            return BaseEnumerator.EnumeratorType.AddEndAction;
        }

        public Action Action
        {
            get;
            protected set;
        }
    }

   
    public class CriticalEnumerator : BaseEnumerator
    {
        public CriticalEnumerator()
        {
        }
        public override BaseEnumerator.EnumeratorType GetEnumeratorType()
        {
            return BaseEnumerator.EnumeratorType.Critical;
        }
    }
}
