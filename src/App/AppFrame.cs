/*
 * Drives per-frame housekeeping: Update queues a garbage-collection task and a background unload
 * of unused assets at intervals taken from the system settings, then ticks the job, security, web
 * API and in-app purchase managers. A child FPS measurer created in Awake supplies FPS.
 */
using System;
using UnityEngine;
using Zenlavan;


namespace App
{
	 public class AppFrame : Zenlavan.SingletonGO<App.AppFrame>
	{
		Settings.System_Setting _systemSetting = null;
		float _GCCollectExecuteTimer = 0f;
		Zenlavan.JobManager.TaskGC _task;
		float _uuaExecuteTimer = 0f;
		bool _isActiveUUA = false;
		Zenlavan.FPSMeasure _fpsMeasure;

		bool m_IsStopAutoClean = false;

		/// <summary>
		/// 自動クリーン停止
		/// </summary>
		/// <value>
		/// 自動クリーン停止
		/// </value>
		public bool IsStopAutoClean
		{
			get { return this.m_IsStopAutoClean; }
			set { this.m_IsStopAutoClean = value; }
		}


		/// <summary>
		/// 1秒当たりのフレーム数
		/// </summary>
		/// <returns>
		/// 1秒当たりのフレーム数
		/// </returns>
		public float FPS
		{
			get {
				// Returns 0 until Awake has created the measurer.
				return (null != this._fpsMeasure) ? this._fpsMeasure.FPS : 0.0f;
			}
		}


		void Awake ()
		{
			this._systemSetting = Settings.SettingObject.GetInstance().SystemSetting;

		// FPS計測
			GameObject	obj = new GameObject("FPSMeasure");
			this._fpsMeasure = obj.AddComponent<Zenlavan.FPSMeasure>();
			obj.transform.SetParent(this.gameObject.transform);
		} // Awake ()


		/// <summary>
		/// CreateTaskGC の定期実行
		/// </summary>
		void gcProcess (float timeSec)
		{
			// While a queued GC task is still running the timer does not advance, so the interval
			// counts from the task's completion.
			if (null != this._task) {
				if (!this._task.IsCompleted) {
					return;
				}
				this._task = null;
			}

			this._GCCollectExecuteTimer += Time.deltaTime;
			if (this._GCCollectExecuteTimer < timeSec) {
				return;
			}

			this._task = JobManager.GetInstance().AddCreateTaskGC();
			// The timer resets to zero and drops the overshoot: with a 30-second setting, a frame
			// that brings it to 30.02 queues a task and counting starts again from 0.
			this._GCCollectExecuteTimer = 0.0f;
		} // gcProcess ()


		void uuaProcess (float timeSec)
		{
			// Only one unload runs at a time; the completion callback clears the flag so the timer
			// resumes.
			if (this._isActiveUUA) {
				return;
			}

			this._uuaExecuteTimer += Time.deltaTime;
			if (this._uuaExecuteTimer < timeSec) {
				return;
			}
			this._uuaExecuteTimer = 0.0f;

			this._isActiveUUA = true;
			ResourceUtility.SafeUnloadUnusedAssets().AsStartBG(
				nameof(ResourceUtility.SafeUnloadUnusedAssets),
				_ => {
					return this._isActiveUUA = false;
				});
		} // uuaProcess ()


		void Update ()
		{
		// GC.Collect
			float gcCollectSec = this._systemSetting.GCCollectExecuteTimeSec;
			if (0.0f < gcCollectSec) {
				this.gcProcess(gcCollectSec);
			}

		// ResourceUtility.SafeUnloadUnusedAssets
			if (!this.m_IsStopAutoClean) {
				float uuaSec = this._systemSetting.UUAExecuteTimeSec;
				if (0.0f < uuaSec) {
					this.uuaProcess(uuaSec);
				}
			}

			if (JobManager.IsInstance) {
				JobManager.Instance.Update();
			}

			if (SecurityManager.IsInstance) {
				SecurityManager.Instance.Update();
			}

			Zenlavan.WebAPI.APICallInterface.Update();

		// IAP
			Zenlavan.InAppPurchaseManager.GetInstance().Update();
		} // Update ()
	} // class AppFrame
}
