namespace Zenlavan
{
	/// <summary>
	/// Receives the purchase state that InAppPurchaseManager polls
	/// </summary>
	public interface IPaymentNotification
	{
		void Processing( InAppPurchaseManager manager, bool paymenting );
		void PaymentInfo( InAppPurchaseManager manager, PaymentReceiptData[] payments, string transactionIds );
		// Return true when handled; the flag is then cleared
		bool LastErrorInfo( InAppPurchaseManager manager, string[] lastErrorMessages, string[] lastErrorInvalidProductIds );
		bool LastCancelInfo( InAppPurchaseManager manager );
		bool LastDeferredInfo( InAppPurchaseManager manager );
	}
}
