/// <summary>
/// Maps each status enum value to a display label by casting it to int and indexing the array, so
/// the enum order must match the array order.
/// </summary>
public static class KengekiStatusNameTable
{
	private static string[] KengekiStatusNames = {
		"構え",
		"攻撃中",
		"防御中",
		"回避中",
		"叩き付け",
		"浮き",
		"吹き飛び",
		"よろけ",
		"その他",
		"ダウン",
	};

	public static string GetKengekiStatusName( ChrDefine.eKENGEKI_STATUS state )
	{
		// A value outside 0..9 throws IndexOutOfRangeException.
		return KengekiStatusNames[ (int)state ];
	}
}
