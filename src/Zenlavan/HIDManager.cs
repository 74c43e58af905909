/*
 * Keeps a static registry of input devices keyed by string id. CreateHID initializes a device and
 * stores it, Update advances every registered device with the frame's delta time, and DestroyHID
 * and Destruct call Finished before removing entries. Reusing an id replaces the stored entry
 * after a warning.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenlavan.HID;

namespace Zenlavan
{
	public static class HIDManager 
	{
		static Dictionary<string,HIDBase>	_deviceList;
		
		static HIDManager()
		{
			_deviceList = new Dictionary<string, HIDBase>();
			Awake ();
		}
		
		public static bool IsInputEnabled { get; set; }

		public static T CreateHID<T>(string id, object arg) where T:HIDBase, new()
		{
			T device = new T();
			// Initialize runs before the device is stored; pointing devices read arg as their
			// Camera.
			device.Initialize(arg);

			if (_deviceList.ContainsKey(id))
				DebugLog.PrintWarningZenlavan("HID:{0} override", id);
			_deviceList[id] = device as HIDBase;

			return device;
		}

		public static void DestroyHID(string id)
		{
			HIDBase device;
			if (!_deviceList.TryGetValue(id, out device))
			{
				DebugLog.PrintWarningZenlavan("HID:device not found [ id:{0} ]", id);
				return;
			}

			// An id mapped to null stays registered, and nothing is finished.
			if (null == device)
				return;

			device.Finished();

			_deviceList.Remove(id);
			DebugLog.PrintZenlavan("HID:Destroy id {0}", id);
		}

		public static void DestroyHID(HIDBase device)
		{
			string foundKey = null;

			if (null == device)
				return;

			// This is a linear search by reference. The first matching key goes through the id
			// overload for removal.
			foreach (KeyValuePair<string, HIDBase> item in _deviceList)
			{
				if(item.Value == device)
				{
					foundKey = item.Key;
					break;
				}
			}

			if (null != foundKey)
				DestroyHID(foundKey);
			else
				DebugLog.PrintWarningZenlavan("HID:device not found [ type:{0} ]", device.GetType().FullName);
		}

		public static HIDBase GetHID(string id)
		{
			HIDBase device;
			// For a missing id, the error is logged and null is returned, because TryGetValue
			// leaves device at its default.
			if (!_deviceList.TryGetValue(id, out device))
				DebugLog.PrintErrorZenlavan("HID:{0} not found", id);
			return device;
		}

		public static void Awake()
		{
		}

		public static void Update()
		{
			float timeDelta		= Time.deltaTime;

			// Each device receives the same delta. Changing the dictionary during this loop would
			// make the enumeration throw.
			foreach(HIDBase device in _deviceList.Values) {
				device.Update(timeDelta);
			}
		}
		
		public static void Destruct()
		{
			foreach(HIDBase device in _deviceList.Values) {
				if(null != device)
					device.Finished();
			}
			
			// The clear happens after the loop, so the dictionary is not modified while it is
			// being enumerated.
			_deviceList.Clear();
		}
	}
}
