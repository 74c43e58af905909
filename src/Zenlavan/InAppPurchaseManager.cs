//-----------------------------------------------------------------------------
// using
//-----------------------------------------------------------------------------
using UnityEngine;
using System;

namespace Zenlavan
{
    /// <summary>
    /// Payment information
    /// </summary>
    public struct PaymentReceiptData
    {
        /// <summary>
        /// Transaction ID
        /// </summary>
        public string _transactionId;
        /// <summary>
        /// Payment Confirmation
        /// </summary>
        public string _receiptStr;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="transactionId">Transaction ID</param>
        /// <param name="receiptStr">Receipt string</param>
        public PaymentReceiptData(string transactionId, string receiptStr )
        {
            _transactionId = transactionId;
            _receiptStr = receiptStr;
        }
    }

    /// <summary>
    /// Manage paid items.
    /// </summary>
	public class InAppPurchaseManager : Singleton<InAppPurchaseManager>, ISingleton
    {
        private IPaymentNotification _paymentInterface;

		/// <summary>
		/// Constructor
		/// </summary>
		public InAppPurchaseManager()
        {
        }
        // ----------------
        // initial settings, release
        // ----------------
        /// <summary>
        /// Initial setting
        /// </summary>
        public override void Awake() {
            Setup();
        }  
        /// <summary>
        /// Initial setting
        /// </summary>
        protected void Setup()
        {
            PluginInterface.SetupInAppPurchaseManager();
        }
        // ----------------
        // poll purchase status
        // ----------------
        /// <summary>
        /// Update
        /// </summary>
        public override void Update()
        {
            // With no listener set, nothing is polled, so results stay pending in the plugin until
            // one is set.
            if (_paymentInterface == null)
            {
                return;
            }

            // While a purchase is in progress only progress is reported; receipts, deferrals,
            // cancels and errors wait until it ends.
            if (PluginInterface.IsPurchaseProcessing())
            {
                _paymentInterface.Processing(this, PluginInterface.IsPaymenting());
                return;
            }

            int num = PluginInterface.GetTransactionCount();
            if (0 < num)
            {
                int receiptCnt = PluginInterface.GetReceiptListSize();
                // receiptData stays null, not empty, when there are transactions but no receipts;
                // listeners must handle null.
                PaymentReceiptData[] receiptData = null;
                if (0 < receiptCnt)
                {
                    receiptData = new PaymentReceiptData[receiptCnt];
                    for (int i = 0; i < receiptCnt; i++)
                    {
                        receiptData[i] = new PaymentReceiptData(
                            PluginInterface.GetReceiptListAtIndex_TransactionId(i),
                            PluginInterface.GetReceiptListAtIndex_ReceiptStr(i));
                    }
                }

                _paymentInterface.PaymentInfo(this, receiptData, PluginInterface.GetTransactionIds());
            }

            // Each flag is cleared only when the listener returns true, so an unhandled deferral,
            // cancel or error is reported again on the next Update.
            if (IsLastDeferred)
            {
                if(_paymentInterface.LastDeferredInfo(this))
                {
                    ClearLastDeferred();
                }
            }
            if (IsLastCancel)
            {
                if(_paymentInterface.LastCancelInfo(this))
                {
                    ClearLastCancel();
                }
            }
            if (IsLastError)
            {
                int errorTransCnt = PluginInterface.GetLastErrorTransactionListSize();
                // Both lists are null, not empty, when the plugin reports no entries.
                string[] errorTrans = null;
                if (0 < errorTransCnt)
                {
                    errorTrans = new string[errorTransCnt];
                    for (int i = 0; i < errorTransCnt; i++)
                    {
                        errorTrans[i] = PluginInterface.GetLastErrorTransactionListAtIndex(i);
                    }
                }

                int invalidProdCnt = PluginInterface.GetLastInvalidProductListSize();
                string[] invalidProd = null;
                if (0 < invalidProdCnt)
                {
                    invalidProd = new string[invalidProdCnt];
                    for (int i = 0; i < invalidProdCnt; i++)
                    {
                        invalidProd[i] = PluginInterface.GetLastInvalidProductListAtIndex(i);
                    }
                }
                if(_paymentInterface.LastErrorInfo(this, errorTrans, invalidProd))
                {
                    ClearLastError();
                }
            }
        }
        /// <summary>
        /// Release external resources
        /// </summary>
        public override void Destruct()
        {
            PluginInterface.ReleaseInAppPurchaseManager();
        }

