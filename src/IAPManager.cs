using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance;

    public Transform iapElementsContainerTransform;
    public GameObject iapElementPrefab;
    public TextMeshProUGUI uuidText;
    public TextMeshProUGUI currentGemCountText;
    public TMP_InputField redeemCodeInputField;
    public bool isInitializeSuccess;

    private static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)
    public static string keyGem1 = "gem1";
    public static string keyGem2 = "gem2";
    public static string keyGem3 = "gem3";
    public static string keyGem4 = "gem4";
    public static string keyGem5 = "gem5";

    public GameObject gemTutorialPanelGo;
    public TextMeshProUGUI gemTutorialPanelGemAmountText;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        gemValues.Add("gem1", 200);
        gemValues.Add("gem2", 600);
        gemValues.Add("gem3", 1300);
        gemValues.Add("gem4", 3000);
        gemValues.Add("gem5", 7000);

        gemTutorialPanelGo.SetActive(false);

        uuidText.text = SystemInfo.deviceUniqueIdentifier.Substring(0, 5);
    }


    private string GenerateRedeemCodeFromDeviceCode(string _deviceCode, string gemAmount)
    {
        string uuidHash = GenerateSHA512String(_deviceCode.ToUpper()).Substring(0, 5);
        string gemAmountCrypt = StringUtil.Crypt(gemAmount);
        string redeemCode = uuidHash + gemAmountCrypt;

        redeemCode = redeemCode.Remove(redeemCode.Length - 1);
        return redeemCode;
    }

    public void RedeemCodeButton()
    {
        string deviceCode = SystemInfo.deviceUniqueIdentifier.ToUpper();
        string uuidHash = GenerateSHA512String(deviceCode.Substring(0, 5)).Substring(0, 5);

        if (redeemCodeInputField.text.Length >= 5 && !usedRedeemCodes.Contains(redeemCodeInputField.text.ToUpper()) &&
            redeemCodeInputField.text.ToUpper().Substring(0, 5) == uuidHash)
        {
            int gemAmount = int.Parse(StringUtil.Decrypt(redeemCodeInputField.text.Substring(5) + "="));
            GameManager.instance.ShowOverlayInfoWithBg(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You got x gems."), gemAmount));
            GameManager.instance.AddGems(gemAmount);
            usedRedeemCodes.Add(redeemCodeInputField.text.ToUpper());
            UpdateGemsText();
            SaveManager.Save(GameManager.instance);
        }
        else
        {
            GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Invalid or already used code!"));
        }
    }

    // Function to generate SHA-512 hash string
    public static string GenerateSHA512String(string inputString)
    {
        // Create a SHA512 instance
        SHA512 sha512 = SHA512.Create();

        // Convert the input string to a byte array and compute the hash value
        byte[] bytes = Encoding.UTF8.GetBytes(inputString);
        byte[] hash = sha512.ComputeHash(bytes);

        // Convert the byte array to a string and return it
        return GetStringFromHash(hash);
    }

    // Function to convert the byte array to a string
    private static string GetStringFromHash(byte[] hash)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            result.Append(hash[i].ToString("X2"));
        }

        return result.ToString();
    }


    private Dictionary<string, int> gemValues = new Dictionary<string, int>();
    public List<string> usedRedeemCodes = new List<string>();

    public void UpdateGemsText()
    {
        currentGemCountText.text = GameManager.instance.GetCurrentGemAmount().ToString();
    }

    public void AddIapElements()
    {
        // remove old elements
        foreach (Transform child in iapElementsContainerTransform)
        {
            Destroy(child.gameObject);
        }

        // add elements to conatiner
        foreach (IAPElement iapElement in GameManager.instance.iapElementManager.elements)
        {
            GameObject iapItemGo = Instantiate(iapElementPrefab, iapElementsContainerTransform);
            iapItemGo.GetComponent<IAPElementUi>().Init(iapElement);
        }
    }

    private void Start()
    {
        AddIapElements();
        
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }


    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(keyGem1, ProductType.Consumable);
        builder.AddProduct(keyGem2, ProductType.Consumable);
        builder.AddProduct(keyGem3, ProductType.Consumable);
        builder.AddProduct(keyGem4, ProductType.Consumable);
        builder.AddProduct(keyGem5, ProductType.Consumable);
        
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void Buy1()
    {
        BuyProductID(keyGem1);
    }
    public void Buy2()
    {
        BuyProductID(keyGem2);
    }
    public void Buy3()
    {
        BuyProductID(keyGem3);
    }
    public void Buy4()
    {
        BuyProductID(keyGem4);
    }
    public void Buy5()
    {
        BuyProductID(keyGem5);
    }

    void BuyProductID(string productId)
    {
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
            GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not available, please try again later and make sure you are connected to the internet."));
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        isInitializeSuccess = true;

        UpdateLocalizedTexts();
    }

    public void UpdateLocalizedTexts()
    {
        if (!IsInitialized())
        {
            return;
        }
        IAPElement iapElement1 = GameManager.instance.iapElementManager.GetById(1);
        iapElement1.localizedPriceString = m_StoreController.products.WithID(keyGem1).metadata.localizedPriceString;

        IAPElement iapElement2 = GameManager.instance.iapElementManager.GetById(2);
        iapElement2.localizedPriceString = m_StoreController.products.WithID(keyGem2).metadata.localizedPriceString;

        IAPElement iapElement3 = GameManager.instance.iapElementManager.GetById(3);
        iapElement3.localizedPriceString = m_StoreController.products.WithID(keyGem3).metadata.localizedPriceString;

        IAPElement iapElement4 = GameManager.instance.iapElementManager.GetById(4);
        iapElement4.localizedPriceString = m_StoreController.products.WithID(keyGem4).metadata.localizedPriceString;

        IAPElement iapElement5 = GameManager.instance.iapElementManager.GetById(5);
        iapElement5.localizedPriceString = m_StoreController.products.WithID(keyGem5).metadata.localizedPriceString;
        
        UpdateElements();
    }

    private void UpdateElements()
    {
        if (iapElementsContainerTransform == null)
        {
            return;
        }
        foreach (Transform child in iapElementsContainerTransform)
        {
            child.GetComponent<IAPElementUi>().UpdateState();
        }
    }
    
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (gemValues.ContainsKey(args.purchasedProduct.definition.id))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GameManager.instance.AddGems(gemValues[args.purchasedProduct.definition.id]);
            
            string message = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You got x gems. Thank you for the purchase!"),
                gemValues[args.purchasedProduct.definition.id]);
            
            if (args.purchasedProduct.definition.id == "gem5")
            {
                message += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Please send me a screenshot from the google");
            }
            GameManager.instance.ShowOverlayInfoWithBg(message);
            SaveManager.Save(GameManager.instance);
        }
        else
        {
            GameManager.instance.ShowOverlayInfoWithBg(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider 
        // sharing this reason with the user to guide their troubleshooting actions.
        GameManager.instance.ShowOverlayInfoWithBg(string.Format("Purchase failed. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }


    public void ShowGemTutorialPanel(int gemAmount)
    {
        gemTutorialPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
        gemTutorialPanelGemAmountText.text ="You found " + gemAmount + " gems!";
        gemTutorialPanelGo.SetActive(true);
    }

    public void HideGemTutorialPanel()
    {
        gemTutorialPanelGo.SetActive(false);
    }

    public void ShowGemsPanel()
    {
        GameManager.instance.CloseBetaEndPopup();
        HideGemTutorialPanel();

        GameManager.instance.OpenQuestPanel("gems");
    }
}
