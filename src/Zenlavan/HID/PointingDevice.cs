using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlavan.HID
{
	/// <summary>
	/// Pointing device.
	/// </summary>
	public abstract class PointingDevice : HIDBase 
	{
		protected enum EventObserverKind
		{
			Global,				/// < インスタンス全体で受け取る場合
			Local				/// < objectに触れた時のみ、処理をとる場合
		}

		protected struct EventObserverInfo
		{
			public IPointEvent	target;
		}

		protected Camera									_camera;
		protected bool										_isEventLock;

		protected PinchInfo									_pinchInfo;

		/// <summary>
		/// Time left during which notifyEvent delivers nothing; it counts down by dt and stops at
		/// 0.
		/// </summary>
		private float										_invalidCount;

		private	EventObserverInfo[]							_eventObserver;
		/// <summary>
		/// A release counts as a click only if held under this many seconds and never dragged.
		/// </summary>
		private const float CLICK_TIME						= 0.5f;
		private const float INVALID_TIME					= 0.3f;

		protected List<PointInfo>							_points		= new List<PointInfo>();

		/// <summary>
		/// Initializes a new instance of the <see cref="Zenlavan.HID.PointingDevice"/> class.
		/// </summary>
		protected PointingDevice()
		{
			
		}

		/// <summary>
		/// 指さされている数を取得する
		/// </summary>
		/// <returns>指の数</returns>
		public int GetInputCount()
		{
			return _points.Count;
		}

		/// <summary>
		/// Gets the input position.
		/// </summary>
		/// <returns>The input position.</returns>
		/// <param name="index">Index.</param>
		/// <param name="coordinate">座標空間の取得</param>
		public Vector3 GetInputPos(int index, Transform coordinate = null)
		{
			// Out-of-range index gives a NaN vector, so callers should test for NaN instead of
			// catching.
			if (0 > index || _points.Count <= index)
			{
				DebugLog.PrintErrorZenlavan("GetInputPos out of range:{0}", index);
				return new Vector3(float.NaN, float.NaN, float.NaN);
			}

			// With a perspective camera the depth is set to the near clip distance, so the world point
			// lies on the near plane.
			Vector3	screenPos	= _points[index].currentPos;
			if (!_camera.orthographic)
				screenPos.z		= _camera.nearClipPlane;
			Vector3	ret		= _camera.ScreenToWorldPoint(screenPos);
			if (null != coordinate)
				ret			= coordinate.InverseTransformPoint(ret);

			return ret;
		}

		/// <summary>
		/// Gets the pinch distance.
		/// </summary>
		/// <returns>The pinch distance.</returns>
		public float GetPinchDistance()
		{
			// Returns 0 unless a pinch is active; callers cannot tell "no pinch" from a zero
			// distance.
			if (_pinchInfo.state != PinchState.Doing)
				return 0.0f;

			return _pinchInfo.distance;
		}

		/// <summary>
		/// Gets the pointers.
		/// </summary>
		/// <returns>The pointers.</returns>
		public PointInfo[] GetPointers()
		{
			return _points.ToArray();
		}

		/// <summary>
		/// Gets or sets the camera.
		/// </summary>
		/// <value>The camera.</value>
		public Camera Camera 
		{
			get { return _camera; }
			set { _camera = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is enable raycast all.
		/// </summary>
		/// <value><c>true</c> if this instance is enable raycast all; otherwise, <c>false</c>.</value>
		public bool IsEnableRaycastAll 
		{
			get;
			set;
		}

		/// <summary>
		/// Sets the event observer.
		/// </summary>
		/// <param name="observer">Observer.</param>
		public IPointEvent SetEventObserver (IPointEvent observer)
		{
			return setEventObserver (EventObserverKind.Local, observer);
		}
		
		/// <summary>
		/// Sets the global event observer.
		/// </summary>
		/// <returns>The global event observer.</returns>
		/// <param name="observer">Observer.</param>
		public IPointEvent SetGlobalEventObserver (IPointEvent observer)
		{
			return setEventObserver (EventObserverKind.Global, observer);
		}

		/// <summary>
		/// Initialize the specified arg.
		/// </summary>
		/// <param name="arg">Argument.</param>
		public override void Initialize (object arg)
		{
			_pinchInfo.state				= PinchState.None;
			_pinchInfo.distance				= 0.0f;
			_pinchInfo.initialDistance		= 0.0f;


			// arg must be a Camera; with anything else _camera is null and Update does nothing.
			_camera							= arg as Camera;

			// One observer slot per kind, indexed by the enum's integer value.
			int kindCount					= System.Enum.GetValues(typeof(EventObserverKind)).Length;
			_eventObserver					= new EventObserverInfo[kindCount];

			for(int i=0; i<kindCount; ++i)
				_eventObserver[i].target		= null;
		}

		/// <summary>
		/// Update the specified dt.
		/// </summary>
		/// <param name="dt">D.</param>
		public override void Update (float dt)
		{
			// End is visible for only one frame, from when it is set until the next Update.
			if (_pinchInfo.state == PinchState.End)
				_pinchInfo.state			= PinchState.None;

			if (null == _camera)
				return;

			// Press time is added before this frame's points are read, so a press that begins this
			// frame resets it to 0 afterwards.
			foreach (var pinfo in _points) {
				pinfo.pressedTime			+= (pinfo.pressed) ? dt : 0.0f;
			}

			if (0.0f < _invalidCount)
				_invalidCount				= Mathf.Max(_invalidCount - dt, 0.0f);

			preprocess();
			process ();
			postprocess();
		}

		/// <summary>
		/// Preprocess this instance.
		/// </summary>
		protected virtual void preprocess()
		{
		}

		/// <summary>
		/// Process this instance.
		/// </summary>
		protected virtual void process ()
		{
			int cullingMask					= _camera.cullingMask;
			float rayDistance				= _camera.farClipPlane - _camera.nearClipPlane;

			int count						= getPointingCount();
			// The lock is reset every frame; once a handler returns true, no further event is
			// delivered that frame, for any pointer.
			_isEventLock					= false;
			for (int i=0; i<count; ++i)
			{
				var pinfo					= updatePoint(i);
				var ray						= _camera.ScreenPointToRay(pinfo.currentPos);

				// On first 
				// 触れてからドラック開始地点までの座標を検出する
				// デバイスより取得した無機質な座標を、ワールド座標へと変換を行っている。
				if (pinfo.began && raycast (ref ray, rayDistance, cullingMask, pinfo))
					notifyEvent(pinfo, PointEvent.PressFirst);

				if (pinfo.pressed) {
					// Hit data persists on the PointInfo; a raycast that hits nothing leaves the
					// previous hitObject.
					raycast (ref ray, rayDistance, cullingMask, pinfo);
					if (pinfo.dragStarted && pinfo.currentDelta.magnitude > 0f)
						notifyEvent (pinfo, PointEvent.Drag);
					else
						notifyEvent (pinfo, PointEvent.Pressed);
				}

				if (pinfo.ended)
				{
					// Click is sent before Release, so the observer sees both in that order.
					if (pinfo.dragStarted == false && pinfo.pressedTime < CLICK_TIME) {
						notifyEvent (pinfo, PointEvent.Click);
					}

					// On up
					notifyEvent(pinfo, PointEvent.Release);
					// Removing the point while iterating by index is safe only because the count
					// was read before the loop and updatePoint looks points up by id.
					removePointInfo(pinfo.PointId);
				}
			} // end for
		}

		/// <summary>
		/// Postprocess this instance.
		/// </summary>
		protected virtual void postprocess()
		{
		}

		protected IPointEvent setEventObserver (EventObserverKind kind, IPointEvent observer)
		{
			// Returns the previous observer of that kind so the caller can put it back.
			var たれ流し					= _eventObserver[(int)kind].target;
			_eventObserver[(int)kind].target			= observer;

			return たれ流し;
		}

		/// <summary>
		/// Gets the point info.
		/// </summary>
		/// <returns>The point info.</returns>
		/// <param name="pid">Pid.</param>
		protected PointInfo getPointInfo(int pid)
		{
			// Creates the record on first use, so any id queried is added to the list.
			var pinfo = _points.Find (pi => pi.PointId == pid);
			if (pinfo == null)
			{
				pinfo = new PointInfo (pid);
				_points.Add(pinfo);
			}

			return pinfo;
		}

		/// <summary>
		/// Removes the point info.
		/// </summary>
		/// <param name="pid">Pid.</param>
		protected void removePointInfo(int pid)
		{
			var pinfo = _points.Find (pi => pi.PointId == pid);
			if (pinfo != null)
				_points.Remove(pinfo);
		}

		protected void removePointInfo(PointInfo pi)
		{
			if (_points.Contains(pi))
				_points.Remove(pi);
		}

		protected abstract int getPointingCount();

		protected abstract PointInfo updatePoint(int index);

		/// <summary>
		/// Notifies the event.
		/// </summary>
		/// <returns><c>true</c>, if event was notifyed, <c>false</c> otherwise.</returns>
		/// <param name="pi">Pi.</param>
		/// <param name="kind">Kind.</param>
		protected virtual bool notifyEvent(PointInfo pi, PointEvent kind)
		{
			if (_isEventLock)
				return false;

			if (0.0f < _invalidCount)
				return false;

			if (null == pi)
				return false;

			// Local observer when the pointer's last hit object is set, otherwise the global one.
			var observer					= _eventObserver[(null == pi.hitObject) ? (int)EventObserverKind.Global : (int)EventObserverKind.Local];
			var target						= observer.target;
			if (null != target && target.IsInputEnabled)
				_isEventLock				= target.InputEventHandler(kind, pi);

			return _isEventLock;
		}

		/// <summary>
		/// Raycast the specified ray, rayDistance, layerMask and pi.
		/// </summary>
		/// <param name="ray">Ray.</param>
		/// <param name="rayDistance">Ray distance.</param>
		/// <param name="layerMask">Layer mask.</param>
		/// <param name="pi">Pi.</param>
		protected virtual bool raycast (ref Ray ray, float rayDistance, int layerMask, PointInfo pi)
		{
			RaycastHit	rayResult;
			if (!Physics.Raycast (ray, out rayResult, rayDistance, layerMask))
				// 例外条件:rayを飛ばしている先に何も無かった場合
				return false;

			if (pi != null)
			{
				GameObject hitObj			= rayResult.collider != null ? rayResult.collider.gameObject : null;
				if (null != hitObj)
				{
					pi.hitObject			= hitObj;
					// The point is cached and the local hit point is computed from that cached
					// value.
					pi.hitPointWorld		= rayResult.point;		// .point はvirtualなのでキャッシュします
					pi.hitPointLocal		= hitObj.transform.InverseTransformPoint(pi.hitPointWorld);
				}

				if (IsEnableRaycastAll)
				{
					var rayHits				= Physics.RaycastAll(ray, rayDistance, layerMask);
					if (null == rayHits || 0 == rayHits.Length)
						pi.hitObjects		= null;
					else
					{
						// The array is reused when the hit count is unchanged, so references kept
						// by observers see it overwritten.
						if (null == pi.hitObjects || rayHits.Length != pi.hitObjects.Length)
							pi.hitObjects	= new GameObject[rayHits.Length];

						for (int i=0, imax=rayHits.Length; i<imax; ++i)
							pi.hitObjects[i]	= rayHits[i].collider.gameObject;
					}
				}
			}

			return true;
		}
	}
}
