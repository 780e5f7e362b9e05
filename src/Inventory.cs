using System.Xml;
using UnityEngine;

/// <summary>
/// Inventory - collection of items available.
/// Can be extended to include special tricks like "last can't be deleted".
/// </summary>
public class Inventory : ItemCollection<InventoryItem> {
    public Inventory(XmlNode node) : base(node) { }

    /// <summary>
    /// Called when player buys item.
    /// </summary>
    public void BuyItemWithPrice(string itemID, int itemQuantity, int priceSoft, int priceHard) {
        // Prices are taken off without a balance check, so the caller must have checked that the
        // player can afford it.
        SaveManager.instance.softCurrency -= priceSoft;
        SaveManager.instance.hardCurrency -= priceHard;

        // Adds through the shared SaveManager inventory, not necessarily this instance.
        SaveManager.inventory.AddItem(itemID, itemQuantity);
        Logger.log("buy\t"+itemID+"\t"+priceSoft+"\t"+priceHard);


        //analytics
        //Play Session, the first ever purchase (if purchase in tutorial)
        //Player, Chapter #=1 (1), Item ID, price
        if (TutorialManager.enabled) {
            CFlurry.LogCustomEvent("FC_BOUGHT_IN_TUTORIAL", itemID, SaveManager.instance.currentChapter.number, priceSoft+priceHard);
        }
    }
	
    public void BuyStoreItemFromGameplay(StoreItem item) {
        SaveManager sm = SaveManager.instance;
        // If any fake currency is left, both prices come from the fake balances and the real ones
        // are untouched.
        if (sm.fakeHardCurrency > 0 || sm.fakeSoftCurrency > 0) {
            sm.fakeSoftCurrency -= item.PriceSoft;
            sm.fakeHardCurrency -= item.PriceHard;
        } else {
            sm.softCurrency -= item.PriceSoft;
            sm.hardCurrency -= item.PriceHard;
        }

        SaveManager.inventory.AddItem(item.ID, item.Quantity);

        CFlurry.LogCustomEvent("FC_GAMEPLAY_ITEM_PURCHASED", item.ID, SaveManager.instance.currentChapter.number, item.PriceHard + item.PriceSoft);

        //analytics
        //Play Session, the first ever purchase (if purchase in tutorial)
        //Player, Chapter #=1 (1), Item ID, price
        if (TutorialManager.enabled) {
            CFlurry.LogCustomEvent("FC_BOUGHT_IN_TUTORIAL", item.ID, SaveManager.instance.currentChapter.number, item.PriceHard + item.PriceSoft);
        }
    }

    /// <summary>
    /// Called when we want to add item to inventory.
    /// </summary>
    public void AddItem(string id, int quantity) {
        // Negative quantities are ignored; zero still creates the entry.
        if(quantity < 0) return;
        InventoryItem item = GetItemByID(id);
        if(item != null) {
            item.Quantity += quantity;
        } else {
            item = new InventoryItem(id, quantity);
            Items.Add(item);
        }

        // Outfit items are capped at 100 and equipped right away.
        if (Config.outfit.GetItemByID(id) != null) {
            item.Quantity = Mathf.Min(100, item.Quantity);

            SaveManager.backpack.EquipArmor(id);
        }

        // A weapon instance is created only once, the first time that weapon is added.
        if (Config.weaponsCollection.GetItemByID(id) != null && SaveManager.weaponInstances.GetItemByID(id) == null) {
            SaveManager.weaponInstances.AddWeapon(id);
        }

        SaveManager.instance.SetDirty();
    }
}
