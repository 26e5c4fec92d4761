using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
public class Purchaser : MonoBehaviour, IStoreListener
{
    public static string kProductIDConsumable =     "consumable";
    public static string kProductIDNonConsumable =  "nonconsumable";
    public static string kProductIDSubscription =   "subscription";
    private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original"; 

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    private static Purchaser ins;
    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)
    // General product identifiers for the consumable, non-consumable, and subscription products.
    // Use these handles in the code to reference which product to purchase. Also use these values 
    // when defining the Product Identifiers on the store. Except, for illustration purposes, the 
    // kProductIDSubscription - it has custom Apple and Google identifiers. We declare their store-
    // specific mapping to Unity Purchasing's AddProduct, below.


    private ConfigurationBuilder builder;
    private System.Action<bool,object> initedCB;
    private System.Action<Product> purchaseCB;
    private bool isInited = false;
    private bool isIniting = false;
    private string bundleID = "com.examplestudio.zmc";
    #region Init
    /// <summary>
    /// Set on every Awake, so the last Purchaser to wake is the one returned.
    /// </summary>
    public static Purchaser Ins
    {
        get
        {
            return ins;
        }
    }
    void Awake()
    {
        ins = GetComponent<Purchaser>();
    }

    // Use this for initialization
    void Start()
    {
    }

    public void SetBundleID(string bundleID)
    {
        this.bundleID = bundleID;
    }

    /// <summary>
    /// The general productID is what BuyProductID and GetLocalizePrice take. When either store name
    /// is given, both store-specific IDs are mapped to it. The builder is created on the first
    /// call, so this must run before InitAddedProduct.
    /// </summary>
    public void AddProduct(ProductType type, string productID, string ggStoreName = "", string iosStoreName = "")
    {
        if (builder == null)
        {
            builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        }
        if (ggStoreName != string.Empty || iosStoreName != string.Empty)
            builder.AddProduct(productID, type, new IDs()
            {
                { ggStoreName, GooglePlay.Name },
                { iosStoreName, AppleAppStore.Name }
            });
        else
            builder.AddProduct(productID, type);
    }

#endregion
    public void InitAddedProduct(System.Action<bool, object> initedCB)
    {
        // Stops a second Initialize while one is in flight. The flag is cleared in both
        // OnInitialized and OnInitializeFailed, so a failed init can be retried.
        if (isIniting)
            return;
        isIniting = true;
        this.initedCB = initedCB;
        UnityPurchasing.Initialize(this, builder);

    }

    /// <summary>
    /// Set only by OnInitialized, whichever init path started it.
    /// </summary>
    public bool IsInited()
    {
        return isInited;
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

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(kProductIDConsumable, ProductType.Consumable);
        // Continue adding the non-consumable product.
        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);
        // And finish adding the subscription product. Notice this uses store-specific IDs, illustrating
        // if the Product ID was configured differently between Apple and Google stores. Also note that
        // one uses the general kProductIDSubscription handle inside the game - the store-specific IDs 
        // must only be referenced here. 
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
            { kProductNameAppleSubscription, AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, GooglePlay.Name },
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId, System.Action<Product> purchaseCB)
    {
        // A single callback slot, overwritten on every call. ProcessPurchase calls whatever was
        // set last, including for purchases the store delivers without a new BuyProductID.
        this.purchaseCB = purchaseCB;
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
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
        // The callback runs before the flags change, so inside it IsInited() is still false and
        // InitAddedProduct still returns at once.
        initedCB(true,null);
        isIniting = false;
        isInited = true;

    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        // As on success, isIniting is still true while the callback runs, so a retry must happen
        // after it returns.
        initedCB(false, error);
        isIniting = false;
        isInited = false;
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        var validPurchase = true; // Presume valid for platforms with no R.V.
        // The validator checks the receipt against the store key data and against bundleID.
        // SetBundleID must therefore match the app's real identifier before purchases are
        // processed.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), bundleID);


        try {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result) {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }

        catch (IAPSecurityException) 
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            purchaseCB(args.purchasedProduct);
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }


    /// <summary>
    /// Call only after initialization has succeeded and with a general ID that was added to the
    /// builder.
    /// </summary>
    public string GetLocalizePrice(string productID)
    {
        Product product = m_StoreController.products.WithID(productID);
        return m_StoreController.products.WithID(productID).metadata.localizedPriceString;
    }
}
