/*
 * Gives the stance animation name the idle animation number.
 */
namespace App
{
	// アニメ番号の別名(構え = 待機)
	public class ChrAnimation
	{
		public const AnimBase.eANIMNO A_KAMAE_1 = AnimBase.eANIMNO.IDLE;
	}
}
