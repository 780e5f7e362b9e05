/*
 * Debug screen for in-app purchases. It shows store availability and transaction state, lets the
 * tester request product data through GlobalManager, lists the product identifiers returned, and
 * marks each configured IAP item that is currently available.
 */
using UnityEngine;
#pragma warning disable 168

public class IAP_Test_Script : MonoBehaviour {
	Vector2 m_scrollPos = new Vector2 (0, 0);
	
	void OnGUI () {
		Screen.SetResolution (960, 640, true);
		if (GUILayout.Button ("\nCLOSE\n")) {
			Application.LoadLevel ("main_test_scene");
		}
		GUILayout.Space (20);
		// Drawing stops here when GlobalManager has no instance, so every call below may assume it
		// exists.
		if (GlobalManager.instance == null) {
			GUILayout.Label ("ERROR: No GlobalManager.instance");
			return;
		}
		GUILayout.Label ("CInAppPurchase.IsAvailable: " + CInAppPurchase.IsAvailable ());
		GUILayout.Label ("CInAppPurchase.IsTransactionActive: " + CInAppPurchase.IsTransactionActive ());
		GUILayout.Label ("request product data complete: " + GlobalManager.instance.IAPRequestDataComplete);
		if (GUILayout.Button ("\nREQUEST PRODUCT DATA\n")) {
			GlobalManager.instance.IAPRequestProductData (Config.IAP_List.productIDs);
		}
		
		m_scrollPos = GUILayout.BeginScrollView (m_scrollPos, GUILayout.Width (Camera.main.pixelWidth), GUILayout.Height (Camera.main.pixelHeight - 50));
		
		ICInAppPurchaseProduct[] prod_data = GlobalManager.instance.IAPGetProductData ();
		// Concatenating the array prints its type name, or nothing after the colon when it is
		// null; the loop below lists the actual identifiers.
		GUILayout.Label ("IAPGetProductData: " + prod_data);
		if (prod_data != null) {
			foreach (ICInAppPurchaseProduct prod in prod_data) {
				string prod_name = ">" + prod.GetProductIdentifier ();
				GUILayout.Label (prod_name);
			}
		}
		
		foreach (IAPItem item in Config.IAP_List.Items) {
			IAPItem iap_item = item; // otherwise mono crashes at Button selector function
			
			string item_str = "Item ID=" + iap_item.ID +
				" product=" + iap_item.iap_product +
					" rwd.sc=" + iap_item.reward.soft +
					" rwd.hc=" + iap_item.reward.hard;
			// An item counts as available when availableItems holds an entry with the same ID,
			// since Find returns null when none matches.
			bool is_item_avail = Config.IAP_List.availableItems.Find (x => x.ID == iap_item.ID) != null;
			if (is_item_avail)
				item_str += " - AVAILABLE";
			if (GUILayout.Button (item_str)) {
			}
		}
		
		GUILayout.EndScrollView ();
	}
}
