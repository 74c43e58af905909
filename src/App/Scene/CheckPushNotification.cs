/*
 * Asks the player whether push notifications should be on, using the shared CommonWindow. Both
 * answers tag the GrowthPush user ON or OFF, play a sound, and copy the cached config with
 * push_enable set. They then apply and save that copy in order, and only after that register a
 * close callback, so the scene exits when the window closes.
 */
using AppDbg;
using UnityEngine;
using Zenlavan;

namespace App.Scene
{
	/// <summary>
	/// プッシュ通知可否シーン
	/// </summary>
	[SLua.DoNotToLua]
	public class CheckPushNotification : Zenlavan.SceneBase
	{
		//リザルト
		public static readonly string RESULT_SUCCESS = "SUCCESS";

		protected override void StartScene()
		{
			LocalizedTextMapper map = LocalizeManager.GetInstance().TextMapper;

			
			// The labels are passed in NO then YES order, matching the order of the two callbacks
			// that follow.
			CommonWindow.Instance.SetUp(
				map.GetText("9.Push_TITLE"),
				map.GetText("9.Push_MESSAGE"),
				map.GetText("9.Push_NO"),
				map.GetText("9.Push_YES"),

				() => {
				//No CallBack
				
				GrowthPush.GetInstance().SetTag("PushNotification", "OFF");
				
				SoundPlayer.CANCEL();
				// The cached config is cloned, so the new setting reaches ConfigManager only
				// through ApplyConfig, and Save runs as a later step after the apply has finished.
				ConfigSave save = (ConfigSave)ConfigManager.Instance.Cache.Clone();
				save.push_enable = false;
				
				Zenlavan.CoroutineManager.BeginSerializer()
				.Add(Zenlavan.CoroutineManager.Coroutine(() => ConfigManager.Instance.ApplyConfig(save), null))
				.Add(() => {
					ConfigManager.Instance.Save();
					return null;
				})
				.Add(() => {
					CommonWindow.Instance.SetCloseCallBack(() => {
						Exit();
					});
					return null;
				})
				.AsStart();
			},

			()=>{
				//YES CallBack
				
				GrowthPush.GetInstance().SetTag("PushNotification", "ON");
				
				SoundPlayer.OK();
				ConfigSave save = (ConfigSave)ConfigManager.Instance.Cache.Clone();
				save.push_enable = true;
				
				Zenlavan.CoroutineManager.BeginSerializer()
				.Add(Zenlavan.CoroutineManager.Coroutine(() => ConfigManager.Instance.ApplyConfig(save), null))
				.Add(() => {
					ConfigManager.Instance.Save();
					return null;
				})
				.Add(() => {
					CommonWindow.Instance.SetCloseCallBack(() => {
						Exit();
					});
					return null;
				})
				.AsStart();
			}
			,true, false, true, true);
		}
	}
}
