/*
 * Runs a modal shop screen. On start it blocks player movement, picks a store logo, builds one
 * panel per shop entry that passes its scripts and is not maxed out, and fades the canvas in.
 * Panels are keyed by lowercased item ID in _ItemPanels. RefreshItemList walks them to recolour
 * titles by affordability, hide maxed-out items and move controller selection. A buy click runs
 * OnBtnBuy, which deducts money, records the purchase, runs the on-buy script and refreshes.
 * Closing fades out and destroys the object; input blocking is released in both DestroySelf and
 * OnGameDestroy.
 */
namespace HeadlinerEp2
{
  using UnityEngine;
  using UnityEngine.UI;
  using Headliner;
  using Headliner.Audio;

  public class CMHeadlinerEp2ShopScreenLogic : CMBaseBehaviour
  {
    //  State
    protected static bool     sIsShowing;

    //  Types

    [System.Serializable]
    public class CItemSpriteMapping
    {
      /// <summary>
      /// Matched case-insensitively against a shop entry's _Type in AddShopItem, and the first
      /// matching mapping in _ItemIcons wins.
      /// </summary>
      public string        _Key;
      public Sprite        _Sprite;
    }

    //  References
    [Header("Self refs")]
    public Graphic        _ItemPanelTemplate;
    /// <summary>
    /// Set in CreateItemList to the template's parent, so cloned panels become siblings of the
    /// hidden template.
    /// </summary>
    protected GameObject  _ItemsContainer;
    public Image          _StoreLogoNormal;
    public Image          _StoreLogoLiquorOnly;
    public Image          _ShopkeeperPortrait;
    public Text           _Moneys;
    public Button         _ExitButton;
    public Scrollbar      _VerticalScrollBar;
    public Sprite[]       _ShopKeeperHappySprites;
    /// <summary>
    /// Captured in OnGameStart from whatever the portrait shows at that moment, and put back after
    /// each happy-sprite timer.
    /// </summary>
    protected Sprite      _ShopKeeperDefaultSprite;

    public AudioClip      _sfxBuy;
    public AudioClip      _sfxNotEnoughMoney;

    public bool           _DebugLog;

    protected CanvasGroup _myCanvasGroup;

    [SerializeField]
    public System.Collections.Generic.List<CItemSpriteMapping>  _ItemIcons = new System.Collections.Generic.List<CItemSpriteMapping>();

    //  Settings
    [Header("Settings")]
    public float          _FadeInTime = 1;
    public float          _FadeOutTime = 1;
    public float          _ShopKeeperHappyDuration = 1;

    //  Private vars
    protected System.Collections.Generic.Dictionary<string, GameObject>  _ItemPanels = new System.Collections.Generic.Dictionary<string, GameObject>();

    //-------------------------------------------------------------------------
    public static bool IsShowing()
    {
      return sIsShowing;
    }

    //-------------------------------------------------------------------------
    override public void Awake()
    {
      base.Awake();

      // Expects a CanvasGroup on the same object. With _FadeInTime above 0 the screen starts
      // invisible and non-interactive until the fade tween reaches 1.
      _myCanvasGroup = GetComponent<CanvasGroup>();
      if (_FadeInTime > 0)
      {
        _myCanvasGroup.interactable = false;
        _myCanvasGroup.alpha = 0;
      }
    }

