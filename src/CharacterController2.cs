// スワイプ入力で立つボタン(PadCore.coreButton)
public class CharacterController2
{
	/// <summary>
	/// The swipe mask is the escape button's value, cast to ushort.
	/// </summary>
	public const ushort MASK_SWIPE = (ushort)PadCore.coreButton.isEscape;
}
