/*
 * Keeps the config in use and turns its BGM and SE values into CRI category volumes; Save writes
 * that config through the save data manager.
 */
using System.Collections;
using Zenlavan;

namespace App
{
	/// <summary>
	/// 設定(ConfigSave)の反映と保存
	/// </summary>
	public class ConfigManager : SingletonGO<ConfigManager>
	{
		private ConfigSave _cache = new ConfigSave();

		/// <summary>
		/// 反映中の設定。書き換えはClone()してApplyConfigで行う
		/// </summary>
		public ConfigSave Cache { get { return _cache; } }

		/// <summary>
		/// 設定を保持して音量に反映する
		/// </summary>
		public EnhancedEnumerator ApplyConfig( ConfigSave config )
		{
			return _applyConfig( config ).AsEnhanced();
		}

		private IEnumerator _applyConfig( ConfigSave config )
		{
			// A null config keeps the current one and just applies its volumes again.
			if( config != null ) _cache = config;
			AppSoundManager sound = SingletonGO<AppSoundManager>.Instance;
			// Values are divided by PARAM_MAX as floats, so half of PARAM_MAX gives 0.5.
			sound.SetVolumeBGM( (float)_cache.bgm_volume / ConfigSave.PARAM_MAX );
			sound.SetVolumeSE( (float)_cache.se_volume / ConfigSave.PARAM_MAX );
			yield break;
		}

		/// <summary>
		/// 反映中の設定を保存する
		/// </summary>
		public void Save()
		{
			SingletonGO<SaveDataManager>.Instance.Save( _cache ).AsStart( "ConfigSave" );
		}

		public void ClearAll()
		{
			_cache = new ConfigSave();
		}
	}
}