    //-------------------------------------------------------------------------
    override public void OnGameStart()
    {
      base.OnGameStart();

      sIsShowing = true;

      //  Get streetlogic to stop player from moving
      CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
      CMStreetLogic streetLogic = CMStreetLogic.Get();
      if (streetLogic)
        streetLogic.ToggleBlockPlayerInputCutscene(true);

      //  Cache default sprite for later
      if (_ShopkeeperPortrait)
      {
        _ShopKeeperDefaultSprite = _ShopkeeperPortrait.sprite;
      }

      //  Enable the right store logo
      if (_StoreLogoNormal && _StoreLogoLiquorOnly)
      {
        // The liquor-only logo shows only when the shopkeeper sells alcohol and the current day is
        // 9 or later. Day 8 keeps the normal logo even with alcohol enabled.
        bool bShowLiqourOnly = vars._ShopkeeperSellsAlcohol && vars._CurrentDay >= 9;
        _StoreLogoNormal.gameObject.SetActive(!bShowLiqourOnly);
        _StoreLogoLiquorOnly.gameObject.SetActive(bShowLiqourOnly);
      }

      CreateItemList();
      // Panels are built at once, but affordability colouring and controller selection wait for
      // the fade-in plus half a second: with _FadeInTime 1 that is 1.5 s.
      Invoke("RefreshItemList", _FadeInTime + 0.5f);

      if (!Inputter.IsPointerMode())
      {
        if (_VerticalScrollBar)
        {
          K.Log.Msg("ShopScreen Disabling Vertical Scrollbar in Non-pointer mode (i.e. Switch)");
          // A non-interactable Selectable is skipped by UI navigation, so controller input cannot
          // land on the scrollbar.
          _VerticalScrollBar.interactable = false;
        }
      }



      //  Fade in screen
      if (_FadeInTime > 0 && _myCanvasGroup)
      {
        // Tweens a value from 0 to 1 over _FadeInTime and calls UpdateCanvasFade by name on each
        // step.
        iTween.ValueTo(gameObject, iTween.Hash(  "from", 0f, "to", 1f, "time", _FadeInTime,
                                                    "onupdatetarget", gameObject, "onupdate", "UpdateCanvasFade"));
      }

      if (_Moneys)
      {
        // Shows the balance at open; RefreshItemList updates it after each purchase.
        _Moneys.text = CMHeadlinerEp2ScenarioProgress.Get().Vars._Money.ToString();
      }

    }

    //-------------------------------------------------------------------------
    override public void OnGameUpdate()
    {
      base.OnGameUpdate();

      //  Close screen on cancel
      if (  Inputter.GetButtonUp_Cancel() ||
            Inputter.GetButtonUp_Pause())
      {
        // Releasing either cancel or pause takes the same fade-out path as the close button.
        StartClosing();
      }


    }

    //-------------------------------------------------------------------------
    protected void UpdateCanvasFade(float inValue)
    {
      if (_myCanvasGroup)
      {
        _myCanvasGroup.alpha = inValue;
        // Interactivity is granted only at full opacity, so clicks are ignored during a fade.
        _myCanvasGroup.interactable = (inValue >= 1);
      }
    }

    //-------------------------------------------------------------------------
    //  Create a list of items/upgrades from shop data and populate the UI
    public void CreateItemList()
    {
      DebugLog("Creating item list...");

      //  Hide the template object
      _ItemPanelTemplate.gameObject.SetActive(false);

      //  Find the container that should hold all the instantiated objects
      _ItemsContainer = _ItemPanelTemplate.transform.parent.gameObject;

      //  Cache some refs
      var shopData = CMScenarioInfo.Get().GetComponent<CMShopData>();
      var shopDataState = CMShopDataState.Get();
      var scenarioVars = CMScenarioProgress.Get().Vars;

      //  Go through all the items/upgrades in the data
      DebugLog("Checking " + shopData._Data.Count + " items...");
      // An entry is shown only if its day script and requirement script both pass and its purchase
      // count is below _MaxPurchaseCount. With a max of 1 and one purchase already made, the entry
      // is skipped.
      foreach (var entry in shopData._Data)
      {
        //  Check the Day and Req scripts for this item. Only add it if its script evals to TRUE
        if (!CMHeadlinerEp2ScriptEvaluator.Get().CheckDayReq(entry._DayScript) ||
            !CMHeadlinerEp2ScriptEvaluator.Get().Check(entry._ReqScript))
        {
          DebugLog("Day/Req Script failed for item " + entry._ID + ": " + entry._Title);
          continue;
        }

        //  Check how many items I bought. If maxed out, don't show it
        if (shopDataState.GetPurchasedCount(entry._ID) >= entry._MaxPurchaseCount)
        {
          DebugLog("Purcahsed too many of item " + entry._ID + ": " + entry._Title);
          continue;
        }

        DebugLog("Adding item " + entry._ID + ": " + entry._Title);
        AddShopItem(entry);
      }
    }

