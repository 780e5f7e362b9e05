/*
 * Filters purchasable items down to those the store reports, copying each store price onto its
 * item, and lists the store product identifiers to request. Items whose iap_product is "none" need
 * no store product and always pass.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class IAPCollection : ItemCollection<IAPItem>
{
    private string[] m_productIDs;

    public IAPCollection(XmlNode node) : base(node)
    {
    }

    /*
     * Items currently available
    */
    public List<IAPItem> availableItems
    {
        get
        {
            // build list of iap products
            List<IAPItem> items = new List<IAPItem>(this.Items.Count);
            // If this returns null, only the "none" items are returned.
            ICInAppPurchaseProduct[] products = GlobalManager.instance.IAPGetProductData();
            foreach (IAPItem iap in this.Items)
            {
            	if (iap.iap_product == "none")
            	{
            		items.Add(iap);
            	}
            	else if (products != null)
                {
                	for (int i=0; i<products.Length; i++)
                	{
                        if (products[i].GetProductIdentifier() == iap.iap_product)
                        {
                            // Writes onto the shared item, so the price stays in Items after the
                            // getter returns.
                            iap.price = products[i].GetPrice();
                            items.Add(iap);
                            break;
                        }
                	}
                }
            }

            return items;
        }
    }

	public bool IsAvailable(string itemID)
    {
    	// Rebuilds the whole available list on each call.
    	return (availableItems.Find(item => item.ID == itemID) != null);
    }

    public string[] productIDs
    {
        get
        {
            List<IAPItem> iaps = this.Items.FindAll(item => item.iap_product != "none");
            // Returns null, not an empty array, when every item is "none".
            if (iaps == null || iaps.Count == 0)
                return null;

            string[] IDs = new string[iaps.Count];
            // Order follows Items.
            for (int i = 0; i < iaps.Count; i++)
                IDs[i] = iaps[i].iap_product;
            return IDs;
        }
    }
}
