/*
 * Maps string keys to integer local-notification IDs and forwards scheduling, cancelling and
 * status checks to PluginInterface, which takes both the key and the ID. A key must be added with
 * AddNotification before the other calls can use it. ID 0 is refused there and doubles as
 * getIdFromKey's not-found value, so lookup-based methods return false or an empty string for
 * unknown keys. Scheduling builds an AndroidNotification whose fire time is given in milliseconds
 * since the Unix epoch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DateTime = System.DateTime;

namespace Zenlavan
{
	/// <summary>
	/// ローカルプッシュ通知の管理
	/// </summary>
	public class NotificationManager : Singleton<NotificationManager>, ISingleton
	{
		#region Enum
		#endregion

		#region Constants
		#endregion

		#region Member
		//通知IDのkey辞書
		protected Dictionary<string, int> _notificationKeys = new Dictionary<string, int> ();

		//unix epoch time
		private DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		#endregion

		#region Property
		#endregion

		#region Public Methods

		public NotificationManager ()
		{
			//empty
		}

		/// <summary>
		/// Registers for remote notifications only when the plugin reports that they are not yet
		/// enabled.
		/// </summary>
		public void Setup ()
		{
			if (!PluginInterface.EnableRemoteNotification ()) {
				PluginInterface.SetupRemoteNotification ();
			}
		}
		#region Remote Notification


		public byte[] GetDeviceToken ()
		{
			return PluginInterface.GetDeviceToken ();
		}

		#endregion

		#region Local Notification

		/// <summary>
		/// Refuses ID 0 because it marks unknown keys, and keeps the existing ID for a repeated key
		/// instead of replacing it.
		/// </summary>
		public bool AddNotification (string key, int id)
		{
			if (id == 0) {
				return false;
			}
			if (_notificationKeys.ContainsKey (key)) {
				return false;
			}
			_notificationKeys.Add (key, id);
			return true;
		}

		/// <summary>
		/// Only forgets the mapping; a notification already scheduled under it is not cancelled
		/// here.
		/// </summary>
		public bool DeleteNotification (string key)
		{
			return _notificationKeys.Remove (key);
		}

		private int getIdFromKey (string key)
		{
			int val;
			if (_notificationKeys.TryGetValue (key, out val)) {
				return val;
			}
			DebugLog.PrintErrorZenlavan ("Error NotificationManager Not found key: {0}" , key);
			return 0;
		}

		/// <summary>
		/// Cancels the scheduled notifications of every registered ID, then clears notifications
		/// through the plugin; the key map itself is kept.
		/// </summary>
		public void ClearLocalNotifications ()
		{
			int length = _notificationKeys.Count;
			//登録済みの予約通知を取り消す
			if(0 < length) {
				int[] ids = new int[length];
				_notificationKeys.Values.CopyTo (ids, 0);
				PluginInterface.CancelAllLocalNotifications (ids);
			}

			PluginInterface.ClearLocalNotifications ();
		}

		public bool CancelLocalNotification (string key)
		{
			int id = getIdFromKey (key);
			if (id == 0) {
				return false;
			}

			PluginInterface.CancelLocalNotification (key, id);
			return true;
		}

		public string GetScheduledNotificationData (string key)
		{
			int id = getIdFromKey (key);
			if (id == 0) {
				return string.Empty;
			}

			return PluginInterface.GetScheduledNotificationData (key, id);
		}

		/// <summary>
		/// Static and touches only the plugin, so it does not clear any cancelled schedules.
		/// </summary>
		public static void ClearReceivedNotifications ()
		{
			PluginInterface.ClearLocalNotifications ();
		}

		public void ClearAppBadgeIcon ()
		{
			//メニュー通知は無いので空で良い
		}

		public bool CheckScheduledNotification (string key)
		{
			try {
				int id = getIdFromKey (key);
				if (id == 0) {
					return false;
				}

				return PluginInterface.CheckScheduledNotification (key, id);
			} catch (Exception e) {
				DebugLog.PrintErrorZenlavan (e.ToString ());

				return false;
			}
		}

		public bool CheckReceivedNotification (string key)
		{
			int id = getIdFromKey (key);
			if (id == 0) {
				return false;
			}
			return PluginInterface.CheckReceivedNotification (key, id);
		}
			
		/// <summary>
		/// Returns false without scheduling for an unregistered key; repeat is passed on as its
		/// integer enum value.
		/// </summary>
		public bool EntryLocalNotification (string key, string data, string message, DateTime fireDate, LocalNotificationUnit.CalendarUnit repeat = LocalNotificationUnit.CalendarUnit.None)
		{
			int id = getIdFromKey (key);
			if (id == 0) {
				return false;
			}

			AndroidNotification notification = new AndroidNotification ();
			notification.id = id;
			notification.tag = key;

			// Local times are converted to UTC, while Utc and Unspecified values are taken as UTC
			// already, since DateTime subtraction ignores Kind. For example, a UTC fireDate of
			// 1970-01-02 00:00 gives alarmEpochTime 86400000.
			if (fireDate.Kind == DateTimeKind.Local) {
				fireDate = fireDate.ToUniversalTime ();
			}
			TimeSpan span = fireDate - UNIX_EPOCH;
			notification.alarmEpochTime = (long)span.TotalMilliseconds;

			notification.title = string.Empty;
			notification.message = message;
			notification.sound = true;
			notification.data = data;
			notification.repeatInterval = (int)repeat;

			PluginInterface.ScheduleLocalNotification (notification);
			return true;
		}

		#endregion

		#endregion
	}
}
