using System.Collections;
using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// A dialog: StartDisplay plays the open animation, Finish the close one, then the dialog is
	/// destroyed. Events reach the owner through the callback; callbackFilterFlag holds a bit
	/// (1 &lt;&lt; type) for each callback type that passes.
	/// </summary>
	public class DialogBase : UIPartsRoot
	{
		public enum Status
		{
			Idle,
			Display,
			Opening = Display,
			Shown = Display,
			Finished,
			Destroyed,
		}

		public enum AnimationState
		{
			Stop,
			Open,
			Close,
		}

		public enum CallbackType
		{
			Action = 1,
			OK = Action,
			POSITIVE = Action,
			Canceled,
			Closed,
			LongPress,
			Return,
			Cancel = Closed,
			Error,
		}

		public delegate object Callback(DialogBase dialog, CallbackType type, object[] cbParams);

		public Status NowStatus { get; set; }
		public AnimationState animationState { get; set; }
		public float AnimationDuration { get; set; }
		public bool IsCancelable = true;
		public bool isCanceled;
		/// <summary>Plays the close animation even when the dialog is inactive.</summary>
		public bool IsInactiveEndDisplayAnimation;

		// By default a dialog's buttons and long presses reach the owner; those who want its close or cancel ask for them
		public int callbackFilterFlag = (1 << (int)CallbackType.Action) | (1 << (int)CallbackType.LongPress);
		protected EnhancedEnumerator coroutine;
		private Callback _callback;
		private object[] _callbackParams;

		/// <summary>
		/// cbParams go to the callback when an event brings none.
		/// </summary>
		public void SetCallback(Callback callback, object[] cbParams = null)
		{
			_callback = callback;
			_callbackParams = cbParams;
		}

		/// <summary>0 lets every callback type pass.</summary>
		public void SetCallbackFilter(int flag)
		{
			callbackFilterFlag = flag;
		}

		public void SetCallbackFilter(CallbackType type)
		{
			callbackFilterFlag = 1 << (int)type;
		}

		public object InvokeCallback(CallbackType type, params object[] cbParams)
		{
			if (_callback == null) return null;
			if (0 != callbackFilterFlag && 0 == (callbackFilterFlag & (1 << (int)type))) return null;
			return _callback(this, type, (cbParams != null && 0 < cbParams.Length) ? cbParams : _callbackParams);
		}

		public bool IsFinishState()
		{
			return Status.Finished <= NowStatus;
		}

		public virtual void StartDisplay()
		{
			if (Status.Idle != NowStatus) return;
			gameObject.SetActive(true);
			NowStatus = Status.Display;
			animationState = AnimationState.Open;
			coroutine = startDisplayProc(AnimationDuration).AsEnhanced();
		}

		public virtual void Finish()
		{
			if (Status.Display < NowStatus) return;
			NowStatus = Status.Finished;
			animationState = AnimationState.Close;
			SingletonGO<UIManager>.GetInstance().SetDialogListLast(this);
			coroutine = endDisplayProc(AnimationDuration, true).AsEnhanced();
		}

		public virtual void Cancel()
		{
			if (!IsCancelable || IsFinishState()) return;
			isCanceled = true;
			InvokeCallback(CallbackType.Canceled);
			Finish();
		}

		protected virtual IEnumerator startDisplayAnimation(float duration)
		{
			yield break;
		}

		protected virtual IEnumerator endDisplayAnimation(float duration)
		{
			yield break;
		}

		protected virtual IEnumerator startDisplayProc(float duration)
		{
			EnhancedEnumerator proc = startDisplayAnimation(duration).AsEnhanced();
			while (proc.MoveNext()) yield return null;
			if (AnimationState.Open == animationState) animationState = AnimationState.Stop;
			yield return new EndEnumerator(proc.Current);
		}

		protected virtual IEnumerator endDisplayProc(float duration, bool endWithDestroy)
		{
			object result = null;
			if (gameObject.activeSelf || IsInactiveEndDisplayAnimation)
			{
				EnhancedEnumerator proc = endDisplayAnimation(duration).AsEnhanced();
				while (proc.MoveNext()) yield return null;
				result = proc.Current;
			}
			animationState = AnimationState.Stop;
			InvokeCallback(CallbackType.Closed);
			if (endWithDestroy)
			{
				NowStatus = Status.Destroyed;
				Destroy(gameObject);
			}
			else
			{
				NowStatus = Status.Idle;
				gameObject.SetActive(false);
			}
			yield return new EndEnumerator(result);
		}

		/// <summary>
		/// Steps the display coroutine once a frame.
		/// </summary>
		protected void Update()
		{
			if (coroutine != null && !coroutine.MoveNext()) coroutine = null;
		}
	}
}