        // ------------
        // Various operations
        // ------------
        /// <summary>
        /// Whether payment processing is on going or not
        /// </summary>
        public bool IsPaymentProcessing
        {
            get
            {
                return PluginInterface.IsPurchaseProcessing();
            }
        }
        /// <summary>
        /// Did you receive payment confirmation?
        /// </summary>
        public bool IsPaymentReceipt
        {
            get
            {
                return 0 < PluginInterface.GetReceiptListSize();
            }
        }
        /// <summary>
        /// Whether purchases can be made
        /// </summary>
        public bool IsEnablePayment
        {
            get
            {
                return PluginInterface.CanMakePurchases();
            }
        }
        /// <summary>
        /// Clear last error
        /// </summary>
        public bool ClearLastError()
        {
            return PluginInterface.ClearPurchaseLastError();
        }
        /// <summary>
        /// Clear last cancellation
        /// </summary>
        public bool ClearLastCancel()
        {
            return PluginInterface.ClearPurchaseLastCancel();
        }
        /// <summary>
        /// Clear last deferral
        /// </summary>
        public bool ClearLastDeferred()
        {
            return PluginInterface.ClearPurchaseLastDeferred();
        }
        /// <summary>
        /// Whether the last item was an error
        /// </summary>
        public bool IsLastError
        {
            get
            {
                return PluginInterface.IsPurchaseLastError();
            }
        }
        /// <summary>
        /// Whether the last item is a cancellation
        /// </summary>
        public bool IsLastCancel
        {
            get
            {
                return PluginInterface.IsPurchaseLastCancel();
            }
        }
        /// <summary>
        /// Whether the last item is deferred
        /// </summary>
        public bool IsLastDeferred
        {
            get
            {
                return PluginInterface.IsPurchaseLastDeferred();
            }
        }
        /// <summary>
        /// Whether or not test mode is on
        /// </summary>
        public bool IsTestMode
        {
            get
            {
                return PluginInterface.IsPurchaseTestMode();
            }
        }
        /// <summary>
        /// Change test mode
        /// </summary>
        public void SetTestMode(bool val)
        {
            PluginInterface.SetPurchaseTestMode(val);
        }
        /// <summary>
        /// Get test mode price
        /// </summary>
        public int GetTestProductPrice(string productId)
        {
            return PluginInterface.GetTestProductPrice(productId);
        }
        /// <summary>
        /// Delegate setting
        /// </summary>
        public void SetInterface(IPaymentNotification paymentInterface)
        {
            _paymentInterface = paymentInterface;
        }
        /// <summary>
        /// Start payment
        /// </summary>
        /// <param name="productId">Product ID</param>
        /// <returns>True : payment could be started</returns>
        public bool StartPayment(string productId)
        {
            // No new request starts during an active purchase or when the store does not allow
            // purchases.
            if (IsPaymentProcessing)
            {
                return false;
            }
            if (!IsEnablePayment)
            {
                return false;
            }

            return PluginInterface.RequestProductData(productId);
        }
        /// <summary>
        /// Start to search for a product
        /// </summary>
        /// <param name="productIds">array of product ID</param>
        /// <returns>True : has been able to start searching for a product</returns>
        public bool RequestProductDetails(string[] productIds)
        {
            if(IsPaymentProcessing)
            {
                return false;
            }
            if(!IsEnablePayment)
            {
                return false;
            }

            return PluginInterface.RequestProductDetails(productIds);
        }
        /// <summary>
        /// Complete payment processing
        /// </summary>
        public bool FinishPayment(string transactionId)
        {
            // A transaction cannot be finished while another purchase is still processing; the
            // caller must retry later.
            if(IsPaymentProcessing)
            {
                return false;
            }
            return PluginInterface.FinishTransaction(transactionId);
        }
    }
}
