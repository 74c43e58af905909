// Utility のフラグ判定を uint の拡張として呼ぶ
public static class FlagExtension
{
	public static bool tstFLAG(this uint value, uint flags) { return Utility.tstFLAG(value, flags); }
}
