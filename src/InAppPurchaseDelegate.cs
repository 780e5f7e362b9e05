/*
 * Receives the store plugin's completion callbacks and turns each one into state on the
 * GlobalManager given to the constructor. Every callback maps the plugin's result enum to an
 * IAPErrorCode, stores any payload, and only then raises the matching completion flag. Code that
 * polls the flag therefore finds the code and data already in place. Successful purchases push
 * their product ID onto the manager's queue so the reward can be applied later.
 */
using UnityEngine;

public class InAppPurchaseDelegate : ICInAppPurchaseDelegate
{
    private GlobalManager globalManager;

    public InAppPurchaseDelegate(GlobalManager globalManager)
    {
        this.globalManager = globalManager;
    }

    /// <summary>
    /// Synced transactions are only logged; their product IDs are not queued, so no reward is
    /// applied from this path.
    /// </summary>
    public override void SyncTransactionsComplete(
        ICInAppPurchaseDelegate.SyncTransactionsState state,
        ICInAppPurchaseTransaction[] transactions)
    {
        switch (state)
        {
            case ICInAppPurchaseDelegate.SyncTransactionsState.SYNC_TRANSACTIONS_STATE_SUCCESS:
                {
                    Debug.Log("IAP->SyncTransactions() valid");
                    if (transactions != null)
                    {
                        foreach (ICInAppPurchaseTransaction transaction in transactions)
                        {
                            Debug.Log(transaction.GetProductIdentifier());
                        }
                    }
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPOperationComplete;
                }
                break;

            case ICInAppPurchaseDelegate.SyncTransactionsState.SYNC_TRANSACTIONS_STATE_FAIL:
                {
                    Debug.Log("IAP->SyncTransactions() failed");
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPOperationFailed;
                }
                break;

            // Any state that is neither success nor fail is recorded as IAPOperationWeirdCode.
            default:
                {
                    Debug.Log("IAP->SyncTransactions() returned weird code");
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPOperationWeirdCode;
                }
                break;
        }

        // Raised after the switch for every outcome, so callers have to check IAPErrorCodeValue to
        // tell success from failure.
        globalManager.IAPSyncTransactionComplete = true;
    }

    public override void RequestProductDataComplete(
        ICInAppPurchaseDelegate.RequestProductDataState state,
        ICInAppPurchaseProduct[] validProducts)
    {
        switch (state)
        {
            case ICInAppPurchaseDelegate.RequestProductDataState.REQUEST_PRODUCT_DATA_STATE_SUCCESS:
                {
                    // Stays null when the plugin reports success without products, so the
                    // manager's product data becomes null while the code still says complete.
                    ICInAppPurchaseProduct[] availableProducts = null;

                    if (validProducts != null)
                    {
                        Debug.Log("IAP->Product is valid");
                        availableProducts = validProducts;
                        foreach (ICInAppPurchaseProduct product in validProducts)
                        {
                            Debug.Log(product.GetProductIdentifier());
                        }
                    }
                    else
                    {
                        Debug.Log("IAP->Product is not valid for this device or build");
                    }

                    globalManager.IAPSetProductData(availableProducts);
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPOperationComplete;
                }
                break;

            // Only this callback has a timeout state; it maps to IAPRequestProductTimeout.
            case ICInAppPurchaseDelegate.RequestProductDataState.REQUEST_PRODUCT_DATA_STATE_TIMEOUT:
                {
                    Debug.Log("IAP->RequestProductData() - time is out");
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPRequestProductTimeout;
                }
                break;

            // Failure leaves the previously stored product data untouched, because only the
            // success case calls IAPSetProductData.
            case ICInAppPurchaseDelegate.RequestProductDataState.REQUEST_PRODUCT_DATA_STATE_FAIL:
                {
                    Debug.Log("IAP->RequestProductData() failed");
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPOperationFailed;
                }
                break;

            default:
                {
                    Debug.Log("IAP->RequestProductData() returned weird code");
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPOperationWeirdCode;
                }
                break;
        }

        // Like the other callbacks, this raises its flag after the code has been stored.
        globalManager.IAPRequestDataComplete = true;
    }

    public override void BuyProductComplete(ICInAppPurchaseDelegate.BuyProductState state,
                                             ICInAppPurchaseTransaction transaction)
    {
        switch (state)
        {
            case ICInAppPurchaseDelegate.BuyProductState.BUY_PRODUCT_STATE_SUCCESS:
                {
                    // Only a success with a transaction queues an ID. A success without one still
                    // reports complete, but nothing is queued and no reward follows.
                    if (transaction != null)
                    {
                        Debug.Log("IAP->BuyProduct() succedded, productIdentifier: " + transaction.GetProductIdentifier());
                        globalManager.IAPAddPurchasedProductID(transaction.GetProductIdentifier());
                    }
                    else
                    {
                        Debug.Log("IAP->Internal IAP error? BuyProduct() succedded, but there is no transaction");
                    }
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPOperationComplete;
                }
                break;

            // A cancel gets its own code, separate from failure, so callers can tell a user cancel
            // from an error.
            case ICInAppPurchaseDelegate.BuyProductState.BUY_PRODUCT_STATE_CANCEL:
                {
                    Debug.Log("IAP->BuyProduct() cancelled");
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPBuyProductCancel;
                }
                break;

            case ICInAppPurchaseDelegate.BuyProductState.BUY_PRODUCT_STATE_FAIL:
                {
                    Debug.Log("IAP->BuyProduct() failed");
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPOperationFailed;
                }
                break;

            default:
                {
                    Debug.Log("IAP->BuyProduct() returned weird code");
                    globalManager.IAPErrorCodeValue = GlobalManager.IAPErrorCode.IAPOperationWeirdCode;
                }
                break;
        }

        // Raised last, after any product ID has been queued.
        globalManager.IAPBuyProductComplete = true;
    }
}
