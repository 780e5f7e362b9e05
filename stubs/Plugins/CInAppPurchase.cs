// Stand-in for the in-app billing plugin (CInAppPurchase, ICInAppPurchase*): billing answers unpaid. It is available,
// product requests succeed with no products, a purchase fails; only a test that sets succeedNextPurchase gets one through.
using UnityEngine;

public interface ICInAppPurchaseProduct
{
	string GetProductIdentifier();
	float GetPrice();
}

public interface ICInAppPurchaseTransaction
{
	string GetProductIdentifier();
}

public abstract class ICInAppPurchaseDelegate
{
	public enum SyncTransactionsState { SYNC_TRANSACTIONS_STATE_SUCCESS, SYNC_TRANSACTIONS_STATE_FAIL }
	public enum RequestProductDataState { REQUEST_PRODUCT_DATA_STATE_SUCCESS, REQUEST_PRODUCT_DATA_STATE_TIMEOUT, REQUEST_PRODUCT_DATA_STATE_FAIL }
	public enum BuyProductState { BUY_PRODUCT_STATE_SUCCESS, BUY_PRODUCT_STATE_CANCEL, BUY_PRODUCT_STATE_FAIL }

	public abstract void SyncTransactionsComplete(SyncTransactionsState state, ICInAppPurchaseTransaction[] transactions);
	public abstract void RequestProductDataComplete(RequestProductDataState state, ICInAppPurchaseProduct[] validProducts);
	public abstract void BuyProductComplete(BuyProductState state, ICInAppPurchaseTransaction transaction);
}

public static class CInAppPurchase
{
	class Transaction : ICInAppPurchaseTransaction
	{
		public string product;
		public string GetProductIdentifier() { return product; }
	}

	static ICInAppPurchaseDelegate listener;

	/// <summary>
	/// Set only by a test: the next BuyProduct succeeds (once).
	/// </summary>
	internal static bool succeedNextPurchase;

	public static void Init(ICInAppPurchaseDelegate purchaseDelegate, string publicKey)
	{
		listener = purchaseDelegate;
	}

	public static bool IsAvailable()
	{
		return true;
	}

	public static bool IsTransactionActive()
	{
		return false;
	}

	public static void SyncTransactions()
	{
		// Nothing answers before Init has set the listener.
		listener?.SyncTransactionsComplete(ICInAppPurchaseDelegate.SyncTransactionsState.SYNC_TRANSACTIONS_STATE_SUCCESS, null);
	}

	public static void RequestProductData(string[] products, int timeoutMs)
	{
		listener.RequestProductDataComplete(ICInAppPurchaseDelegate.RequestProductDataState.REQUEST_PRODUCT_DATA_STATE_SUCCESS, null);
	}

	public static void initSingleProduct(string product) {}

	public static void BuyProduct(string product)
	{
		if (succeedNextPurchase)
		{
			succeedNextPurchase = false;
			listener.BuyProductComplete(ICInAppPurchaseDelegate.BuyProductState.BUY_PRODUCT_STATE_SUCCESS, new Transaction { product = product });
			return;
		}
		Debug.Log("CInAppPurchase: billing unpaid, purchase of " + product + " fails");
		listener.BuyProductComplete(ICInAppPurchaseDelegate.BuyProductState.BUY_PRODUCT_STATE_FAIL, null);
	}
}