    //-------------------------------------------------------------------------
    //  Refresh item panels with latest data
    public void RefreshItemList()
    {
      bool bHasAffordableItems = false;
      // Visits only panels made by CreateItemList, so an item filtered out at open never appears
      // here, even if it would qualify now.
      foreach (string itemId in _ItemPanels.Keys)
      {
        //  Cache some refs
        var shopData = CMScenarioInfo.Get().GetComponent<CMShopData>();
        var shopDataState = CMShopDataState.Get();
        var scenarioVars = CMScenarioProgress.Get().Vars;


        GameObject itemGO = _ItemPanels[itemId];
        CShopEntry entry = shopData.GetEntryByID(itemId);
        Text txtItemTitle = K.Unity.GetChildComponentRecursive<Text>(itemGO, "txtItemTitle");
        Button btnBuy = K.Unity.GetChildComponentRecursive<Button>(itemGO, "btnBuy");

        //  Check money
        bool bHasEnoughMoney = CMHeadlinerEp2ScenarioProgress.Get().Vars._Money >= entry._Price;
        if (bHasEnoughMoney)
        {
          if (txtItemTitle)
            txtItemTitle.color = Color.white;
        }
        else
        {
          if (txtItemTitle)
            txtItemTitle.color = Color.red;
        }

        //  Check item maxed out
        if (shopDataState.GetPurchasedCount(itemId) >= entry._MaxPurchaseCount)
        {
          // The panel is hidden but stays in _ItemPanels, so later refreshes still visit it. Being
          // inactive keeps its button from being selected below.
          itemGO.SetActive(false);
        }

        // Selection goes to the buy button of the first visible, affordable item in the order
        // _ItemPanels.Keys yields them; later affordable items don't change it.
        if (!bHasAffordableItems)
        {
          //  Set cur selected game object if we have money
          if (bHasEnoughMoney && btnBuy.gameObject.activeInHierarchy)
          {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(btnBuy.gameObject);
            bHasAffordableItems = true;
          }
        }


      }   //  iterate through shop entries

        // When no visible item is affordable, including when there are no panels, controller
        // selection falls back to the exit button.
        if (!bHasAffordableItems)
        {
          //  User can't buy anything - move to exit button
          UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(_ExitButton.gameObject);
        }

      //  Update players moneys
      if (_Moneys)
      {
        _Moneys.text = CMHeadlinerEp2ScenarioProgress.Get().Vars._Money.ToString();
      }
    }

    //-------------------------------------------------------------------------
    //  Instantiate teplate, populate it, and add it to the list
    protected void AddShopItem(CShopEntry item)
    {
      // The clone starts inactive, like the hidden template, and is activated only after it has
      // been filled in.
      GameObject go = GameObject.Instantiate<GameObject>(_ItemPanelTemplate.gameObject, _ItemsContainer.transform);
      Text txtItemTitle = K.Unity.GetChildComponentRecursive<Text>(go, "txtItemTitle");
      Text txtItemDesc = K.Unity.GetChildComponentRecursive<Text>(go, "txtItemDescription");
      Text txtItemPrice = K.Unity.GetChildComponentRecursive<Text>(go, "txtItemPrice");
      Image imgItemIcon = K.Unity.GetChildComponentRecursive<Image>(go, "imgItemIcon");

      if (txtItemTitle)
        txtItemTitle.text = CMHeadlinerEp2TextPreparer.Get().Prepare(item._Title, "Shop");

      if (txtItemDesc)
        txtItemDesc.text = CMHeadlinerEp2TextPreparer.Get().Prepare(item._Description, "Shop");

      if (txtItemPrice)
        txtItemPrice.text = item._Price.ToString() + CMHeadlinerEp2ScenarioInfo.Get().CurrencySymbol;

      if (imgItemIcon && _ItemIcons != null)
      {
        bool bIconFound = false;
        // Both sides are lowercased, so type "Food" matches key "food". With no match, an error is
        // logged and the icon is hidden.
        string sType = item._Type.ToLower();

        foreach (var entry in _ItemIcons)
        {
          if (sType == entry._Key.ToLower())
          {
            imgItemIcon.sprite = entry._Sprite;
            bIconFound = true;
            break;
          }
        }

        if (!bIconFound)
        {
          K.Log.Error("Shop Item [" + item._Title + "] has a type that doesn't match any shop icon: " + item._Type);
          imgItemIcon.gameObject.SetActive(false);
        }
      }

      //  Connect buy button click function
      {
        Button btnBuy = K.Unity.GetChildComponentRecursive<Button>(go, "btnBuy");
        if (btnBuy)
        {
          // The lambda captures this entry, so each panel's button buys its own item.
          btnBuy.onClick.AddListener(() =>
          {
            OnBtnBuy(item);
          });
        }
      }

      go.SetActive(true);

        // Keyed by lowercased ID. Dictionary.Add throws if the key already exists, which happens
        // when two shown entries share an ID ignoring case.
        _ItemPanels.Add(item._ID.ToLower(), go);
    }

