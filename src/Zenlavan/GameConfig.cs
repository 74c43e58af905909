namespace Zenlavan
{
	/// <summary>
	/// Fixed values of the battle button settings.
	/// </summary>
	public static class GameConfig
	{
		/// <summary>Index into ConfigSave.atc_button_custom_info.</summary>
		public enum ConfigBtnSize
		{
			PAD_BASE = 9,	// ConfigSave.eCustomButtonType.BUTTON_VIRTUAL_PAD
		}

		/// <summary>Drag lengths of the virtual pad, in canvas units.</summary>
		public enum ConfigMoveVal
		{
			PAD_MOVE_BIG = 40,
		}
	}
}
