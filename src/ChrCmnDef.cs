// 共通モーション番号(convMotNoToChrCmn)
public class ChrCmnDef
{
	/// <summary>
	/// Each id here is distinct; numbers 2006 to 2009 and 2014 to 2019 are not defined in this
	/// class.
	/// </summary>
	public class eChrCmnID
	{
		public const int Damage_H_Back = 2004;
		public const int Damage_H_Back_S = 2005;
		public const int Damage_Cmn_Air = 2010;
		public const int Damage_Cmn_Butt = 2011;
		public const int Damage_Cmn_Bound_Utsubuse = 2012;
		public const int Down_Cmn_Bound = 2013;
		public const int Down_Cmn_Aomuke = 2020;
	}
}