    //-------------------------------------------------------------------------
    //  Shop upgrade/item is selected. run OnBuyScript and add it to list of bought items
    public void OnBtnBuy(CShopEntry inItem)
    {
      DebugLog("Buying " + inItem._ID + ": " + inItem._Title);

      // The buy button stays clickable when the item is unaffordable, since the red title is only
      // a hint. This check plays a sound and changes nothing.
      if (CMHeadlinerEp2ScenarioProgress.Get().Vars._Money < inItem._Price)
      {
        if (_sfxNotEnoughMoney)
          CMSceneMusicController.PlayUISFX(_sfxNotEnoughMoney);
        return;
      }

      //  Deduct money
      CMHeadlinerEp2ScenarioProgress.Get().Vars._Money -= inItem._Price;
      // Money is already deducted by this point. The purchase count is recorded next and the
      // on-buy script runs after it, so the script sees both the new balance and the new count.
      CMShopDataState shopDataState = CMShopDataState.Get();

      //  Do purchase
      shopDataState.Purchase(inItem._ID, 1);

      //  Run its on-buy script (if valid)
      if (!string.IsNullOrEmpty(inItem._OnBuyScript))
      {
        CMHeadlinerEp2ScriptEvaluator.Get().Effect(inItem._OnBuyScript);
      }

      //  Refresh item list (some items may no longer appear. some may have discounts)
      RefreshItemList();

      //  Play item-buy sfx
      if (_sfxBuy)
        CMSceneMusicController.PlayUISFX(_sfxBuy);

      //  Do "happy" animation on purchase
      if (_ShopkeeperPortrait && _ShopKeeperHappySprites != null && _ShopKeeperHappySprites.Length > 0)
      {
        // Shows a random happy sprite and schedules the restore by method name. Several quick
        // purchases schedule several restores, each of which fires in turn.
        _ShopkeeperPortrait.sprite = K.Utils.ArrayRandomElement(_ShopKeeperHappySprites);
        Invoke("RestoryShopkeeperDefaultSprite", _ShopKeeperHappyDuration);
      }

    }

    //-------------------------------------------------------------------------
    protected void RestoryShopkeeperDefaultSprite()
    {
      // Nothing is restored if no default sprite was captured in OnGameStart.
      if (_ShopkeeperPortrait && _ShopKeeperDefaultSprite)
      {
        _ShopkeeperPortrait.sprite = _ShopKeeperDefaultSprite;
      }
    }

    //-------------------------------------------------------------------------
    override public void OnGameDestroy()
    {
      // Clears the shared flag and unblocks input even when the object is destroyed without going
      // through StartClosing.
      sIsShowing = false;

      //  Allow streetlogic to move us around
      if (CMStreetLogic.Get())
        CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(false);

      base.OnGameDestroy();
    }

    //-----------------------------------------------------------------------------
    public void OnBtnCloseClick()
    {
      StartClosing();
    }

    //-----------------------------------------------------------------------------
    //  Starts closing sequence
    protected void StartClosing()
    {
      // Without a fade time or CanvasGroup there is no fade, but destruction is still scheduled
      // after _FadeOutTime; a value of 0 gives no delay.
      if (_FadeOutTime > 0 && _myCanvasGroup)
      {
        _myCanvasGroup.interactable = false;
        iTween.ValueTo(gameObject, iTween.Hash(
                                                    "from", 1f, "to", 0f, "time", _FadeOutTime,
                                                    "onupdatetarget", gameObject, "onupdate", "UpdateCanvasFade"));
      }
      Invoke("DestroySelf", _FadeOutTime);
    }

    //-----------------------------------------------------------------------------
    protected void DestroySelf()
    {
      //  Allow streetlogic to move us around
      if (CMStreetLogic.Get())
        CMStreetLogic.Get().ToggleBlockPlayerInputCutscene(false);

      //  Destroy this game object
      Destroy(gameObject);
    }

    //-------------------------------------------------------------------------
    //  Writes to log if debug log is TRUE
    protected void DebugLog(string inText)
    {
      if (_DebugLog)
        K.Log.Msg("CMHeadlinerEp2ShopScreenLogic: " + inText);
    }

  }
}
