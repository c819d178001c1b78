/*
 * Registers five consumable products with Unity IAP, starts store purchases from UI buttons and
 * turns each completed purchase into a coroutine from Integration.instance.DiamondConversion.
 * Awake sets the static instance and hides the starter-pack UI when its PlayerPrefs key exists,
 * then Start begins initialization. OnInitialized stores the controller and extensions that
 * IsInitialized checks, and every Buy method goes through that check before BuyProductID. The
 * store reports each finished purchase back through ProcessPurchase. The Click and Convert methods
 * work apart from the store: they check the hc balance, show a shared confirmation dialog, and
 * bind its button to the matching conversion.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Implements IStoreListener so that UnityPurchasing.Initialize(this, builder) delivers its
/// initialization and purchase callbacks to this object.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener {

    /// <summary>
    /// Stays null until OnInitialized runs, and IsInitialized relies on that, so nothing else
    /// should assign it.
    /// </summary>
    private IStoreController controller;
	private IExtensionProvider extensions;

	/// <summary>
	/// Set in Awake with no duplicate check, so if several instances exist, the last one to awake
	/// is the one kept.
	/// </summary>
	public static IAPManager instance;

    public IAPManager() {

    }


    #region Screens

    public GameObject IAPWindow;

    public GameObject StarterPack;

    public GameObject StarterPackHeadLine;

    public GameObject confirmationWindow;
    public Text confirmationWindowText;
    public Button confirmationWindowButton;

    public GameObject notEnoughDiamondsPopUp;

    public GameObject starterPackMapIcon;

    #endregion


    #region Variable

    /// <summary>
    /// Set to true by OnInitializeFailed and back to false on success; this class never reads it.
    /// </summary>
    public bool initFailed;

    #endregion

    void Awake() {
        instance = this;
        // Only the key's presence is checked, not its value, so the starter-pack UI stays hidden
        // on every later launch.
        if (PlayerPrefs.HasKey("starterPack")) {
            DisableStarterPack();
        }
    }

    // Use this for initialization
    void Start() {
        // Start runs after every Awake, so the static instance already exists when the store
        // begins initializing.
        if (controller == null) {
            InitializePurchasing();
        }
    }


    #region Tow Calls

    //Call to Initialiaze IAP API
    public void InitializePurchasing() {
        // Stops a second initialization only after OnInitialized has stored both references.
        if (IsInitialized()) {
            return;
        }

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        // Each product uses the same id on GooglePlay and AppleAppStore, so ProcessPurchase can
        // compare one plain id whichever store delivers the purchase.
        builder.AddProduct("145_diamonds", ProductType.Consumable, new IDs {
            { "145_diamonds", "GooglePlay" },
            {"145_diamonds", "AppleAppStore" }
        });

        builder.AddProduct("25_diamonds", ProductType.Consumable, new IDs {
            { "25_diamonds", "GooglePlay" },
            {"25_diamonds", "AppleAppStore" }
        });

        builder.AddProduct("325_diamonds", ProductType.Consumable, new IDs {
            { "325_diamonds", "GooglePlay" },
            {"325_diamonds", "AppleAppStore" }
        });

        builder.AddProduct("70_diamonds", ProductType.Consumable, new IDs {
            { "70_diamonds", "GooglePlay" },
            {"70_diamonds", "AppleAppStore" }
        });

        builder.AddProduct("starter_pack", ProductType.Consumable, new IDs {
            { "starter_pack", "GooglePlay" },
            {"starter_pack", "AppleAppStore" }
        });

        // Returns before the store answers; the result arrives later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// When the store is not ready, the tap only starts initialization and no purchase is queued,
    /// so the user has to tap again once it completes.
    /// </summary>
    public void Buy25Diamonds() {
        if (IsInitialized()) {
            BuyProductID("25_diamonds");
        }
        else {
            InitializePurchasing();
        }
    }

    public void Buy70Diamonds() {
        if (IsInitialized()) {
            BuyProductID("70_diamonds");
        }
        else {
            InitializePurchasing();
        }
    }

    public void Buy145Diamonds() {
        if (IsInitialized()) {
            BuyProductID("145_diamonds");
        }
        else {
            InitializePurchasing();
        }
    }

    public void Buy325Diamonds() {
        if (IsInitialized()) {
            BuyProductID("325_diamonds");
        }
        else {
            InitializePurchasing();
        }
    }

    public void BuyStarterPack() {
        if (IsInitialized()) {

            BuyProductID("starter_pack");

        }
        else {

            InitializePurchasing();
        }
    }
    #endregion

    #region Callbacks

    /// <summary>
    /// These two references together mark the store as ready for BuyProductID.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        this.controller = controller;
        this.extensions = extensions;
        initFailed = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        initFailed = true;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {

    }

    /// <summary>
    /// Maps the purchased id to the DiamondConversion arguments, for example "70_diamonds" starts
    /// DiamondConversion(70); an id that matches no branch grants nothing but is still logged and
    /// completed.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {

        // A consumable product has been purchased by this user.
        if (e.purchasedProduct.definition.id == "25_diamonds") {

            StartCoroutine(Integration.instance.DiamondConversion(25));
        }

        else if (e.purchasedProduct.definition.id == "70_diamonds") {

            StartCoroutine(Integration.instance.DiamondConversion(70));
        }

        else if (e.purchasedProduct.definition.id == "145_diamonds") {

            StartCoroutine(Integration.instance.DiamondConversion(145));
        }

        else if (e.purchasedProduct.definition.id == "325_diamonds") {

            StartCoroutine(Integration.instance.DiamondConversion(325));

        }
        else if (e.purchasedProduct.definition.id == "starter_pack") {

            // Unlike the diamond packs, the starter pack passes three arguments to
            // DiamondConversion.
            StartCoroutine(Integration.instance.DiamondConversion(50, 3000, true));

        }

        // Runs for every purchase, including an unmatched id.
        ScreenManager.instance.googleAnalytics.LogEvent("BoughtIAP", e.purchasedProduct.definition.id, Integration.instance.usercid, 1);
        OneSignal.SendTag("boughtIAP", "Purchaser");

        // Complete tells Unity IAP the transaction is finished, so the store does not deliver it
        // to ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    #endregion

    #region Helper Functions

    private bool IsInitialized() {
        return controller != null && extensions != null;
    }

    /// <summary>
    /// Any exception from the lookup or the purchase is logged and sent to analytics instead of
    /// being passed up to the button handler.
    /// </summary>
    private void BuyProductID(string productId) {

        // If Purchasing has been initialized ...
        try {
            if (IsInitialized()) {
                // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
                Product product = controller.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase) {
                    // The outcome arrives later through ProcessPurchase or OnPurchaseFailed, not
                    // from this call.
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    controller.InitiatePurchase(product);


                }
                // Otherwise ...
                else {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    ScreenManager.instance.googleAnalytics.LogEvent("BuyProductID: FAIL. Not purchasing product", Integration.instance.usercid, "fail", 1);
                }
            }
            // Otherwise ...
            else {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
                ScreenManager.instance.googleAnalytics.LogEvent("BuyProductID FAIL. Not initialized", Integration.instance.usercid, "fail", 1);
                // Starts initialization again, but the requested product is not bought once it
                // completes.
                InitializePurchasing();
            }
        }
        catch (Exception e) {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);

            // The whole exception text becomes part of the analytics event name.
            ScreenManager.instance.googleAnalytics.LogEvent("BuyProductID: FAIL. Exception during purchase. " + e, Integration.instance.usercid, "fail", 1);
        }

    }

    #endregion


    /// <summary>
    /// Checks the balance before opening the dialog; for example, with hc at 9 only
    /// notEnoughDiamondsPopUp is shown.
    /// </summary>
    public void Click10Diamonds() {
        if (GlobalManager.instance.userAuth.hc >= 10) {
            confirmationWindow.SetActive(true);

            confirmationWindowText.text = "Would you like to convert 10 diamonds to 500 cash?";

            // All four Click methods share one confirmation button, so the old binding must be
            // removed first; without this, a confirm after opening two dialogs would run both
            // conversions.
            confirmationWindowButton.onClick.RemoveAllListeners();
            confirmationWindowButton.onClick.AddListener(() => Convert10Diamonds());
        }
        else {
            //show message informing the user that the has not enough diamonds
            notEnoughDiamondsPopUp.SetActive(true);
        }
    }

    public void Click20Diamonds() {
        if (GlobalManager.instance.userAuth.hc >= 20) {
            confirmationWindow.SetActive(true);

            confirmationWindowText.text = "Would you like to convert 20 diamonds to 1100 cash?";
            confirmationWindowButton.onClick.RemoveAllListeners();
            confirmationWindowButton.onClick.AddListener(() => Convert20Diamonds());
        }
        else {
            //show message informing the user that the has not enough diamonds
            notEnoughDiamondsPopUp.SetActive(true);
        }
    }

    public void Click40Diamonds() {
        if (GlobalManager.instance.userAuth.hc >= 40) {
            confirmationWindow.SetActive(true);

            confirmationWindowText.text = "Would you like to convert 40 diamonds to 2300 cash?";
            confirmationWindowButton.onClick.RemoveAllListeners();
            confirmationWindowButton.onClick.AddListener(() => Convert40Diamonds());
        }
        else {
            //show message informing the user that the has not enough diamonds
            notEnoughDiamondsPopUp.SetActive(true);
        }
    }

    public void Click100Diamonds() {
        if (GlobalManager.instance.userAuth.hc >= 100) {
            confirmationWindow.SetActive(true);

            confirmationWindowText.text = "Would you like to convert 100 diamonds to 6000 cash?";
            confirmationWindowButton.onClick.RemoveAllListeners();
            confirmationWindowButton.onClick.AddListener(() => Convert100Diamonds());
        }
        else {
            //show message informing the user that the has not enough diamonds
            notEnoughDiamondsPopUp.SetActive(true);
        }
    }

    /// <summary>
    /// Checks the balance again when the user confirms, because it is read a second time here
    /// rather than carried over from Click10Diamonds.
    /// </summary>
    public void Convert10Diamonds() {
        if (GlobalManager.instance.userAuth.hc >= 10) {
            StartCoroutine(Integration.instance.DiamondConversion(10, 500));
        }
    }

    public void Convert20Diamonds() {
        if (GlobalManager.instance.userAuth.hc >= 20) {
            StartCoroutine(Integration.instance.DiamondConversion(20, 1100));
        }
    }

    public void Convert40Diamonds() {
        if (GlobalManager.instance.userAuth.hc >= 40) {
            StartCoroutine(Integration.instance.DiamondConversion(40, 2300));
        }
    }

    public void Convert100Diamonds() {
        if (GlobalManager.instance.userAuth.hc >= 100) {
            // The amounts match the dialog text in Click100Diamonds: 100 diamonds for 6000 cash.
            StartCoroutine(Integration.instance.DiamondConversion(100, 6000));
        } 
    }



    public void OpenIAPWindow() {
        IAPWindow.SetActive(true);
    }

    public void CloseIAPWindow() {
        IAPWindow.SetActive(false);
    }

    /// <summary>
    /// Hides the shop entry, its headline and the map icon together, so none of them stays visible
    /// on its own.
    /// </summary>
    public void DisableStarterPack() {
        StarterPack.SetActive(false);
        StarterPackHeadLine.SetActive(false);
        starterPackMapIcon.SetActive(false);
    }

}
