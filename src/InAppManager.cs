using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The chips store: the store packs come from the server (GetPayments) and are registered with the
/// billing service by their codes. Once the store is initialized, what waited for it opens. A
/// purchase goes through the billing service; only a paid one is sent to the server to verify.
/// </summary>
public class InAppManager : MonoBehaviour, IStoreListener
{
    /// <summary>What the next purchase is for (Gift: chips for playerId).</summary>
    public static Purchase purchase;
    public string playerId;
    public InappSettings inApSettings = new InappSettings();

    private IStoreController storeController;

    public IStoreController GetStoreController()
    {
        return storeController;
    }

    public bool IsInitialized()
    {
        return storeController != null;
    }

    /// <summary>
    /// Initializes the store with the codes of inApSettings.store, asking the server for them first
    /// when they are not loaded (GetPayments calls Init again).
    /// </summary>
    public void Init()
    {
        if (IsInitialized())
        {
            OpenWaiting();
            return;
        }
        if (inApSettings == null || inApSettings.store == null)
        {
            Provider.Instance.ConnectionManager.GetPayments("android");
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (InappSettings.Store item in inApSettings.store)
        {
            builder.AddProduct(item.code, ProductType.Consumable);
        }
        if (inApSettings.vip != null)
        {
            foreach (InappSettings.Vip item in inApSettings.vip)
            {
                builder.AddProduct(item.code, ProductType.Consumable);
            }
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>Buys one product by its code.</summary>
    public void BuyProductID(string code)
    {
        if (!IsInitialized())
        {
            Init();
            return;
        }
        storeController.InitiatePurchase(code);
    }

    /// <summary>
    /// Opens what asked for the store before it was ready: the profile's chips shop, the
    /// leaderboard's send-chips, and fills an open chips shop.
    /// </summary>
    private void OpenWaiting()
    {
        ProfileController profile = SingletonCustom<ProfileController>.Instance;
        if (profile != null && profile.chipsInit)
        {
            profile.chipsInit = false;
            if (profile.tempChipsData != null)
            {
                profile.tempChipsData.Click();
            }
        }
        LeaderBoardController leaderboard = SingletonCustom<LeaderBoardController>.Instance;
        if (leaderboard != null && leaderboard.openBeforeInitInApp)
        {
            leaderboard.openBeforeInitInApp = false;
            if (leaderboard.tempOpenSendChips != null)
            {
                leaderboard.tempOpenSendChips.Click();
            }
        }
        if (ChipsShop.Instance != null && ChipsShop.Instance.gameObject.activeInHierarchy)
        {
            ChipsShop.Instance.InitChipsPage();
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        OpenWaiting();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("[InAppManager] store not initialized: " + error);
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "The store is not available now.");
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string receiver = purchase == Purchase.Gift && !string.IsNullOrEmpty(playerId) ? playerId : Singleton<PlayerHolder>.Instance.userInfo.id.ToString();
        Provider.Instance.ConnectionManager.VerifyPayment(e.purchasedProduct.definition.id, e.purchasedProduct.receipt, receiver);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("[InAppManager] purchase of " + product.definition.id + " failed: " + reason);
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "The purchase was not completed (" + reason + ").");
    }
}
