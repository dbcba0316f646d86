using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
	//you need to asign this to the product ID you want to buy and consume
	public static string kProductIDConsumable = "consumable";

	//you need to asign this to the product ID you want to buy and subscribe to
	public static string kProductIDSubscription = "subscription";

	//you need to asign this to the product ID you want to buy
	public static string kProductIDNonConsumable = "nonconsumable";

	//place the product name you want to subscribe to here
	private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new";

	private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original"; 

	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	[SerializeField]
	private GameObject charactersManager;
	[SerializeField]
	private GameObject unlockCharactersManager;
	[SerializeField]
	private GameObject uiManager;
	
	private static readonly bool IAPActivatedAndroid = true;
	private static readonly bool IAPActivatedIOS = true;

	private static Action<bool> qw;

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            Debug.Log("Initializing IAP");
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}
		
		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		
		// Add a product to sell / restore by way of its identifier.
        builder.AddProduct("175901", ProductType.NonConsumable);

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class.
		UnityPurchasing.Initialize(this, builder);
	}
	
	public bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyNonConsumable (string productId)
	{
		BuyProductID(productId);
	}

	public void PurchaseNoAds() 
	{
		BuyProductID("175901");
	}

    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // If the looked up product is recognized and purchaseable
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the purchase failure.
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

	public string GetPriceStringForProduct(string productId)
	{
		if (!IsInitialized() || m_StoreController.products == null || m_StoreController.products.WithID(productId) == null)
		{
			return null;
		}
		return m_StoreController.products.WithID(productId).metadata.localizedPriceString;
	}
	
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or 
			// retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	
	
	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");
		
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// A product has been purchased by this user.
		if (IsIdAProduct(args.purchasedProduct.definition.id))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			if (args.purchasedProduct.definition.id == "175901")
            {
				GameControl.gameControl.NoAdsPurchased();
            }
			else
            {
				GrantPlayerCharacter(args.purchasedProduct.definition.id);
				uiManager.GetComponent<CharactersUIManager>().OnPurchaseSuccess();
			}
		}
		// Or ... an unknown product has been purchased by this user.
		else
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
		
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	private bool IsIdAProduct(string id)
    {
		if (string.Equals(id, "175901"))
		{
			return true;
		}
		return false;
	}

	private void GrantPlayerCharacter(string id)
    {
		int unlockedId = int.Parse(id);
		CharactersControl.charactersControl.UnlockCharacterWithId(unlockedId);
		Character unlockedCharacter = CharactersControl.charactersControl.GetCharacterForId(unlockedId);
		GameControl.gameControl.selectedCharacter = unlockedCharacter;
		unlockCharactersManager.GetComponent<CharacterUnlocker>().UpdateAchievementsAfterUnlockingCharacter(unlockedCharacter);
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        
		if (failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
			GrantPlayerCharacter(product.definition.id);
			uiManager.GetComponent<CharactersUIManager>().OnPurchaseSuccess();
		}
	}

	public bool IsProductAvailableForPurchase(string id)
    {
		return IsInitialized() && m_StoreController.products.WithID(id) != null && m_StoreController.products.WithID(id).availableToPurchase;
    }
}
