/*
 * Plays fixed UI sound effects by cue name through the AppSoundManager singleton. SE plays any
 * name, and SEStop stops sound effects.
 */
using Zenlavan;

namespace App
{
	/// <summary>
	/// UIの定型SE
	/// </summary>
	public static class SoundPlayer
	{
		public static void OK()		{ SE( "Sys_OK" ); }
		public static void SELECT()	{ SE( "Sys_Select" ); }
		public static void CANCEL()	{ SE( "Sys_Cancel" ); }
		public static void NG()		{ SE( "Sys_NG" ); }
		public static void BACK()	{ SE( "Sys_Back" ); }

		public static void SE( string name )
		{
			SingletonGO<AppSoundManager>.Instance.PlaySE( name );
		}

		public static void SEStop()
		{
			SingletonGO<AppSoundManager>.Instance.StopSE();
		}
	}
}
