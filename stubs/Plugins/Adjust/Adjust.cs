// Stands in for the Adjust SDK: com.adjust.sdk.Adjust. There is no advertising id and events go nowhere.
using System;

namespace com.adjust.sdk
{
	public class Adjust
	{
		public static void getGoogleAdId(Action<string> onDeviceIdsRead)
		{
			onDeviceIdsRead("");
		}

		public static void SetTutorialEvent()
		{
		}

		public static void SetPurchaseEvent(int price)
		{
		}
	}
}
