/*
 * Runs an in-game shop screen that sells items for coins, gems, rewarded ads or store purchases
 * through Unity IAP. Items are queued into m_list as string dictionaries by addItem, and Relist
 * rebuilds one button per entry in a two-column grid. Button clicks select an entry and onBuy
 * charges the player and grants the item. Purchase results arrive asynchronously through the
 * IStoreListener callbacks, which credit gems and redraw the list. The store controller and
 * extension provider are static, so every shop instance, including dialogs spawned by onBuyGems,
 * shares one initialized purchasing session guarded by GDataClassScript's m_shopIniting and
 * m_shopInited flags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;
using LitJson;

public class ShopScript : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Parent RectTransform for the generated item buttons; Relist resizes it to fit the grid.
    /// </summary>
    public GameObject m_content;

    /// <summary>
    /// Resource manager used to build item previews and icons; Relist finds it on the MapEditor
    /// object if it is unset.
    /// </summary>
    public ResManagerScript m_rm;

    public UIToolBarScript m_toolbar;

    /// <summary>
    /// Index into m_list of the selected entry; onBuy acts on it and relistSelect highlights the
    /// button whose m_buttonIndex matches.
    /// </summary>
    public int m_curItem = 0;
    /// <summary>
    /// Shop entries, each keyed by itemid, type, itemcategory, itemtype, name, note, currency,
    /// price, count and image, as filled by addItem.
    /// </summary>
    public List<Dictionary<string, string>> m_list;
    /// <summary>
    /// Button objects created by Relist, kept so they can be destroyed on the next rebuild and
    /// restyled by relistSelect.
    /// </summary>
    private List<GameObject> m_objList;

    public Sprite m_gemsIcon;
    public Sprite m_defaultImage;
    public Sprite m_selectImage;
    public Text m_coinsText;
    public Text m_gemsText;
    public GameObject m_buyButton;
    public GameObject m_buyGemsButton;

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    /// <summary>
    /// Set to "gems" for the gem-purchase dialog, which hides the regular buy buttons in Start.
    /// </summary>
    public string m_type = string.Empty;

    /// <summary>
    /// Set while a restore is in progress and cleared in HandleRestored.
    /// </summary>
    bool blnRestore = false;
    bool blnPressRestore = false;
    /// <summary>
    /// Overlay shown while a store purchase is pending and hidden by every purchase outcome.
    /// </summary>
    public GameObject m_maskObj;
    // Use this for initialization
    void Start()
    {
        // Purchasing is started before anything else so product prices can be read when the list
        // is drawn.
        InitializePurchasing();

        if (GDataClassScript.Instance.m_userPhotonServer)
        {
            PhotonNetwork.getShopList("abc", "food");
        }

        GDataClassScript.Instance.saveLog("log", "shop showed");


        // onBuyGems sets m_type before this Start runs, so the gem dialog also hides its buttons
        // here.
        if (m_type == "gems")
        {
            m_buyButton.SetActive(false);
            m_buyGemsButton.SetActive(false);
           
        }
    }

    /// <summary>
    /// Both static references are set together in OnInitialized, so either being null means
    /// initialization has not finished.
    /// </summary>
    bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    /// <summary>
    /// Builds the product set from the default Unity IAP catalog and starts asynchronous
    /// initialization; the result arrives in OnInitialized or OnInitializeFailed.
    /// </summary>
    void InitializePurchasing()
    {
        //if initend or initing, return.
        if (IsInitialized() || GDataClassScript.Instance.m_shopIniting)
        {
            return;
        }

        GDataClassScript.Instance.m_shopIniting = true;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // configure Fake Store UI flags
        StandardPurchasingModule.Instance().useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        // read Unity Catalog
        ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
        // Catalog items with store-specific IDs are registered with those IDs mapped to their
        // store names; the rest are added under their general id only.
        foreach (ProductCatalogItem item in catalog.allProducts)
        {
            {
                //add product to builder
                if (item.allStoreIDs.Count > 0)
                {
                    var ids = new IDs();
                    foreach (StoreID sID in item.allStoreIDs)
                    {
                        ids.Add(sID.id, new string[] { sID.store });
                    }
                    builder.AddProduct(item.id, item.type, ids);
                }
                else
                {
                    builder.AddProduct(item.id, item.type);
                }
            }
        }
        // Passes this object as the listener, so the purchase callbacks below fire on whichever
        // instance started initialization.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// In the editor restore only logs success; on devices it marks the restore as running and
    /// delegates to RestorePurchases.
    /// </summary>
    public void OnRestore()
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {

            Debug.Log("Restore success!");
        }
        else
        {
            blnRestore = true;
            RestorePurchases();

            blnPressRestore = true;
        }
    }

    /// <summary>
    /// Starts a store purchase for a catalog product id; the outcome is delivered later to
    /// ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        GDataClassScript.Instance.saveLog("log", "BuyProductID Buy ProductID: " + productId);

        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                Debug.Log("Buy ProductID: " + productId);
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
                    // The mask stays up until one of the purchase callbacks hides it.
                    if (m_maskObj)
                    {
                        m_maskObj.SetActive(true);
                    }
                }
                else
                {
                    // No purchase was started here, so the mask is hidden at once to avoid a stuck
                    // overlay.
                    if (m_maskObj)
                    {
                        m_maskObj.SetActive(false);
                    }

                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // Purchasing is not ready, so nothing will call back and the mask must be cleared
                // here.
                if (m_maskObj)
                {
                    m_maskObj.SetActive(false);
                }
                // ... report the fact Purchasing has not succeeded initializing yet.

                GDataClassScript.Instance.saveLog("log", "BuyProductID 没出初始化: " + productId);

                Debug.Log("没出初始化");
            }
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
            Debug.Log("没出初始化");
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
            apple.RestoreTransactions((result) =>
            {
                // Clears the restore flag and logs the outcome; restored products themselves come
                // through ProcessPurchase.
                HandleRestored(result);
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    void HandleRestored(bool result)
    {
        blnRestore = false;

        if (result)
        {
            Debug.Log("Restore success!");
        }
        else
        {
            Debug.Log("Restore Failed!");
        }
    }

    // Called when Unity IAP is ready to make purchases.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        GDataClassScript.Instance.saveLog("log", "OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Marks the shared purchasing state ready and releases the in-progress guard so later
        // calls see it initialized.
        GDataClassScript.Instance.m_shopInited = true;
        GDataClassScript.Instance.m_shopIniting = false;

        // Redraws the list now that localized store prices can replace the fallback price text.
        Relist();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        GDataClassScript.Instance.saveLog("log", "OnInitializeFailed InitializationFailureReason:" + error);

        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        GDataClassScript.Instance.m_shopIniting = false;
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    //iap callback
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Hides the pending-purchase overlay shown by BuyProductID.
        if (m_maskObj)
        {
            m_maskObj.SetActive(false);
        }

        // Credits gems by matching the purchased product id; each match adds to m_gemsCount,
        // refreshes the UI and saves the total locally.
        if( args.purchasedProduct.definition.id == "com.fenvato.sfgame.100gems" )
        {
            GDataClassScript.Instance.m_gemsCount += 100;
            GDataClassScript.Instance.updateUI();
            GDataClassScript.Instance.saveGemsToLoc();
        }
        if (args.purchasedProduct.definition.id == "com.fenvato.sfgame.400gems")
        {
            GDataClassScript.Instance.m_gemsCount += 500;
            GDataClassScript.Instance.updateUI();
            GDataClassScript.Instance.saveGemsToLoc();
        }

        if (args.purchasedProduct.definition.id == "com.fenvato.sfgame.1800gems")
        {
            GDataClassScript.Instance.m_gemsCount += 1800;
            GDataClassScript.Instance.updateUI();
            GDataClassScript.Instance.saveGemsToLoc();
        }

        //record the buyed.

        GDataClassScript.Instance.saveLog("buyed", args.purchasedProduct.definition.id);

        // Redraws the shop so balances and owned markers reflect the purchase.
        Relist();

        //update gems.
        GameObject obj = GameObject.Find("GemsTextInGameOver");
        // The game-over gem label exists only on that screen, so it is updated only when found.
        if (obj)
        {
            obj.GetComponent<Text>().text = GDataClassScript.Instance.m_gemsCount.ToString();
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        // Complete tells Unity IAP the purchase has been handled, so it is not delivered again on
        // the next launch.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Hides the overlay, logs the store-specific id and reason, and redraws so the shop returns to
    /// a usable state.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (m_maskObj)
        {
            m_maskObj.SetActive(false);
        }

        GDataClassScript.Instance.saveLog("log", String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        GDataClassScript.Instance.updateUI();
        Relist();

        //update gems.
        GameObject obj = GameObject.Find("GemsTextInGameOver");
        if (obj)
        {
            obj.GetComponent<Text>().text = GDataClassScript.Instance.m_gemsCount.ToString();
        }
    }


    /// <summary>
    /// Appends a shop entry for the item lid and returns its index in m_list; item details come
    /// from the map's rewardInfo JSON when present, otherwise from a temporary object's
    /// RewardCommonScript.
    /// </summary>
    public int addItem(
        string c_lid,
        string c_currency = "gems", float price = 1.00f, int c_count = 1, string c_image = "", string c_title = "", string c_note = ""
        )
    {
        //先获取itemInfo的值

        string strCategory = string.Empty;
        string strType = string.Empty;
        string strMt = string.Empty;
        string strName = string.Empty;

        //①先从地图中搜。
        ResManagerScript rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
        // Looks up the lid's index in the MapEditor resource manager and reads its rewardInfo
        // block, which supplies category, type, mt and itemName.
        JsonData jsonInfo = rm.getJson(rm.getIndexByLid(c_lid), "rewardInfo");
        if (jsonInfo != null)
        {
            strCategory = jsonInfo["category"].ToString();
            strType = jsonInfo["type"].ToString();
            strMt = jsonInfo["mt"].ToString();
            strName = jsonInfo["itemName"].ToString();
        }
        else
        {
            // Fallback for lids without rewardInfo: reads the fields from the item's components;
            // all four stay empty if no object or component is found.
            GameObject o = ResManagerScript.getGameObjectByLid(c_lid);

            if (o)
            {
                RewardCommonScript itemInfoSc = o.GetComponent<RewardCommonScript>();
                if (itemInfoSc)
                {
                    strCategory = itemInfoSc.m_category;
                    strType = itemInfoSc.m_type;
                    strMt = itemInfoSc.m_t;
                    strName = itemInfoSc.m_name;
                }

                DrawableItemScript itemScript = o.GetComponent<DrawableItemScript>();
                // The object is destroyed after reading unless its resource type is "pre", so
                // looking up info leaves no stray instance behind.
                if (itemScript && itemScript.m_resType != "pre")
                {
                    GameObject.Destroy(o);
                }
            }
        }


        // Created lazily so entries can be added before Relist or Start runs.
        if (m_list == null)
        {
            m_list = new List<Dictionary<string, string>>();
        }

        Dictionary<string, string> buyData = null;
        int index = 0;
        for (index = 0; index < m_list.Count; index++)
        {
            Dictionary<string, string> tmp = m_list[index];

            string curItemLid = string.Empty;
            tmp.TryGetValue("itemid", out curItemLid);

            if (curItemLid == c_lid)
            {
            }
        }

        if (buyData != null)
        {
            return index;
        }

        // The map's "mt" value is stored under "type"; onButtonClick, relistSelect and Relist
        // treat any type other than "m" as a one-time item that is shown as owned once the player
        // has it.
        buyData = new Dictionary<string, string>();
        buyData.Add("itemid", c_lid);
        buyData.Add("type", strMt);
        buyData.Add("itemcategory", strCategory);
        buyData.Add("itemtype", strType);
        // An empty title or note falls back to the item's own name or its note string from the
        // resource manager.
        if (c_title.Length > 0)
        {
            buyData.Add("name", c_title);
        }
        else
        {
            buyData.Add("name", strName);
        }
        if (c_note.Length > 0)
        {
            buyData.Add("note", c_note);
        }
        else
        {
            buyData.Add("note", rm.getString(rm.getIndexByLid(c_lid), "note"));
        }
        buyData.Add("currency", c_currency);
        // Price is stored as text and parsed again with float.Parse in onBuy.
        buyData.Add("price", price.ToString());
        buyData.Add("count", c_count.ToString());
        buyData.Add("image", c_image);

        m_list.Add(buyData);
        return m_list.Count - 1;
    }

    /// <summary>
    /// Handles a click on a generated button: selects that entry and, for ad or store-purchase
    /// entries, starts the ad or purchase immediately; coin and gem entries are only selected here
    /// and charged in onBuy.
    /// </summary>
    public void onButtonClick(GameObject c_obj)
    {
        GameObject o = c_obj;
        ButtonInfoScript bis = o.GetComponent<ButtonInfoScript>();

        // m_buttonIndex comes from Relist; an index outside m_list is ignored.
        if (bis.m_buttonIndex < 0 || bis.m_buttonIndex >= m_list.Count)
        {
            return;
        }
        // One-time items the player already owns cannot be selected again.
        if (m_list[bis.m_buttonIndex]["type"].ToString() != "m" && GDataClassScript.Instance.getItemCount(m_list[bis.m_buttonIndex]["itemid"], true) > 0)
        {
            return;
        }

        m_curItem = bis.m_buttonIndex;

        Dictionary<string, string> data = m_list[m_curItem];
        string strItemLid;
        data.TryGetValue("itemid", out strItemLid);
        string strCategory;
        data.TryGetValue("itemcategory", out strCategory);
        string strType;
        data.TryGetValue("itemtype", out strType);
        string strTarType;
        data.TryGetValue("type", out strTarType);
        string strPrice;
        data.TryGetValue("price", out strPrice);


        if (data["currency"] == "ad")
        {
            GDataClassScript.Instance.showRewardAd();
        }

        if (data["currency"] == "iap")
        {
            Debug.Log("iap");
            BuyProductID(strItemLid);
        }

        // Re-highlights buttons so the newly selected index is shown.
        relistSelect();
    }


    /// <summary>
    /// Restyles existing buttons without rebuilding them: owned one-time items show the bought
    /// image with price elements hidden, and only the button whose index equals m_curItem gets the
    /// selected sprite.
    /// </summary>
    public void relistSelect()
    {
        for (int i = 0; i < m_objList.Count; i++)
        {
            GameObject o = m_objList[i];
            ButtonInfoScript bis = o.GetComponent<ButtonInfoScript>();
            shopButtonScript ss = o.GetComponent<shopButtonScript>();
            // Same ownership rule as onButtonClick and Relist, applied per button.
            if (m_list[bis.m_buttonIndex]["type"].ToString() != "m" && GDataClassScript.Instance.getItemCount(m_list[bis.m_buttonIndex]["itemid"], true) > 0)
            {
                ss.m_buyedImage.SetActive(true);
                ss.m_priceTextAndImage.SetActive(false);
                ss.m_priceText.SetActive(false);
                ss.m_priceImage.SetActive(false);
            }

            if (m_curItem == bis.m_buttonIndex)
            {
                o.GetComponent<Image>().sprite = m_selectImage;
            }
            else
            {
                o.GetComponent<Image>().sprite = m_defaultImage;
            }
        }
    }

    /// <summary>
    /// Buys the selected entry: checks bag space, deducts coins or gems, then grants one unit and
    /// updates the item toolbar; ad and store-purchase entries leave early without granting
    /// anything here.
    /// </summary>
    public void onBuy()
    {
        Dictionary<string, string> data = m_list[m_curItem];
        string strItemLid;
        data.TryGetValue("itemid", out strItemLid);
        string strCategory;
        data.TryGetValue("itemcategory", out strCategory);
        string strType;
        data.TryGetValue("itemtype", out strType);
        string strTarType;
        data.TryGetValue("type", out strTarType);
        string strPrice;
        data.TryGetValue("price", out strPrice);

        // A non-null result from isCanAddItem is treated as no room in the bag, so nothing is
        // charged.
        if (GDataClassScript.Instance.isCanAddItem(strItemLid, 12, null, null, null, 1, true, null) != null)
        {
            GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("Your bag is full"));
            return;
        }

        Debug.Log("currency: " + data["currency"]);

        if (data["currency"] == "coins")
        {
            // The parsed price is compared as a float but subtracted after truncating to int; for
            // example a price of "50" with 60 coins passes and leaves 10.
            if (float.Parse(strPrice) > GDataClassScript.Instance.m_coinsCount)
            {
                GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("金币不够"));
                return;
            }
            GDataClassScript.Instance.m_coinsCount -= (int)float.Parse(strPrice);
        }

        if (data["currency"] == "gems")
        {
            if (float.Parse(strPrice) > GDataClassScript.Instance.m_gemsCount)
            {
                GDataClassScript.Instance.showNote(GDataClassScript.Instance.m_lng.getStr("宝石不够"));
                return;
            }
            GDataClassScript.Instance.m_gemsCount -= (int)float.Parse(strPrice);
        }

        // Rewarded ads and store purchases return before the item grant below.
        if (data["currency"] == "ad")
        {
            GDataClassScript.Instance.showRewardAd();
            return;
        }

        if (data["currency"] == "iap")
        {
            Debug.Log("iap: " + strItemLid);
            BuyProductID(strItemLid);
            return;
        }

        // Reached only for coin, gem or other currencies; the shop's own balance labels are
        // refreshed along with the shared UI.
        GDataClassScript.Instance.updateUI();

        m_coinsText.text = GDataClassScript.Instance.m_coinsCount.ToString();
        m_gemsText.text = GDataClassScript.Instance.m_gemsCount.ToString();

        //playerItems add
        Debug.Log("buy item lid: " + strItemLid);
        // Adds one unit and returns an id that is handed to the toolbar so the new item becomes
        // its current entry.
        string i = GDataClassScript.Instance.addItem(strItemLid, strCategory, strType, strTarType, 1, true, null);

        GameObject obj = GameObject.Find("UIItemMenu");
        if (obj)
        {
            UIToolBarScript bis = obj.GetComponent<UIToolBarScript>();
            if (bis)
            {
                bis.tryAdd(i);
                bis.m_curLid = i;
                bis.Relist(false);
            }
        }

        // Marks the item as owned if it is a one-time item.
        relistSelect();
    }

    void updatePlayerInfo()
    {
        GameObject obj = GameObject.Find("Player");
        if (obj)
        {
            if (GameObject.Find("PlayerImage"))
            {
                GameObject.Find("PlayerImage").GetComponent<Image>().sprite = obj.GetComponent<SpriteRenderer>().sprite;
            }
        }
    }

    /// <summary>
    /// Pauses the game and opens a second shop dialog limited to gem offers, parented under this
    /// shop and centered.
    /// </summary>
    public void onBuyGems()
    {
        Time.timeScale = 0;
        GameObject dlg = (GameObject)Resources.Load("ShopDlg");
        if (dlg)
        {
            dlg = GameObject.Instantiate(dlg);
            // Parenting, then zero anchored position and unit scale, keeps the instantiated dialog
            // centered at its prefab size.
            dlg.transform.parent = gameObject.transform;
            GDataClassScript.Instance.handleUI(dlg);

            //to be centered.
            dlg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            dlg.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            // Entries are added before Relist so the new dialog draws them at once; m_type is set
            // here so the dialog's own Start also hides its buy buttons.
            ShopScript t = dlg.GetComponentInChildren<ShopScript>();
            if (t != null)
            {
                t.addItem("com.fenvato.dungeongame.10gems", "ad", 1.0f, 10, "item/reward/gemsIcon", "10个宝石", "10个宝石");
                t.addItem("100gems", "iap", 0.99f, 100, "item/reward/gemsIcon", "100个宝石", "10个宝石");
                t.m_type = "gems";




                t.m_buyButton.SetActive(false);
                t.m_buyGemsButton.SetActive(false);

                t.Relist();
            }
        }
    }

    /// <summary>
    /// Rebuilds the whole shop: destroys old buttons, updates the balance labels, lays out one
    /// button per m_list entry in a grid and sizes m_content to hold them.
    /// </summary>
    public void Relist()
    {


        if (m_objList == null)
        {
            m_objList = new List<GameObject>();
        }

        if (m_objList != null)
        {
            foreach (var item in m_objList)
            {
                Destroy(item);
            }
        }
        if (m_objList != null)
        {
            m_objList.Clear();
        }

        // Requires ShopCoinsText and ShopGemsText to exist in the scene, because both are found by
        // name and used without a check.
        GameObject.Find("ShopCoinsText").GetComponent<Text>().text = GDataClassScript.Instance.m_coinsCount.ToString();
        GameObject.Find("ShopGemsText").GetComponent<Text>().text = GDataClassScript.Instance.m_gemsCount.ToString();

        //for the scrollview to set infomation
        if (m_list == null)
        {
            return;
        }

        //init content size
        RectTransform ccp = m_content.GetComponent<RectTransform>();
        // Content starts at the top-left with the shop panel's size; its height is replaced after
        // layout.
        ccp.anchoredPosition = new Vector2(0, 0);
        ccp.sizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta;

        //build obj to set.
        float left = 3.0f;
        float setWidth = 198.0f;
        float setHeight = setWidth;

        float splitVal = setHeight * 0.5f;

        // Spacing is recomputed from the leftover width: with a width of 800, (800 - 6) / 198
        // gives 4 columns, and (794 - 792) / 5 gives a spacing of 0.4.
        splitVal = 0;
        float hh = (ccp.sizeDelta.x - left * 2.0f) / (setWidth + splitVal);
        float h = (int)hh;

        splitVal = ((ccp.sizeDelta.x - left * 2.0f) - h * setWidth) / (h + 1);

        float setXval = splitVal + left;  //初始化容器位置
        float setYval = 0 - splitVal - left;

        // Landscape uses two columns per row; with the numbers above each button is (800 - 6.8 -
        // 0.4) / 2 = 396.4 wide, while portrait uses one button of 800 - 0.8 - 6 = 793.2.
        float itemDefaultWidth = (ccp.sizeDelta.x - (left + splitVal) * 2 - splitVal) / 2;
        if (Screen.height > Screen.width)
        {
            itemDefaultWidth = ccp.sizeDelta.x - splitVal * 2 - left * 2;
        }

        for (int idx = 0; idx < m_list.Count; idx++)
        {
            Dictionary<string, string> data = m_list[idx];
            string strItemLid;
            data.TryGetValue("itemid", out strItemLid);


            // Name and note labels show the entry at m_curItem, when those labels exist.
            if (idx == m_curItem)
            {
                GameObject nameObj = GameObject.Find("ShopNameLabel");
                if (nameObj)
                {
                    nameObj.GetComponent<Text>().text = data["name"];
                }

                nameObj = GameObject.Find("ShopNoteLabel");
                if (nameObj)
                {
                    nameObj.GetComponent<Text>().text = data["note"];
                }
            }

            //create
            if (m_rm == null)
            {
                m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
            }

            GameObject go = null;

            go = (GameObject)Resources.Load("UIShopButton");

            go = GameObject.Instantiate(go);
            m_objList.Add(go);

            // Each button is parented to m_content and given the computed position and size, with
            // its scale reset after parenting.
            go.transform.parent = m_content.transform;
            RectTransform u = go.GetComponent<RectTransform>();
            u.anchoredPosition = new Vector2(setXval, setYval);
            u.sizeDelta = new Vector2(itemDefaultWidth, setHeight);
            go.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            ButtonInfoScript bis = go.GetComponent<ButtonInfoScript>();
            if (bis)
            {
                bis.m_buttonID = strItemLid;
            }

            // get item icon and text.
            shopButtonScript bss = go.GetComponent<shopButtonScript>();
            if (bss)
            {
                bss.m_title.text = data["name"];

                GameObject curItem = null;
                if (strItemLid.Length > 0)
                {
                    // Builds the item from its lid so that gun stats can be read for the note
                    // text.
                    curItem = m_rm.makeObjectByLid(strItemLid);
                }

                if (curItem && curItem.GetComponent<GunScript>() != null)
                {
                    string strNote = string.Empty;

                    GunScript gunSc = curItem.GetComponent<GunScript>();

                    // Each gun type code from 0 to 8 adds its localized bracketed tag; types 0 and
                    // 7 use the same label.
                    if (gunSc.m_type == 0)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("标准") + "]";
                    }
                    if (gunSc.m_type == 1)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("散弹") + "]";
                    }
                    if (gunSc.m_type == 2)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("投射") + "]";
                    }
                    if (gunSc.m_type == 3)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("光线") + "]";
                    }
                    if (gunSc.m_type == 4)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("螺旋") + "]";
                    }
                    if (gunSc.m_type == 5)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("波浪") + "]";
                    }
                    if (gunSc.m_type == 6)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("宽幅") + "]";
                    }
                    if (gunSc.m_type == 7)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("标准") + "]";
                    }
                    if (gunSc.m_type == 8)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("环形") + "]";
                    }

                    if (gunSc.m_bounce != 0)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("反弹") + "]";
                    }
                    if (gunSc.m_followTarget)
                    {
                        strNote += "[" + GDataClassScript.Instance.getStr("跟踪目标") + "]";
                    }

                    // Damage per second is 1.05 raised to the gun level, times 15; level 0 shows
                    // 15 and level 10 shows about 24.4.
                    strNote += GDataClassScript.Instance.getStr("\r\n每秒输出") + ": " + (Mathf.Pow(1.05f, gunSc.m_level) * 10 * 1.5f).ToString();
                    RewardCommonScript itemInfoSc = curItem.GetComponent<RewardCommonScript>();
                    // The item's own note takes precedence over the entry's note.
                    if (itemInfoSc && itemInfoSc.m_note != null && itemInfoSc.m_note.Length > 0)
                    {
                        strNote += GDataClassScript.Instance.getStr(itemInfoSc.m_note);
                    }
                    else
                    {
                        strNote += GDataClassScript.Instance.getStr(data["note"]);
                    }

                    bss.m_note.text = strNote;
                }
                else
                {
                    bss.m_note.text = data["note"];
                }

                // Owned one-time items show only the bought marker; otherwise the currency picks
                // the price display.
                if (m_list[idx]["type"].ToString() != "m" && GDataClassScript.Instance.getItemCount(m_list[idx]["itemid"], true) > 0)
                {
                    bss.m_buyedImage.SetActive(true);
                }
                else if (data["currency"] == "coins")
                {
                    bss.m_priceTextAndImage.SetActive(true);
                    bss.m_textInPriceTextAndImage.text = data["price"];
                }
                else if (data["currency"] == "gems")
                {
                    bss.m_priceTextAndImage.SetActive(true);
                    bss.m_textInPriceTextAndImage.text = data["price"];
                    bss.m_iconInPriceTextAndImage.sprite = m_gemsIcon;
                }
                else if (data["currency"] == "ad")
                {
                    bss.m_priceImage.SetActive(true);
                }
                else
                {
                    // Any other currency is treated as a store product: if purchasing is not ready
                    // this retries initialization and shows the localized store price once
                    // available, otherwise a USD price built from the stored price string.
                    bss.m_priceText.SetActive(true);
                    if (m_StoreController == null)
                    {
                        InitializePurchasing();
                    }

                    if (m_StoreController != null && m_StoreController.products.WithID(strItemLid) != null)
                    {
                        bss.m_textInPriceText.text = m_StoreController.products.WithID(strItemLid).metadata.isoCurrencyCode + " "
                            + m_StoreController.products.WithID(strItemLid).metadata.localizedPrice.ToString();
                    }
                    else
                    {
                        bss.m_textInPriceText.text = "USD " + data["price"];
                    }
                }
            }

            // The icon comes from the resource manager's use-info icon, falling back to its plain
            // icon, and is replaced by the entry's image resource path when one is given.
            Image i = bis.m_image.GetComponent<Image>();
            i.sprite = m_rm.getIconInResUseInfo(strItemLid);
            if (i.sprite == null)
            {
                i.sprite = m_rm.getIconInRes(strItemLid);
            }
            if (data["image"] != null && data["image"].Length > 0)
            {
                i.sprite = Resources.Load<Sprite>(data["image"]);
            }


            // Links the button back to its m_list entry for onButtonClick and relistSelect.
            bis.m_buttonIndex = idx;

            // Moves right by one button plus spacing and wraps when the next button would pass the
            // content width; with the numbers above the third item wraps to x = 3.4 and y drops by
            // 198.4.
            setXval += itemDefaultWidth + splitVal;
            if (setXval + itemDefaultWidth + splitVal > ccp.sizeDelta.x)
            {
                setXval = splitVal + left;
                setYval -= setHeight + splitVal;
            }

            // Registers this shop's object as the receiver of the cell's click messages.
            go.AddComponent<TableViewCellClickScript>().m_msgReceiver = gameObject;
        }

        // An odd count leaves a half-filled last row that the loop never closed, so one more row
        // height is added.
        if (m_list.Count % 2 != 0)
        {
            setYval -= setHeight + splitVal;
        }

        // Content height is the distance reached downward plus one spacing; three items at width
        // 800 give 400.6.
        ccp.sizeDelta = new Vector2(ccp.sizeDelta.x, (setYval - splitVal) * -1);

        //to toolbar.
        if (m_toolbar == null)
        {
            GameObject obj = GameObject.Find("UIItemMenu");
            if( obj )
            {
                m_toolbar = obj.GetComponent<UIToolBarScript>();    
            }
        }

        if (m_toolbar)
        {
            m_toolbar.Relist(false);
        }

        relistSelect();
    }


    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "_buyItem")]
    static extern int _buyItem(string c_id, string msg);

}
