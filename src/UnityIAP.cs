/*
 * Registers every product with both Apple and Google stores when the component starts, and keeps
 * the resulting controller and extension provider in static fields once OnInitialized fires.
 * Buy_Item and Buy_Item_Special look up a shop entry by index, store that index, the popup data
 * and the callbacks in instance fields, then start an asynchronous purchase through Buy_Product.
 * The store later calls ProcessPurchase or OnPurchaseFailed, and both read those stored fields, so
 * only one purchase should be in progress at a time. ProcessPurchase validates the receipt
 * locally, grants and records special items, confirms the purchase and passes the stored index to
 * PopupManager.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class UnityIAP : MonoBehaviour, IStoreListener
{

	/// <summary>
	/// Static, so the store connection is shared by every instance; both fields are set only in
	/// OnInitialized, and IsInit treats the store as ready only when both are non-null.
	/// </summary>
	private static IStoreController storeController;
	private static IExtensionProvider extensionProvider;
	
	public const string productID1				= "stellarfox_item_cash1";
	public const string productID2				= "stellarfox_item_cash2";
	public const string productID3				= "stellarfox_item_cash3";
	public const string productID4				= "stellarfox_item_cash4";
	public const string productID5				= "stellarfox_item_cash5";
	public const string productIDStarter		= "stellarfox_item_starter";
	public const string productIDADRemove		= "stellarfox_item_adremove";
	public const string productIDInfinity_Oneday= "stellarfox_item_infinity_energy_1day";
	public const string productIDInfinity		= "stellarfox_item_infinity_energy_permanent";
	public const string productIDADRemoveInfinity = "stellarfox_item_perfect_package";
	public const string productIDADRemoveInfinitySale = "stellarfox_item_perfect_package_sale";
	public const string productIDDonation_1		= "stellarfox_donation_1";
	public const string productIDDonation_2		= "stellarfox_donation_2";
	public const string productIDDonation_3		= "stellarfox_donation_3";

	/// <summary>
	/// Index into Data.gemShop or Data.specialShop for the purchase in progress; it is written
	/// before buying and read by ProcessPurchase to tell PopupManager which entry was bought; it is
	/// reset to 0 on failure.
	/// </summary>
	int itemNum = -1;
	
	/// <summary>
	/// Each buy entry point clears the other kind's success callback, so only the callback for the
	/// current purchase stays set.
	/// </summary>
	Global.CALLBACK_INT successCall;
	Global.CALLBACK_SPECIAL successSpecialCall;
	Global.CALLBACK_NONE failedCall;
	PopupInformation popupinfo;
	SpecialItems goodsinfo;
	/// <summary>
	/// Set by ProcessPurchase for each product to choose BillingSpecialSuccess over BillingSuccess;
	/// donations count as special even though no item is granted for them.
	/// </summary>
	bool isSpecial = false;

	// Use this for initialization
	void Start () {
        Init_Purchase();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Reads the localized price from store metadata, so it needs initialization to have finished;
	/// storeController is null until OnInitialized runs.
	/// </summary>
	public string GetPriceTag(string pid){
		return storeController.products.WithID(pid).metadata.localizedPriceString;
    }
	
	/// <summary>
	/// Clears the plain success callback and stores the special-shop context, then maps the entry's
	/// pid to the matching product; a pid that matches no case starts no purchase and calls no
	/// callback.
	/// </summary>
	public void Buy_Item_Special(int item, PopupInformation info, SpecialItems goodsinfo, Global.CALLBACK_SPECIAL success, Global.CALLBACK_NONE failed){

		successCall = null;
		this.itemNum = item;
		this.popupinfo = info;
		this.goodsinfo = goodsinfo;
		successSpecialCall = success;
		failedCall = failed;

		// For example, if Data.specialShop[item].pid equals productIDADRemove,
		// Buy_Product(productIDADRemove) runs, and itemNum keeps item for the popup.
		switch(Data.specialShop[item].pid){

		case UnityIAP.productIDStarter:
				Buy_Product(UnityIAP.productIDStarter);
			break;
		case UnityIAP.productIDADRemove:
			Buy_Product(UnityIAP.productIDADRemove);
			break;
		case UnityIAP.productIDInfinity_Oneday:
			Buy_Product(UnityIAP.productIDInfinity_Oneday);
			break;
		case UnityIAP.productIDInfinity:
			Buy_Product(UnityIAP.productIDInfinity);
			break;
		case UnityIAP.productIDADRemoveInfinity:
			Buy_Product(UnityIAP.productIDADRemoveInfinity);
			break;
		case UnityIAP.productIDADRemoveInfinitySale:
			Buy_Product(UnityIAP.productIDADRemoveInfinitySale);
			break;
		case UnityIAP.productIDDonation_1:
				Buy_Product(UnityIAP.productIDDonation_1);
			break;
		case UnityIAP.productIDDonation_2:
				Buy_Product(UnityIAP.productIDDonation_2);
			break;
		case UnityIAP.productIDDonation_3:
				Buy_Product(UnityIAP.productIDDonation_3);
			break;
		}

	}

	/// <summary>
	/// Same pattern as Buy_Item_Special, for the five currency bundles in Data.gemShop.
	/// </summary>
	public void Buy_Item(int item, Global.CALLBACK_INT success, Global.CALLBACK_NONE failed){
		
		this.successSpecialCall = null;
		this.itemNum = item;
		this.successCall = success;
		failedCall = failed;

        switch(Data.gemShop[item].pid){
		case UnityIAP.productID1:
				Buy_Product(UnityIAP.productID1);
			break;
		case UnityIAP.productID2:
				Buy_Product(UnityIAP.productID2);
			break;
		case UnityIAP.productID3:
				Buy_Product(UnityIAP.productID3);
			break;
		case UnityIAP.productID4:
				Buy_Product(UnityIAP.productID4);
			break;
		case UnityIAP.productID5:
				Buy_Product(UnityIAP.productID5);
			break;
		}
	}
	
	/// <summary>
	/// Is Initialize Complete
	/// </summary>
	bool IsInit()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return storeController != null && extensionProvider != null;
	}
	
	/// <summary>
	/// Init Purchase
	/// </summary>
	void Init_Purchase()
	{
		// Skips building the store again when the static controller is already set, for example
		// when a second instance starts.
		if (IsInit())
			return;
		
		// Every product, including ad removal and permanent energy, is registered as Consumable,
		// so each purchase is confirmed and can be bought again; the special items are kept
		// through SIAddItems and SET_SPECIAL_PURCHASE_DATA in ProcessPurchase.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// The same id is used for both stores, so the product ids in each store must match these
		// constants exactly.
		builder.AddProduct(productID1, ProductType.Consumable, new IDs() { {productID1, "AppleAppStore"}, {productID1, "GooglePlay"}, });
		builder.AddProduct(productID2, ProductType.Consumable, new IDs() { {productID2, "AppleAppStore"}, {productID2, "GooglePlay"}, });
		builder.AddProduct(productID3, ProductType.Consumable, new IDs() { {productID3, "AppleAppStore"}, {productID3, "GooglePlay"}, });
		builder.AddProduct(productID4, ProductType.Consumable, new IDs() { {productID4, "AppleAppStore"}, {productID4, "GooglePlay"}, });
		builder.AddProduct(productID5, ProductType.Consumable, new IDs() { {productID5, "AppleAppStore"}, {productID5, "GooglePlay"}, });
		builder.AddProduct(productIDStarter, ProductType.Consumable, new IDs() { {productIDStarter, "AppleAppStore"}, {productIDStarter, "GooglePlay"}, });
		builder.AddProduct(productIDADRemove, ProductType.Consumable, new IDs() { {productIDADRemove, "AppleAppStore"}, {productIDADRemove, "GooglePlay"}, });
		builder.AddProduct(productIDInfinity_Oneday, ProductType.Consumable, new IDs() { {productIDInfinity_Oneday, "AppleAppStore"}, {productIDInfinity_Oneday, "GooglePlay"}, });
		builder.AddProduct(productIDInfinity, ProductType.Consumable, new IDs() { {productIDInfinity, "AppleAppStore"}, {productIDInfinity, "GooglePlay"}, });
		builder.AddProduct(productIDADRemoveInfinity, ProductType.Consumable, new IDs() { {productIDADRemoveInfinity, "AppleAppStore"}, {productIDADRemoveInfinity, "GooglePlay"}});
		builder.AddProduct(productIDADRemoveInfinitySale, ProductType.Consumable, new IDs() { {productIDADRemoveInfinitySale, "AppleAppStore"}, {productIDADRemoveInfinitySale, "GooglePlay"}});
		builder.AddProduct(productIDDonation_1, ProductType.Consumable, new IDs() { {productIDDonation_1, "AppleAppStore"}, {productIDDonation_1, "GooglePlay"}});
		builder.AddProduct(productIDDonation_2, ProductType.Consumable, new IDs() { {productIDDonation_2, "AppleAppStore"}, {productIDDonation_2, "GooglePlay"}});
		builder.AddProduct(productIDDonation_3, ProductType.Consumable, new IDs() { {productIDDonation_3, "AppleAppStore"}, {productIDDonation_3, "GooglePlay"}});
		
		// Initialization is asynchronous; the result arrives later through OnInitialized or
		// OnInitializeFailed, with this object as the listener.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Buy Product
	/// </summary>
	public void Buy_Product(string id)
	{
		// Failures here are only logged and failedCall is not invoked; the failure callback runs
		// only from OnPurchaseFailed or on an invalid receipt.
		try
		{
			if (IsInit())
			{
				Product product = storeController.products.WithID(id);
				
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously : '{0}'", product.definition.id));
					// Returns at once; the outcome comes back through ProcessPurchase or
					// OnPurchaseFailed.
					storeController.InitiatePurchase(product);
				}
				else
				{
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}
		catch (Exception e)
		{
			Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}

	/// <summary>
	/// Restore Purchase
	/// </summary>
	public void RestorePurchase()
	{
		if (!IsInit())
		{
			Debug.Log("RestorePurchase Fail! Not Init.");
			return;
		}
		
		// Restore runs only on Apple platforms; on any other platform the call just logs.
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("-----RestorePurchase Start-----");
			
			var apple = extensionProvider.GetExtension<IAppleExtensions>();
			
			// The callback only reports whether the restore ran; each restored transaction is
			// delivered again through ProcessPurchase.
			apple.RestoreTransactions((result) => {
				Debug.Log("Restore Purchases contining : " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	/// <summary>
	/// Init Failure, Callback
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason reason)
	{
		// storeController stays null, so IsInit stays false and every later buy or restore only
		// logs.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
	}
	

	/// <summary>
	/// Purchase Process, Callback
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Purchase Check
		bool valid = true;

		// Checks the receipt locally against the tangle data for both stores and this app's bundle
		// identifier, so a receipt issued for another app fails validation.
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		
		try
		{
			// Receipt Check
			IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
			
			Debug.Log ("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in result) {
				Debug.Log(productReceipt.productID);
				Debug.Log (productReceipt.purchaseDate);
				Debug.Log (productReceipt.transactionID);
			}
		}
		catch (IAPSecurityException)
		{
			// valid stays false, so no content is granted and the failure branch runs instead.
			Debug.Log("Invalid receipt, not unlocking content");
			valid = false;
		}

		if(valid)
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			// Currency bundles grant nothing in this method; with isSpecial false they go to
			// BillingSuccess with the stored itemNum.
			switch (args.purchasedProduct.definition.id)
			{
				case productID1:
					isSpecial = false;
					break;
				case productID2:
					isSpecial = false;
					break;
				case productID3:
					isSpecial = false;
					break;
				case productID4:
					isSpecial = false;
					break;
				case productID5:
					isSpecial = false;
					break;
				case productIDStarter:
				{
					// Each special product is recorded with SET_SPECIAL_PURCHASE_DATA and added to
					// Data.pData as an Item built from its product id, all before the popup is
					// shown.
					Global.pNetwork.SET_SPECIAL_PURCHASE_DATA(productIDStarter);
					Assets.Scripts.Item item = new Assets.Scripts.Item(UnityIAP.productIDStarter);
					Data.pData.SIAddItems(item);
					isSpecial = true;
					break;
				}
				case productIDADRemove:
				{
					Global.pNetwork.SET_SPECIAL_PURCHASE_DATA(productIDADRemove);
					Assets.Scripts.Item item = new Assets.Scripts.Item(UnityIAP.productIDADRemove);
					Data.pData.SIAddItems(item);
					isSpecial = true;
					break;
				}
				case productIDInfinity_Oneday:
				{
					Global.pNetwork.SET_SPECIAL_PURCHASE_DATA(productIDInfinity_Oneday);
					Assets.Scripts.Item item = new Assets.Scripts.Item(UnityIAP.productIDInfinity_Oneday);
					Data.pData.SIAddItems(item);
					isSpecial = true;
					break;
				}
				case productIDInfinity:
				{
					Global.pNetwork.SET_SPECIAL_PURCHASE_DATA(productIDInfinity);
					Assets.Scripts.Item item = new Assets.Scripts.Item(UnityIAP.productIDInfinity);
					Data.pData.SIAddItems(item);
					isSpecial = true;
					break;
				}
				case productIDADRemoveInfinity:
				{
					Global.pNetwork.SET_SPECIAL_PURCHASE_DATA(productIDADRemoveInfinity);
					Assets.Scripts.Item item = new Assets.Scripts.Item(UnityIAP.productIDADRemoveInfinity);
					Data.pData.SIAddItems(item);
					isSpecial = true;
					break;
				}
				case productIDADRemoveInfinitySale:
				{
					Global.pNetwork.SET_SPECIAL_PURCHASE_DATA(productIDADRemoveInfinitySale);
					Assets.Scripts.Item item = new Assets.Scripts.Item(UnityIAP.productIDADRemoveInfinitySale);
					Data.pData.SIAddItems(item);
					isSpecial = true;
					break;
				}
				// Donations only pick the special popup; nothing is recorded or added for them.
				case UnityIAP.productIDDonation_1:
					isSpecial = true;
					break;
				case UnityIAP.productIDDonation_2:
					isSpecial = true;
					break;
				case UnityIAP.productIDDonation_3:
					isSpecial = true;
					break;
			}

			Product purchased = args.purchasedProduct;
			
			// Confirming the purchase, together with returning Complete, finishes the transaction
			// so the store does not deliver it again.
			storeController.ConfirmPendingPurchase(purchased);
			
			// Uses the itemNum, popupinfo and goodsinfo set by the last buy call; for a restored
			// purchase these still hold whatever the last call set, or -1 and null if no buy call
			// has run.
			if(isSpecial){
				GameObject.Find("PopupManager").GetComponent<PopupManager>().BillingSpecialSuccess(itemNum, popupinfo, goodsinfo);
			}
			else{
				GameObject.Find("PopupManager").GetComponent<PopupManager>().BillingSuccess(itemNum);
			}
		}
		else
		{
			// Clears the stored context, calls failedCall once and then nulls it, so a later
			// failure cannot call it a second time.
			itemNum = 0;
			this.popupinfo = null;
			this.goodsinfo = null;
			successCall = null;
			successSpecialCall = null;

			if(failedCall != null)
			{
				failedCall.Invoke();
				failedCall = null;
			}
		}
		
		// Complete is returned on both paths, so a purchase with an invalid receipt is also
		// finished and not delivered again.
		return PurchaseProcessingResult.Complete;
	}
	
	
	/// <summary>
	/// Purchase Failed, Callback
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// Same cleanup as the invalid-receipt branch of ProcessPurchase.
		itemNum = 0;
		this.popupinfo = null;
		this.goodsinfo = null;
		successCall = null;
		successSpecialCall = null;
		
		if(failedCall != null)
		{
			failedCall.Invoke();
			failedCall = null;
		}
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}


	/// <summary>
	/// Initialized State, Callback
	/// </summary>
	public void OnInitialized(IStoreController sc, IExtensionProvider ep)
	{
        Debug.Log("OnInitialized : PASS");

        // Setting both references makes IsInit return true, which enables buying, restoring and
        // price lookup.
        storeController = sc;
		extensionProvider = ep;
	}
}
