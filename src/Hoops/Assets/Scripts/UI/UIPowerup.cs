/*
 * Runs the powerup selection screen and the in-game powerup HUD: it lets the player fill three
 * slots from a scrolling grid of powerups, settles what that costs, and fires equipped powerups
 * during play. Start caches the UI objects by hierarchy path, and YieldStart hides them one frame
 * later. A grid click either opens an unlock or store dialog, or equips the powerup in the first
 * free slot. Equipping uses an owned use or adds the price to a pending cost, and OnClick_Continue
 * charges that cost and saves it through SaveLoadManager. During play, a slot press goes through
 * UsePowerUp, which sets powerUpBall, and ResetPowerups counts shots until the ball goes back to
 * normal. The slot arrays, the pending cost, menuMode, powerUpBall and the static USING_POWERUP
 * flag are the state these paths share.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Screen and HUD slot widgets are kept in pairs for indices 0 to 2, and most slot methods update
/// both members of the pair together. Show, Hide and the aspect helpers are inherited from HoopsUI.
/// </summary>
public class UIPowerup : HoopsUI
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so if a second instance awakes it replaces the first
    /// as the value returned by instance.
    /// </summary>
    private static UIPowerup _instance;
    
    /// <summary>
    /// Set true only when a slot press activates a powerup outside menu mode; OnRelease_Powerup,
    /// GameRestarted and Awake set it false again.
    /// </summary>
    public static bool USING_POWERUP = false;
    
    /// <summary>
    /// Values 1 to 9 map one to one onto the nine grid widgets. NONE marks an empty slot. LOCKED is
    /// what EquipNone puts in a slot, and COUNT is one past the last real powerup.
    /// </summary>
    public enum POWERUP
    {
        LOCKED      = -1,
        NONE        = 0,
        HOOP_SIZE   = 1,
        MAGNET      = 2,
        FREEZE_TIME = 3,
        EXTRA_BALL  = 4,
        CURRENCY_BALL = 5,
        PLASMA_A    = 6,
        PLASMA_B    = 7,
        MULTI_BALL  = 8,
        SMOKE_BALL  = 9,
        COUNT = 10,
    }
    
    /// <summary>
    /// Remembers which screen opened the not-enough-currency panel, so that closing the panel can
    /// reopen that screen.
    /// </summary>
    public enum SCREEN
    {
        NONE            = 0,
        POWERUP_UNLOCK  = 1,
    }
    
    private const int ZERO = 0;
    private const int ONE = 1;
    private const int TWO = 2;
    
    /// <summary>
    /// Uses added for each slot bought during selection, committed in OnClick_Continue.
    /// </summary>
    [HideInInspector]
    public const int POWERUP_INCREMENT = 1;
    /// <summary>
    /// Uses granted when a powerup is unlocked with currency; the confirm dialog also shows this as
    /// the item quantity.
    /// </summary>
    [HideInInspector]
    public const int POWERUP_UNLOCK_INCREMENT = 3;
    private const string ANIM_POWERUP_GAMEMODE = "Powerup_GameMode";
    private const string ANIM_POWERUP_DESTINATION = "Powerup_Destination";
    
    private Transform _transform;
    private SaveLoadManager _saveLoadManager;

    // Selections for the current game
    private POWERUP[] _powerupsPurchased;
    /// <summary>
    /// Powerup recorded for each of the three slots. SetSlotIcon writes it, and HandleMenuUnequip
    /// and DisablePowerup set an entry to NONE. HandleMenuUnequip counts duplicates from this
    /// array.
    /// </summary>
    public POWERUP[] _powerupSlots;
    /// <summary>
    /// Total price of slots bought in this selection session that has not been charged yet. It is
    /// added on purchase, reduced (never below zero) when a bought slot is removed, and subtracted
    /// from currency only in OnClick_Continue.
    /// </summary>
    private int _powerupSelectionCost;

    /// <summary>
    /// Shots taken with the current powerup ball. DisablePowerup sets it to zero and ResetPowerups
    /// increments it.
    /// </summary>
    private int powerUpIndex;
    [HideInInspector]
    public Basketball.BALL_TYPE powerUpBall;

    /// <summary>
    /// Colliders under the powerup screen and the scroll panel, gathered in Start.
    /// Show_PowerupSelection disables them in tutorial mode and ResetColliders enables them again.
    /// </summary>
    private BetterList<Collider> powerup_colliders;

    public static UIPowerup instance { get { return _instance; } }
    
    public POWERUP[] powerupSlots
    {
        get { return _powerupSlots; }
    }

    /// <summary>
    /// The two arrays each have three entries, one per slot index 0 to 2, and every entry starts
    /// empty. SaveLoadManager.instance is read here, so that singleton must already be assigned
    /// when this Awake runs.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        
        _transform = transform;
        
        _saveLoadManager = SaveLoadManager.instance;
        _powerupsPurchased = new POWERUP[3];
        _powerupsPurchased[ 0 ] = POWERUP.NONE;
        _powerupsPurchased[ 1 ] = POWERUP.NONE;
        _powerupsPurchased[ 2 ] = POWERUP.NONE;
        _powerupSlots = new POWERUP[3];
        _powerupSlots[ 0 ] = POWERUP.NONE;
        _powerupSlots[ 1 ] = POWERUP.NONE;
        _powerupSlots[ 2 ] = POWERUP.NONE;
        menuMode = true;
        USING_POWERUP = false;
    }

	/// <summary>
	/// Only looks up and caches objects; hiding them waits for YieldStart. The Initialize calls
	/// only store references, so their order among themselves does not matter here.
	/// </summary>
	private void Start()
	{
		gameObject.SampleAnimationsInChildren();
		UIRoot r = GetComponentInChildren<UIRoot>();
		r.SampleAtlases();
		
		// UIRoot manualHeight is set from the inherited GetModifiedAspectRatio; Reset_AspectRatio
		// repeats this later.
		r.manualHeight = GetModifiedAspectRatio();
		
		// Must exist before InitializePowerup and InitializeScrollPowerup, because both append to
		// it by ref.
		powerup_colliders = new BetterList<UnityEngine.Collider>();

        InitializeConfirmUnlock();
        InitializePowerup();
        InitializeScrollPowerup();
        InitializeNotEnoughGP();
        InitializeShopPremiumInfinitePowerups();
        InitializeServerMessage();
        InitializeTutorial();

		// Samples the child animations a second time and waits for the root's atlas sampling
		// coroutine to finish.
		StartCoroutine( HandleSampling() );
        StartCoroutine(YieldStart());
    }
    
    /// <summary>
    /// Yielding 0 waits one frame. After that, each panel cached in Start is hidden, so during the
    /// first frame the panels keep whatever active state the scene gave them.
    /// </summary>
    IEnumerator YieldStart(){
        yield return 0;
        Yield_InitializeConfirmUnlock();
        Yield_InitializePowerup();
        Yield_InitializeScrollPowerup();
        Yield_InitializeNotEnoughGP();
        Yield_InitializeShopPremiumInfinitePowerups();
        Yield_InitializeServerMessage();
        Yield_InitializeTutorial();
    }

    private void OnDestroy()
    {
        _instance = null;
    }

	IEnumerator HandleSampling()
	{
		gameObject.SampleAnimationsInChildren();
		yield return StartCoroutine( GetComponentInChildren<UIRoot>().SampleAtlases() );
	}

	/// <summary>
	/// Puts the ball back to REGULAR, clears the usage flag and lets the three screen slot widgets
	/// run their own restart logic. The HUD widgets are not reset here.
	/// </summary>
	private void GameRestarted()
    {
        powerUpBall = Basketball.BALL_TYPE.REGULAR;
        USING_POWERUP = false;
        Powerup00.OnRestart();
        Powerup01.OnRestart();
        Powerup02.OnRestart();
    }

    // Powerup
    private void InitializePowerup()
    {
        // Transform.Find returns null for a missing path, so any renamed object along these paths
        // causes a NullReferenceException on the next chained call.
        Transform toPowerup = _transform.Find("2D Foreground/Anchor/Powerup");

        Transform tPowerupMenuScreen = toPowerup.Find("Screen");

        _goPowerupScreen = tPowerupMenuScreen.gameObject;
        
        _goPowerupMenus = _transform.Find("2D Foreground/Anchor/PowerupOverlay/Menus").gameObject;

        _goPowerupHUD 	= toPowerup.Find("Anchor_Left/HUD").gameObject;
        _goReturn       = toPowerup.Find("Anchor_BottomLeft/Return").gameObject;
        
        _goContinue = toPowerup.Find("Anchor_BottomRight/Continue").gameObject;
        _goMainMenu = toPowerup.Find("Anchor_BottomLeft/Menu").gameObject;
  
        // Screen slot widgets. The index passed to Initialize is the same slotIndex that the
        // OnPress handlers and EquipPowerup use.
        Powerup00       = tPowerupMenuScreen.Find("Anchor_Top/Powerup00").GetComponent<PowerupSlotWidget>();
        Powerup01       = tPowerupMenuScreen.Find("Anchor_Top/Powerup01").GetComponent<PowerupSlotWidget>();
        Powerup02       = tPowerupMenuScreen.Find("Anchor_Top/Powerup02").GetComponent<PowerupSlotWidget>();
        
        Powerup00.Initialize( 0 );
        Powerup01.Initialize( 1 );
        Powerup02.Initialize( 2 );

        // HUD copies of the three slots, using the same indices, shown during play by
        // Show_PowerupControl.
        Powerup00_HUD 	= toPowerup.Find("Anchor_Left/HUD/Powerup00").GetComponent<PowerupSlotWidget>();
        Powerup01_HUD 	= toPowerup.Find("Anchor_Left/HUD/Powerup01").GetComponent<PowerupSlotWidget>();
        Powerup02_HUD 	= toPowerup.Find("Anchor_Left/HUD/Powerup02").GetComponent<PowerupSlotWidget>();
        
        Powerup00_HUD.Initialize( 0 );
        Powerup01_HUD.Initialize( 1 );
        Powerup02_HUD.Initialize( 2 );
        
        _goPowerUpTitle = tPowerupMenuScreen.Find("Title").gameObject;
		_goListingBacking = tPowerupMenuScreen.Find("scroll_backing").gameObject;

        // Adds every collider under the Powerup subtree to the shared list used by the tutorial to
        // disable input.
        CacheCollidersRecursively(ref powerup_colliders, toPowerup);
    }
    
    /// <summary>
    /// Hides the selection screen, its navigation buttons and the HUD slots, so the screen starts
    /// closed until ShowPowerupScreen opens it.
    /// </summary>
    void Yield_InitializePowerup(){
        Hide(_goPowerupScreen);
        Hide(_goReturn);
        Hide(_goContinue);
        Hide(_goMainMenu);
        
        Powerup00_HUD.Hide();
        Powerup01_HUD.Hide();
        Powerup02_HUD.Hide();
    }

    /// <summary>
    /// Refreshes the grid before the screen is shown. Showing a widget goes in this order: game
    /// type first, then quantity re-enable, then counts and lock icons. The tint flag is not read
    /// here.
    /// </summary>
    private void PreparePowerupData(bool showTintBacking)
    {
        // Closing the confirm dialog also shows the scroll view, Continue, backing and slot
        // widgets again.
        Hide_ConfirmPowerupUnlock();

        LoadManager.GAME_TYPE gameMode = LoadManager.GetGameTypeFromDetailedType();
        
        HoopSize.        HandleGameType( gameMode );
        Magnet.          HandleGameType( gameMode );
        FreezeTime.      HandleGameType( gameMode );
        ExtraBall.       HandleGameType( gameMode );
        CurrencyBall. HandleGameType( gameMode );
        PlasmaA.       HandleGameType( gameMode );
        PlasmaB.       HandleGameType( gameMode );
        MultiBall.       HandleGameType( gameMode );
        SmokeBall.       HandleGameType( gameMode );
        
        // Quantities are re-enabled before UpdateQuantities writes new values into them.
        HoopSize.                ReEnableQuantity();
        Magnet.                  ReEnableQuantity();
        FreezeTime.              ReEnableQuantity();
        ExtraBall.               ReEnableQuantity();
        CurrencyBall.         ReEnableQuantity();
        PlasmaA.               ReEnableQuantity();
        PlasmaB.               ReEnableQuantity();
        MultiBall.               ReEnableQuantity();
        SmokeBall.               ReEnableQuantity();
        UpdateQuantities();
        
        
        // GetInt returns 0 for a missing key, so the free-gold entry appears only when
        // incentivized ads are set to 1 and the ShowTutorial key exists.
        if(PlayerPrefs.GetInt(GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY) == 1 && PlayerPrefs.HasKey("ShowTutorial") )
        {
            _gPowerupGetFreeGold.SetActive(true);
        }
        else
        {
            _gPowerupGetFreeGold.SetActive(false);
        }

        // The grid hides inactive children, so it is laid out again once the free-gold entry has
        // been toggled. repositionNow asks NGUI to lay it out again on its next update as well.
        uiGrid.Reposition();
        uiGrid.repositionNow = true;
        
        // The HUD slots are cleared and then equipped from the screen slots, so the HUD matches
        // the selection screen exactly.
        Powerup00_HUD.Unequip();
        Powerup01_HUD.Unequip();
        Powerup02_HUD.Unequip();
        Powerup00_HUD.Equip(Powerup00.powerup);
        Powerup01_HUD.Equip(Powerup01.powerup);
        Powerup02_HUD.Equip(Powerup02.powerup);
    }

    /// <summary>
    /// Builds the scrolling grid: it finds the panel, assigns each named child a PowerupWidget with
    /// its powerup type, and collects the widgets for lookup.
    /// </summary>
    private void InitializeScrollPowerup()
    {
        Transform toScrollPanelPowerup  = _transform.Find("2D Foreground/Anchor/ScrollPanel_Powerup");
        _goPowerupScrollView = toScrollPanelPowerup.gameObject;
        
        _pPowerupScrollView 		    = toScrollPanelPowerup.GetComponent<UIPanel>();
        _tPowerupGrid                   = toScrollPanelPowerup.Find("Grid");
        _gPowerupGetFreeGold            = _tPowerupGrid.Find("01a_FreeGold").gameObject;

        // Depends on _pPowerupScrollView, which is assigned just above.
        ResetPowerupsScroll();

        // The type comes from the Initialize calls below, not from the child names. For example,
        // child 04 is CurrencyBall while CURRENCY_BALL is enum value 5.
        HoopSize 					    = _tPowerupGrid.Find("01_HoopSize").gameObject               .AddPowerupWidget();
        Magnet 						    = _tPowerupGrid.Find("02_Magnet").gameObject                 .AddPowerupWidget();
        FreezeTime 					    = _tPowerupGrid.Find("03_FreezeTime").gameObject             .AddPowerupWidget();
        CurrencyBall 				    = _tPowerupGrid.Find("04_CurrencyBall").gameObject           .AddPowerupWidget();
        ExtraBall 					    = _tPowerupGrid.Find("05_ExtraBall").gameObject              .AddPowerupWidget();
        PlasmaA                         = _tPowerupGrid.Find("06_PlasmaA").gameObject                .AddPowerupWidget();
        PlasmaB                         = _tPowerupGrid.Find("07_PlasmaB").gameObject                .AddPowerupWidget();
        MultiBall                       = _tPowerupGrid.Find("08_MultiBall").gameObject              .AddPowerupWidget();
        SmokeBall                       = _tPowerupGrid.Find("09_SmokeBall").gameObject              .AddPowerupWidget();
        
        HoopSize.        Initialize( POWERUP.HOOP_SIZE );
        Magnet.          Initialize( POWERUP.MAGNET );
        FreezeTime.      Initialize( POWERUP.FREEZE_TIME );
        ExtraBall.       Initialize( POWERUP.EXTRA_BALL );
        CurrencyBall.    Initialize( POWERUP.CURRENCY_BALL );
        PlasmaA.         Initialize( POWERUP.PLASMA_A );
        PlasmaB.         Initialize( POWERUP.PLASMA_B );
        MultiBall.       Initialize( POWERUP.MULTI_BALL );
        SmokeBall.       Initialize( POWERUP.SMOKE_BALL );
        
        // The true argument includes inactive children. This must run after the AddPowerupWidget
        // calls so that all nine widgets are in the array.
        _powerupWidgets     = _tPowerupGrid.GetComponentsInChildren<PowerupWidget>( true );

        uiGrid = _tPowerupGrid.GetComponent<UIGrid>();
        // Inactive children are left out of the layout, so hiding the free-gold entry leaves no
        // gap.
        uiGrid.hideInactive = true;
        uiGrid.Reposition();
        
        CacheCollidersRecursively(ref powerup_colliders, toScrollPanelPowerup);
        
    }
    
    void Yield_InitializeScrollPowerup(){
        Hide(_goPowerupScrollView);
    }
    
    /// <summary>
    /// Sets the scroll panel's clip region as (center x, center y, width, height). Portrait is used
    /// when the landscape key is 0 or missing, and its width scales with the screen aspect. With
    /// baseWidth = BASE_ASPECT / (height/width), a screen taller than BASE_ASPECT gives a value
    /// under 1. That value is raised to 1, so the width is 640 × 1.08 = 691.2. A screen with half
    /// that aspect gives 2 × 691.2 = 1382.4.
    /// </summary>
    public void ResetPowerupsScroll()
    {
		if(PlayerPrefs.GetInt(GameEngine.OptionsLandscapeModeKey) == 0)
		{
	        float aspectRatio = (float)Screen.height / (float)Screen.width;
			float baseWidth = BASE_ASPECT / aspectRatio;
			if(baseWidth < 1.0f)
			{
				baseWidth = 1.0f;
			}
	        _pPowerupScrollView.baseClipRegion = new Vector4(0.0f, -205.0f, baseWidth * 640.0f * 1.08f, 414.0f);
		}
		else
		{
			// Landscape uses a fixed width of 970 with the same center and height.
			_pPowerupScrollView.baseClipRegion = new Vector4(0.0f, -205.0f, 970.0f, 414.0f);
		}
        // Refresh makes the panel apply the new clip region.
        _pPowerupScrollView.Refresh();
	}
    
    /// <summary>
    /// Linear search over the cached widgets that returns the first one with a matching type. It
    /// returns null when none matches, for example for NONE or LOCKED.
    /// </summary>
    private PowerupWidget GetPowerupWidgetFromType( POWERUP powerupType )
    {
        for ( int i = 0, ilen = _powerupWidgets.Length; i < ilen; i++ )
        {
            if( _powerupWidgets[ i ].powerupType == powerupType )
                return _powerupWidgets[ i ];
        }
        return null;
    }

    // ConfirmPowerupUnlock
    private void InitializeConfirmUnlock()
    {
        // Caches the unlock dialog's parts: one icon and one title per powerup, the quantity,
        // description and price labels, the loading widget and the get-more and buy-more buttons.
        Transform toConfirmUnlock = _transform.Find("2D Foreground/Anchor/PowerupOverlay/Menus/ConfirmPowerupUnlock");

        _tConfirmPowerupUnlock = toConfirmUnlock.gameObject;
        
        // item
        ConfirmUnlockItemIconCurrencyBall     = toConfirmUnlock.Find( "Item/IconCurrencyBall" ).gameObject;
        ConfirmUnlockItemIconExtraBall        = toConfirmUnlock.Find( "Item/IconExtraBall" ).gameObject;
        ConfirmUnlockItemIconFreezeTime       = toConfirmUnlock.Find( "Item/IconFreezeTime" ).gameObject;
        ConfirmUnlockItemIconHoopSize         = toConfirmUnlock.Find( "Item/IconHoopSize" ).gameObject;
        ConfirmUnlockItemIconMagnet           = toConfirmUnlock.Find( "Item/IconMagnet" ).gameObject;
        ConfirmUnlockItemIconMultiBall        = toConfirmUnlock.Find( "Item/IconMultiBall" ).gameObject;
        ConfirmUnlockItemIconPlasmaA          = toConfirmUnlock.Find( "Item/IconPlasmaA" ).gameObject;
        ConfirmUnlockItemIconPlasmaB          = toConfirmUnlock.Find( "Item/IconPlasmaB" ).gameObject;
        ConfirmUnlockItemIconSmoke            = toConfirmUnlock.Find( "Item/IconSmoke" ).gameObject;

        ConfirmUnlockTitleCurrencyBall        = toConfirmUnlock.Find( "Item/TitleCurrencyBall" ).GetComponent<UILabel>();
        ConfirmUnlockTitleExtraBall           = toConfirmUnlock.Find( "Item/TitleExtraBall" ).GetComponent<UILabel>();
        ConfirmUnlockTitleFreezeTime          = toConfirmUnlock.Find( "Item/TitleFreezeTime" ).GetComponent<UILabel>();
        ConfirmUnlockTitleHoopSize            = toConfirmUnlock.Find( "Item/TitleHoopSize" ).GetComponent<UILabel>();
        ConfirmUnlockTitleMagnet              = toConfirmUnlock.Find( "Item/TitleMagnet" ).GetComponent<UILabel>();
        ConfirmUnlockTitleMultiBall           = toConfirmUnlock.Find( "Item/TitleMultiBall" ).GetComponent<UILabel>();
        ConfirmUnlockTitlePlasmaA             = toConfirmUnlock.Find( "Item/TitlePlasmaA" ).GetComponent<UILabel>();
        ConfirmUnlockTitlePlasmaB             = toConfirmUnlock.Find( "Item/TitlePlasmaB" ).GetComponent<UILabel>();
        ConfirmUnlockTitleSmoke               = toConfirmUnlock.Find( "Item/TitleSmoke" ).GetComponent<UILabel>();
        
        ConfirmUnlockItemQuantity           = toConfirmUnlock.Find( "Item/Quantity" ).GetComponent<UILabel>();
        ConfirmUnlockDescription            = toConfirmUnlock.Find( "DescLabel" ).GetComponent<UILabel>();

        // currency
        ConfirmUnlockPointCost              = toConfirmUnlock.Find( "UseCurrency/PointCost" ).GetComponent<UILabel>();
        // Passed with the cost label to RePositionGPInfo in PrepareConfirmPowerupUnlock.
        ConfirmUnlockPointIcon              = toConfirmUnlock.Find( "UseCurrency/Icon" );
        ConfirmUnlockLoading                = toConfirmUnlock.Find( "Loading" ).GetComponent<PurchaseLoadingWidget>();
        ConfirmUnlockGetMoreGP              = toConfirmUnlock.Find( "GetMoreGP" ).gameObject;
        ConfirmUnlockBuyMoreGP              = toConfirmUnlock.Find( "BuyMoreGP" ).gameObject;

        _tConfirmPowerupUnlockUseCurrency   = toConfirmUnlock.Find( "UseCurrency" );
        _goConfirmPowerupUnlockClose        = toConfirmUnlock.Find( "Close" ).gameObject;
    }
    
    void Yield_InitializeConfirmUnlock(){
        Hide(_tConfirmPowerupUnlock);
    }

    /// <summary>
    /// Reads _selectedPowerup, so OnClick_PowerupHelper must have set it first. The description's
    /// literal backslash-n pairs become real line breaks. N0 formats the price with group
    /// separators and no decimals, so 1500 becomes "1,500" followed by the currency tag.
    /// </summary>
    private void PrepareConfirmPowerupUnlock()
    {
        ConfirmUnlockDescription.text = _selectedPowerup.description.Replace( "\\n", "\n" );
        ConfirmUnlockPointCost.text = string.Format( "{0:N0} {1}", _selectedPowerup.unlockPrice, HoopsFE.CURRENCY_TAG );
        RePositionGPInfo(ConfirmUnlockPointIcon, ConfirmUnlockPointCost, null);
        
        // The panel is hidden here; Show_ConfirmPowerupUnlock shows it again after this returns.
        Hide( _tConfirmPowerupUnlock );

        ConfirmUnlockLoading.Hide();
        
        // With no ShowTutorial key, the Return and Close buttons are hidden and the currency
        // button is moved down to y -347. Otherwise Close is shown and the button sits at y -210.
        if( !PlayerPrefs.HasKey( "ShowTutorial" ) )
        {
            Hide( _goReturn );
            Hide( _goConfirmPowerupUnlockClose );
            _tConfirmPowerupUnlockUseCurrency.localPosition = new Vector3( 0.0f, -347.0f, 1 );
        }
        else
        {
            Show( _goConfirmPowerupUnlockClose );
            _tConfirmPowerupUnlockUseCurrency.localPosition = new Vector3( 0.0f, -210.0f, 1 );
        }

        // At most one of the two buttons is shown. Which one depends on the incentivized setting,
        // and it shows only when the ShowTutorial key exists.
        if( PlayerPrefs.GetInt( GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY ) != 1 )
        {
            ConfirmUnlockGetMoreGP.SetActive( false );
            ConfirmUnlockBuyMoreGP.SetActive( PlayerPrefs.HasKey( "ShowTutorial" ) );
        }
        else
        {
            ConfirmUnlockGetMoreGP.SetActive( PlayerPrefs.HasKey( "ShowTutorial" ) );
            ConfirmUnlockBuyMoreGP.SetActive( false );
        }
    }

    // Update
    public void UpdatePowerupLockStates()
    {
        HoopSize.UpdateLockIcon();
        Magnet.UpdateLockIcon();
        FreezeTime.UpdateLockIcon();
        ExtraBall.UpdateLockIcon();
        CurrencyBall.UpdateLockIcon();
        PlasmaA.UpdateLockIcon();
        PlasmaB.UpdateLockIcon();
        MultiBall.UpdateLockIcon();
        SmokeBall.UpdateLockIcon();
    }

    /// <summary>
    /// With infinite powerups on, or with the tuning unlockAll flag set, every widget is marked
    /// infinite. Otherwise each widget refreshes its quantity and then loses one for every slot
    /// holding it. For example, if UpdateQuantity leaves HoopSize at 3 and two slots hold
    /// HOOP_SIZE, the grid shows 1. Lock icons are updated in both cases.
    /// </summary>
    public void UpdateQuantities()
    {
        if( PlayerPrefs.GetInt( GameEngine.OptionsInfinitePowerupsKey ) == 1 ||
            GameTuningCommon.instance.unlockAll ) // unlock all powerups during testing
        {
            HoopSize			.SetInfinitePowerUp();
            Magnet				.SetInfinitePowerUp();
            FreezeTime			.SetInfinitePowerUp();
            ExtraBall			.SetInfinitePowerUp();
            CurrencyBall		.SetInfinitePowerUp();
            PlasmaA				.SetInfinitePowerUp();
            PlasmaB				.SetInfinitePowerUp();
            MultiBall			.SetInfinitePowerUp();
            SmokeBall			.SetInfinitePowerUp();
        }
        else
        {
            HoopSize			.UpdateQuantity();
            Magnet				.UpdateQuantity();
            FreezeTime			.UpdateQuantity();
            ExtraBall			.UpdateQuantity();
            CurrencyBall		.UpdateQuantity();
            PlasmaA				.UpdateQuantity();
            PlasmaB				.UpdateQuantity();
            MultiBall			.UpdateQuantity();
            SmokeBall			.UpdateQuantity();
            
            AdjustQuantities( Powerup00 );
            AdjustQuantities( Powerup01 );
            AdjustQuantities( Powerup02 );
        }

        UpdatePowerupLockStates();
    }
    
    /// <summary>
    /// Hides the loading widget and shows one of the get-more or buy-more buttons again. The button
    /// chosen depends on the incentivized setting, and it shows when the ShowTutorial key is
    /// absent.
    /// </summary>
    public void OnCancelPurchase()
    {
        ConfirmUnlockLoading.Hide();

        if( PlayerPrefs.GetInt( GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY ) != 1 )
        {
            ConfirmUnlockGetMoreGP.SetActive( false );
            ConfirmUnlockBuyMoreGP.SetActive( PlayerPrefs.HasKey( "ShowTutorial" ) == false );
        }
        else
        {
            ConfirmUnlockGetMoreGP.SetActive( PlayerPrefs.HasKey( "ShowTutorial" ) == false );
            ConfirmUnlockBuyMoreGP.SetActive( false );
        }
    }

    /// <summary>
    /// Takes one from the grid widget whose type matches the slot. NONE and LOCKED match no branch,
    /// so nothing changes for them.
    /// </summary>
    private void AdjustQuantities( PowerupSlotWidget powerupSlotWidget )
    {
        if( powerupSlotWidget.powerup == POWERUP.HOOP_SIZE )
            HoopSize.powerupQuantity--;
        else if( powerupSlotWidget.powerup == POWERUP.MAGNET )
            Magnet.powerupQuantity--;
        else if( powerupSlotWidget.powerup == POWERUP.FREEZE_TIME )
            FreezeTime.powerupQuantity--;
        else if( powerupSlotWidget.powerup == POWERUP.EXTRA_BALL )
            ExtraBall.powerupQuantity--;
        else if( powerupSlotWidget.powerup == POWERUP.CURRENCY_BALL )
            CurrencyBall.powerupQuantity--;
        else if( powerupSlotWidget.powerup == POWERUP.PLASMA_A )
            PlasmaA.powerupQuantity--;
        else if( powerupSlotWidget.powerup == POWERUP.PLASMA_B )
            PlasmaB.powerupQuantity--;
        else if( powerupSlotWidget.powerup == POWERUP.MULTI_BALL )
            MultiBall.powerupQuantity--;
        else if( powerupSlotWidget.powerup == POWERUP.SMOKE_BALL )
            SmokeBall.powerupQuantity--;
    }

    /// <summary>
    /// Opens the selection screen. resetPurchases drops the pending purchases and cost.
    /// resetSelection empties the screen slots, and PreparePowerupData then mirrors that onto the
    /// HUD. Return is shown only when showTintBacking is false.
    /// </summary>
    public void ShowPowerupScreen( bool resetPurchases, bool resetSelection, bool showTintBacking )
    {
        if ( resetPurchases )
        {
            ResetPowerupPurchases();
        }
        if ( resetSelection )
        {
            ResetSlotIcons();
        }
        PreparePowerupData(showTintBacking);
        if( !showTintBacking )
        {
            Show( _goReturn );
        }
        Show_Powerups(true);
    }

    public void HidePowerupScreen()
    {
        Hide_Powerups();
    }

    /// <summary>
    /// true shows the selection screen and false shows the in-game HUD. The other view is always
    /// hidden first.
    /// </summary>
    public void Show_Powerups(bool showMenu)
    {
        if( showMenu )
        {
            Hide_PowerupControl();
            Show_PowerupSelection();
        }
        else
        {
            Hide_PowerupSelection();
            Show_PowerupControl();
        }
    }

    /// <summary>
    /// Hides both views and the Return button.
    /// </summary>
    public void Hide_Powerups()
    {
        Hide_PowerupSelection();
        Hide_PowerupControl();
        Hide( _goReturn );
    }
    
    /// <summary>
    /// In an online game the HUD is never shown.
    /// </summary>
    private void Show_PowerupControl()
    {
        if (GameEngine.IsOnline)
            return;
        Powerup00_HUD.Show();
        Powerup01_HUD.Show();
        Powerup02_HUD.Show();
        Show( _goPowerupHUD );
    }

    /// <summary>
    /// Hides the HUD container and its three slot widgets.
    /// </summary>
    public void Hide_PowerupControl()
    {
        Hide( _goPowerupHUD );
        
        Powerup00_HUD.Hide();
        Powerup01_HUD.Hide();
        Powerup02_HUD.Hide();
    }

    /// <summary>
    /// In tutorial mode the scroll grid is hidden and every cached collider is disabled. Continue
    /// and the slot widgets are not shown by this path. Setting menuMode makes slot presses unequip
    /// rather than fire. The title bar and main-menu button appear only when UIGame exists.
    /// </summary>
    private void Show_PowerupSelection()
    {
        Show( _goPowerupMenus );
        
        if( LoadManager.instance.myGameMode != LoadManager.GAME_MODE.TUTORIAL )
        {
            Show( _goPowerupScrollView );
            _pPowerupScrollView.Refresh();

            Show( _goContinue );
            
            Powerup00.Show();
            Powerup01.Show();
            Powerup02.Show();
        }
        else
        {
            Hide(_goPowerupScrollView);
            for(int i = 0, ilen = powerup_colliders.size; i<ilen; i++)
            {
                powerup_colliders[i].enabled = false;
            }
        }
        Show( _goPowerupScreen );

        menuMode = true;
        
        if (UIGame.instance != null)
        {
            UIGame.instance.Show_TitleBar( true );
            Show(_goMainMenu);
        }
    }
    
    /// <summary>
    /// Clears menuMode, so a slot press afterwards activates the powerup instead of unequipping it.
    /// </summary>
    public void Hide_PowerupSelection()
    {
        Hide( _goContinue );
        Hide( _goReturn );
        Hide( _goMainMenu );
        Hide( _goPowerupScreen );
        Hide( _goPowerupMenus );
        Hide( _goPowerupScrollView );
        Powerup00.Hide();
        Powerup01.Hide();
        Powerup02.Hide();
        menuMode = false;
    }
    
    /// <summary>
    /// Releasing any slot button ends the usage flag.
    /// </summary>
    public void OnRelease_Powerup()
    {
        USING_POWERUP = false;
    }

    /// <summary>
    /// Each of the three handlers forwards its slot index with that slot's screen widget and HUD
    /// widget.
    /// </summary>
    public void OnPress_Powerup00() {
        OnPress_PowerupHelper(0, Powerup00, Powerup00_HUD);
    }

	public void OnPress_Powerup01()
    {
        OnPress_PowerupHelper(1, Powerup01, Powerup01_HUD);
    }

	public void OnPress_Powerup02()
    {
        OnPress_PowerupHelper(2, Powerup02, Powerup02_HUD);
    }
    
    /// <summary>
    /// Returns without action if either widget or the economy slot data is null. In the GAME state,
    /// a locked slot plays locked feedback. Otherwise UsePowerUp runs first, and if it accepts the
    /// powerup, menuMode chooses between removing it from the slot and activating it with
    /// analytics. Outside the GAME state, pressing a filled slot unequips it and pressing an empty
    /// slot does nothing.
    /// </summary>
    public void OnPress_PowerupHelper(int slotIndex, PowerupSlotWidget screenSlotWidget, PowerupSlotWidget hudSlotWidget)
    {
        PowerupEconomy.PowerupSlotVO slot = PowerupEconomy.instance.GetPowerupSlotDataFromIndexID(slotIndex);
        
        if (      screenSlotWidget == null ||
                    hudSlotWidget == null ||
                            slot == null)
            return;
       
        // Kept for the POWERUP_USED analytics dimension below.
        POWERUP powerUp = screenSlotWidget.powerup;
        
        if ( GameStateManager.instance.gameState == GameStateManager.GAME_STATE.GAME )
        {
            if( slot.locked )
            {
                screenSlotWidget.Locked();
                hudSlotWidget   .Locked();
                SFXManager.instance.Locked();
            }
            else if( UsePowerUp(screenSlotWidget.powerup, slotIndex ) )
            {
                if (menuMode)
                {
                    HandleMenuUnequip( slotIndex, screenSlotWidget, hudSlotWidget );
                }
                else
                {
                    USING_POWERUP = true;
                    screenSlotWidget.Activate();
                    hudSlotWidget   .Activate();
                    Analytics.SetCustomDimension( Analytics.DIMENSION.GAME_MODE, LoadManager.instance.myGameMode.ToString() );
                    Analytics.SetCustomDimension( Analytics.DIMENSION.GAME_TYPE, LoadManager.instance.myGameTypeDetail.ToString() );
                    Analytics.SetCustomDimension( Analytics.DIMENSION.GAME_ENVIRONMENT, LoadManager.instance.myEnvironment.ToString() );
                    Analytics.SetCustomDimension( Analytics.DIMENSION.POWERUP_USED, powerUp.ToString() );
                    Analytics.SetCustomDimension( Analytics.DIMENSION.GAMES_PLAYED, _saveLoadManager.gamesPlayed.ToString() );
                    // One "Power-ups"/"Use" event with an empty label and value 0, sent after the
                    // custom dimensions above are set.
                    Analytics.TrackEvent( "Power-ups", "Use", string.Empty, 0L, true );
                }
            }
        }
        else
        {
            // powerup selection
            if( !IsPowerupSlotAvailable(slotIndex) )
                HandleMenuUnequip( slotIndex, screenSlotWidget, hudSlotWidget );
        }
    }
    
    /// <summary>
    /// Takes a powerup out of a slot and returns what it cost. With the infinite setting off (a
    /// missing key counts as off), it counts the slots holding this type, including this one
    /// because it is cleared only afterwards. If that count is higher than the saved uses, the slot
    /// was bought this session: the price comes off the pending cost and the purchase entry is
    /// cleared. For example, with 1 saved use and 2 MAGNET slots, 2 &gt; 1 refunds the price.
    /// Otherwise one use goes back to the grid widget.
    /// </summary>
    private void HandleMenuUnequip( int slotIndex, PowerupSlotWidget screenSlotWidget, PowerupSlotWidget hudSlotWidget )
    {
        if( PlayerPrefs.GetInt( GameEngine.OptionsInfinitePowerupsKey, 0 ) == 0 )
        {
            POWERUP powerupType = screenSlotWidget.powerup;
            PowerupWidget powerupWidget = GetPowerupWidgetFromType( powerupType );

            // Checking if the powerup is in the PowerupWidgets
            int numPowerupInSlots = 0;
            for( int i = 0, ilen = _powerupSlots.Length; i < ilen; i++ )
                if( _powerupSlots[ i ] == powerupType )
                    numPowerupInSlots++;

            // If this powerup is in a purchased slot
            if( numPowerupInSlots > _saveLoadManager.GetPowerupUses( powerupType ) )
            {
                _powerupsPurchased[ slotIndex ] = POWERUP.NONE;
                _powerupSelectionCost -= powerupWidget.Price;
                // The pending cost is clamped at zero, so the displayed currency is never more
                // than the saved currency.
                _powerupSelectionCost = ( _powerupSelectionCost < 0 ) ? 0 : _powerupSelectionCost;
                UpdateGPDisplay(_saveLoadManager.currency - _powerupSelectionCost);
            }
            else
            {
                powerupWidget.powerupQuantity++;
            }
        }

        // The slot is cleared and the return sound plays whether or not the infinite setting is
        // on.
        _powerupSlots[slotIndex] = POWERUP.NONE;
        
        screenSlotWidget.Unequip();
        hudSlotWidget.   Unequip();
        
        SFXManager.instance.Return();
    }

    /// <summary>
    /// Reads the screen widget's current powerup, not _powerupSlots. It returns false for any index
    /// outside 0 to 2.
    /// </summary>
    private bool IsPowerupSlotAvailable( int slotID )
    {
        bool check = false;
        switch( slotID )
        {
            case 0:
                check = Powerup00.powerup == POWERUP.NONE;
                break;
            case 1:
                check = Powerup01.powerup == POWERUP.NONE;
                break;
            case 2:
                check = Powerup02.powerup == POWERUP.NONE;
                break;
        }
        return check;
    }

    /// <summary>
    /// Common effects when a powerup fires: a camera shake using the tuning values, a ball swap and
    /// the charge animation. powerUpIndex is set to zero so that ResetPowerups counts this
    /// powerup's shots from the start. The slot is then cleared and two mission events are sent
    /// from this component's GameObject.
    /// </summary>
    private void DisablePowerup( GameObject go, POWERUP powerUpType, int slotId )
    {
        GameTuningCommon tuning = GameTuningCommon.instance;
		CameraMain.instance.Shake(tuning.cameraTuning.powerUpShake.shakeTime, tuning.cameraTuning.powerUpShake.shakeMagnitude, tuning.cameraTuning.powerUpShake.shakeFalloff);
		GameAssets.instance.SwapBall();
        GameAssets.instance.playerControl.PlayChargeAnim();
        powerUpIndex = 0;
        _powerupSlots[ slotId ] = POWERUP.NONE;

        MissionEventDispatcher dispatcher = MissionEventDispatcher.instance;
        dispatcher.OnUsePowerup( gameObject, powerUpType );
        dispatcher.OnPowerupUsed( gameObject, true );
    }
    
    /// <summary>
    /// Returns false for NONE, or when the same ball type is already active, so the same powerup
    /// cannot stack. PLASMA_A is also refused while PLASMA_B is active. EXTRA_BALL and HOOP_SIZE
    /// have no such check. A value that matches no branch reaches return true without any effect.
    /// </summary>
    private bool UsePowerUp( POWERUP powerup, int slotId )
    {
        // We have activated a powerup so we no longer need the tutorial powerup HUD
        if( !PlayerPrefs.HasKey( "ShowTutorial" ) )
            Hide_Tutorial_InGame();
        
        if (powerup == POWERUP.NONE)
            return false;

        if (powerup == POWERUP.FREEZE_TIME)
        {
            if (powerUpBall == Basketball.BALL_TYPE.FREEZE_TIME)
                return false;

            powerUpBall = Basketball.BALL_TYPE.FREEZE_TIME;
            DisablePowerup( gameObject, POWERUP.FREEZE_TIME, slotId );
        }
        else if (powerup == POWERUP.MAGNET )
        {
            if (powerUpBall == Basketball.BALL_TYPE.MAGNET)
                return false;

            powerUpBall = Basketball.BALL_TYPE.MAGNET;
            DisablePowerup( gameObject, POWERUP.MAGNET, slotId );
        }
        else if (powerup == POWERUP.PLASMA_B)
        {
            if (powerUpBall == Basketball.BALL_TYPE.PLASMA_B)
                return false;

            powerUpBall = Basketball.BALL_TYPE.PLASMA_B;
            DisablePowerup( gameObject, POWERUP.PLASMA_B, slotId );
        }
        else if ( powerup == POWERUP.EXTRA_BALL )
        {
            // The tuning value is cast to int, which truncates it. The same value also sets how
            // many shots this ball lasts in ResetPowerups.
            Game.instance.AddExtraBalls((int)GameTuningCommon.instance.GetPowerupValue(Basketball.BALL_TYPE.EXTRA_BALL));
            powerUpBall = Basketball.BALL_TYPE.EXTRA_BALL;
            DisablePowerup( gameObject, POWERUP.EXTRA_BALL, slotId );
        }
        else if( powerup == POWERUP.HOOP_SIZE )
        {
            HoopsManager.instance.ActivateLargerHoop();
            powerUpBall = Basketball.BALL_TYPE.HOOP_SIZE;
            DisablePowerup( gameObject, POWERUP.HOOP_SIZE, slotId  );
        }
        else if( powerup == POWERUP.PLASMA_A )
        {
            if (powerUpBall == Basketball.BALL_TYPE.PLASMA_A || powerUpBall == Basketball.BALL_TYPE.PLASMA_B)
                return false;

            powerUpBall = Basketball.BALL_TYPE.PLASMA_A;
            DisablePowerup( gameObject, POWERUP.PLASMA_A, slotId  );
        }
        else if( powerup == POWERUP.CURRENCY_BALL )
        {
            if (powerUpBall == Basketball.BALL_TYPE.CURRENCY)
                return false;

            powerUpBall = Basketball.BALL_TYPE.CURRENCY;
            DisablePowerup( gameObject, POWERUP.CURRENCY_BALL, slotId  );
        }
        else if( powerup == POWERUP.MULTI_BALL )
        {
            if (powerUpBall == Basketball.BALL_TYPE.MULTI_BALL)
                return false;

            powerUpBall = Basketball.BALL_TYPE.MULTI_BALL;
            DisablePowerup( gameObject, POWERUP.MULTI_BALL, slotId  );
        }
        else if( powerup == POWERUP.SMOKE_BALL )
        {
            if (powerUpBall == Basketball.BALL_TYPE.SMOKE_BALL)
                return false;
            
            powerUpBall = Basketball.BALL_TYPE.SMOKE_BALL;
            DisablePowerup( gameObject, POWERUP.SMOKE_BALL, slotId  );
        }
        return true;
    }

    /// <summary>
    /// Checks slots in order 0, 1, 2 and returns -1 when all are filled.
    /// </summary>
    private int FirstAvailableSlot()
    {
        if( IsPowerupSlotAvailable( 0 ) )
            return 0;
        if( IsPowerupSlotAvailable( 1 ) )
            return 1;
        if( IsPowerupSlotAvailable( 2 ) )
            return 2;
        return -1;
    }

    /// <summary>
    /// Puts LOCKED into the first free slot. When no slot is free the index is -1 and EquipPowerup
    /// ignores it.
    /// </summary>
    public void EquipNone()
    {
        EquipPowerup(POWERUP.LOCKED);
    }

    // POWERUP BUTTON EVENT HANDLERS
    public void OnClick_HoopSize()
    {
        // Each grid button handler passes its own widget to the shared helper.
        OnClick_PowerupHelper(HoopSize);
    }
    
    public void OnClick_Magnet()
    {
        OnClick_PowerupHelper(Magnet);
    }

    public void OnClick_FreezeTime()
    {
        OnClick_PowerupHelper(FreezeTime);
    }
    
    public void OnClick_ExtraBall()
    {
        OnClick_PowerupHelper(ExtraBall);
    }

    public void OnClick_CurrencyBall()
    {
        OnClick_PowerupHelper(CurrencyBall);
    }
    
    public void OnClick_PlasmaA()
    {
        OnClick_PowerupHelper(PlasmaA);
    }
    
    public void OnClick_PlasmaB()
    {
        OnClick_PowerupHelper(PlasmaB);
    }
    
    public void OnClick_MultiBall()
    {
        OnClick_PowerupHelper(MultiBall);
    }
    
    public void OnClick_SmokeBall()
    {
        OnClick_PowerupHelper(SmokeBall);
    }

    /// <summary>
    /// Stores the economy data for the clicked powerup in _selectedPowerup, which the confirm,
    /// unlock and not-enough paths read later. A locked powerup is still treated as selectable when
    /// the infinite setting, unlockAll or tutorial mode applies.
    /// </summary>
    private void OnClick_PowerupHelper( PowerupWidget powerup )
    {
        _selectedPowerup = PowerupEconomy.instance.GetPowerupDataFromEnum(powerup.powerupType);
        bool infiniteActive = PlayerPrefs.GetInt( GameEngine.OptionsInfinitePowerupsKey, 0 ) == 1 || GameTuningCommon.instance.unlockAll /* dev testing */;
        
        if( infiniteActive || !_selectedPowerup.locked || LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL )
            HandleUnlockedPowerupSelection( powerup, infiniteActive );
        else
            HandleLockedPowerupSelection( powerup );
    }
    
    /// <summary>
    /// A non-negative unlockPrice is a currency price and opens the confirm dialog offering 3 uses.
    /// A negative value is cast to a store requirement. Only INFINITE_POWERUPS is handled: if
    /// either store purchase is already owned, the server message is shown, otherwise the
    /// infinite-powerups offer. Any other requirement only plays the locked sound.
    /// </summary>
    private void HandleLockedPowerupSelection( PowerupWidget powerup )
    {
        SFXManager.instance.Locked();
        if (_selectedPowerup.unlockPrice >= 0)
        {
            SetConfirmUnlockDetails( powerup.powerupType, POWERUP_UNLOCK_INCREMENT );
            Show_ConfirmPowerupUnlock();
        }
        else
        {
            StoreKitAppSpecific.REQUIREMENT_ENUM requirement =
                (StoreKitAppSpecific.REQUIREMENT_ENUM) _selectedPowerup.unlockPrice;
            
            switch ( requirement )
            {
                case StoreKitAppSpecific.REQUIREMENT_ENUM.INFINITE_POWERUPS:
                
                    // check for purchases
                    if( _saveLoadManager.UnlockedPurchase( StoreKitAppSpecific.STORE_ITEM.InfinitePowerups.ToString() ) ||
                        _saveLoadManager.UnlockedPurchase( StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString() ) )
                        Show_ServerMessage();
                    else
                        Show_PremiumInfinitePowerups();
                    
                    break;
            }
        }
    }

    /// <summary>
    /// Tutorial mode clears all three slots and always equips MULTI_BALL in slot 0, whatever was
    /// clicked. Otherwise, with no free slot, or with a negative price and infinite off, the method
    /// stops. Payment is tried in order: infinite, then an owned use, then currency. Example: with
    /// 500 gold, 200 pending and a 250 price, 450 ≤ 500 is accepted and the display shows 50.
    /// Another 250 would make 700 &gt; 500, which opens the not-enough panel.
    /// </summary>
    private void HandleUnlockedPowerupSelection( PowerupWidget powerup, bool infiniteActive )
    {
        int availableSlot = FirstAvailableSlot();
        bool tutorialMode = LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL;
        
        if( tutorialMode )
        {
            UnequipPowerup( 0 );
            UnequipPowerup( 1 );
            UnequipPowerup( 2 );
            
            EquipPowerup( 0, POWERUP.MULTI_BALL );
            return;
        }

        if (availableSlot < 0)
        {
            SFXManager.instance.Return();
            return;
        }
        else if (_selectedPowerup.price < 0 && !infiniteActive)
        {
            SFXManager.instance.Locked();
            Show_ServerMessage();
            return;
        }
        
        // Pending purchases are checked against the saved currency; nothing is deducted until
        // Continue.
        long myGold = _saveLoadManager.currency;
        
        if( infiniteActive )
        {
            SFXManager.instance.Select();
            EquipPowerup( availableSlot, powerup.powerupType );
        }
        else if (powerup.powerupQuantity > 0)
        {
            SFXManager.instance.Select();
            powerup.powerupQuantity--;
            EquipPowerup( availableSlot, powerup.powerupType );
        }
        else if( _powerupSelectionCost + _selectedPowerup.price <= myGold )
        {
            SFXManager.instance.Select();
            _powerupsPurchased[ availableSlot ] = powerup.powerupType;
            _powerupSelectionCost += _selectedPowerup.price;
            EquipPowerup( availableSlot, powerup.powerupType );
            UpdateGPDisplay( myGold - _powerupSelectionCost );
        }
        else
        {
            SFXManager.instance.Return();
            Show_NotEnoughGP( SCREEN.NONE );
        }
    }

    private void EquipPowerup(POWERUP powerup)
    {
        EquipPowerup( FirstAvailableSlot(), powerup );
    }
    
    /// <summary>
    /// Equips both the screen widget and the HUD widget for the slot. An index outside 0 to 2 does
    /// nothing. _powerupSlots is written separately, by SetSlotIcon.
    /// </summary>
    private void EquipPowerup( int slot, POWERUP powerup )
    {
        switch ( slot )
        {
            case 0:
                Powerup00.Equip( powerup );
                Powerup00_HUD.Equip( powerup );
                break;
            case 1:
                Powerup01.Equip( powerup );
                Powerup01_HUD.Equip( powerup );
                break;
            case 2:
                Powerup02.Equip( powerup );
                Powerup02_HUD.Equip( powerup );
                break;
        }
    }
    
    /// <summary>
    /// Empties the screen widget and calls Unlock on the HUD widget of the same slot.
    /// </summary>
    private void UnequipPowerup( int slot )
    {
        switch ( slot )
        {
            case 0:
                Powerup00.Unequip();
                Powerup00_HUD.Unlock();
                break;
            case 1:
                Powerup01.Unequip();
                Powerup01_HUD.Unlock();
                break;
            case 2:
                Powerup02.Unequip();
                Powerup02_HUD.Unlock();
                break;
        }
    }

    /// <summary>
    /// Maps the slot id to its widget pair; ids outside 0 to 2 leave both null and nothing happens.
    /// A locked slot shows as locked, and an unlocked slot has both widgets emptied.
    /// </summary>
    public void UpdatePowerupSlotLock( PowerupEconomy.PowerupSlotVO slotVO )
    {
        PowerupSlotWidget slotWidget = null;
        PowerupSlotWidget slotWidgetHUD = null;
        
        switch ( slotVO.id )
        {
            case 0:
                slotWidget = Powerup00;
                slotWidgetHUD = Powerup00_HUD;
                break;
            case 1:
                slotWidgetHUD = Powerup01_HUD;
                slotWidget = Powerup01;
                break;
            case 2:
                slotWidgetHUD = Powerup02_HUD;
                slotWidget = Powerup02;
                break;
        }

        if ( slotWidget != null )
        {
            if (slotVO.locked)
            {
                slotWidget.Locked();
                slotWidgetHUD.Locked();
            }
            else
            {
                slotWidget.Unequip();
                slotWidgetHUD.Unequip();
            }
        }
    }
    
    /// <summary>
    /// Sets the displayed count for the matching grid widget. The mission purchase event fires for
    /// every call, even when no case matches.
    /// </summary>
    public void UpdatePowerupInventory( POWERUP powerup, long usesAvailable )
    {
        switch ( powerup )
        {
            case POWERUP.HOOP_SIZE        :   HoopSize        .powerupQuantity = usesAvailable; break;
            case POWERUP.MAGNET            :   Magnet            .powerupQuantity = usesAvailable; break;
            case POWERUP.FREEZE_TIME    :   FreezeTime        .powerupQuantity = usesAvailable; break;
            case POWERUP.EXTRA_BALL        :   ExtraBall        .powerupQuantity = usesAvailable; break;
            case POWERUP.CURRENCY_BALL    :   CurrencyBall    .powerupQuantity = usesAvailable; break;
            case POWERUP.PLASMA_A        :   PlasmaA            .powerupQuantity = usesAvailable; break;
            case POWERUP.PLASMA_B        :   PlasmaB            .powerupQuantity = usesAvailable; break;
            case POWERUP.MULTI_BALL        :   MultiBall        .powerupQuantity = usesAvailable; break;
            case POWERUP.SMOKE_BALL        :   SmokeBall        .powerupQuantity = usesAvailable; break;
        }
        MissionEventDispatcher.instance.OnPurchasePowerup( gameObject, powerup );
    }

    /// <summary>
    /// In the front end, hides the game-mode views, the confirm dialog and the selection screen,
    /// then moves the camera and screen state to the gold shop. In game, asks UIGame for its shop
    /// confirmation. Both branches run if both screens exist.
    /// </summary>
    public void OnClick_ConfirmPowerUpUnlockGetMoreGP()
    {
        SFXManager.instance.Select();
        
        if( UIFE.instance != null )
        {
            Hide( _goReturn );
            Hide(UIFE.instance._goGameModeScroll);
            Hide(UIFE.instance._goGameMode);
            
            Hide_ConfirmPowerupUnlock();
            Hide_PowerupSelection();

            UIFE.currentScreen = UIFE.SCREEN.SHOP_GOLD;
            UIFE.instance._camera3D.TargetShop();
            UIFE.instance.Show_ShopGold();
        }
        
        if( UIGame.instance != null )
        {
            UIGame.instance.Show_AreYouSureShop();
        }
    }

    /// <summary>
    /// Same route to the gold shop as the handler above, but it does not call
    /// Hide_ConfirmPowerupUnlock.
    /// </summary>
    public void OnClick_ConfirmPowerupUnlockBuyMoreGP()
    {
        SFXManager.instance.Select();
        
        if( UIFE.instance != null )
        {
            Hide( _goReturn );
            Hide(UIFE.instance._goGameMode);
            Hide(UIFE.instance._goGameModeScroll);
            
            Hide_PowerupSelection();


            UIFE.currentScreen = UIFE.SCREEN.SHOP_GOLD;
            UIFE.instance._camera3D.TargetShop();
            UIFE.instance.Show_ShopGold();
        }
        
        if( UIGame.instance != null )
        {
            UIGame.instance.Show_AreYouSureShop();
        }
    }

    /// <summary>
    /// For a store-backed powerup the dialog stays open with the loading widget showing and
    /// get-more hidden, until something else such as OnCancelPurchase changes them. Otherwise the
    /// dialog closes.
    /// </summary>
    public void OnClick_ConfirmUnlockYes()
    {
        if( _selectedPowerup.storeID != StoreKitAppSpecific.STORE_ITEM.None )
        {
            ConfirmUnlockLoading.Show();
            ConfirmUnlockGetMoreGP.SetActive(false);
        }
        else
        {
            Hide_ConfirmPowerupUnlock();
        }
        
        SFXManager.instance.Select();
    }

    /// <summary>
    /// Unlocks _selectedPowerup with currency. If the saved currency is below unlockPrice, the
    /// not-enough panel opens with POWERUP_UNLOCK, so closing it reopens this dialog. Otherwise the
    /// powerup is unlocked, 3 uses are added, the new count is shown, the price is charged and the
    /// data is saved. Example: 1000 currency with a 400 price leaves 600.
    /// </summary>
    public void OnClick_ConfirmPowerupUnlockUseCurrency()
    {
        if( _saveLoadManager.currency < _selectedPowerup.unlockPrice )
        {
            Show_NotEnoughGP( SCREEN.POWERUP_UNLOCK );
            return;
        }
        
        SFXManager.instance.UseCurrency();
        _selectedPowerup.SetPowerupLocked( false );
        long updatedQuantity = _saveLoadManager.AddUsesFromType( _selectedPowerup.id, POWERUP_UNLOCK_INCREMENT );
        UpdatePowerupInventory( _selectedPowerup.id, updatedQuantity );

        MissionEventDispatcher.instance.OnPurchasePowerup( gameObject, _selectedPowerup.id );
        
        _saveLoadManager.currency -= _selectedPowerup.unlockPrice;
        _saveLoadManager.SaveData();
        
        UpdateGPDisplay();
        UpdatePowerupLockStates();
        
        Hide_ConfirmPowerupUnlock();
    }
    
    /// <summary>
    /// Set by OnClick_PowerupHelper. It stays null until the first grid click, and the dialogs read
    /// it.
    /// </summary>
    private PowerupEconomy.PowerupVO _selectedPowerup;
    private PowerupEconomy.PowerupSlotVO _selectedPowerupSlot;
    
    /// <summary>
    /// Turns off all nine icons and titles, then turns on only the pair for powerupType and sets
    /// its title. For NONE or LOCKED all of them stay off.
    /// </summary>
    private void SetConfirmUnlockDetails( POWERUP powerupType, int itemQuantity )
    {
        ConfirmUnlockItemQuantity.text = itemQuantity.ToString();
        
        // set powerup icons on/off
        ConfirmUnlockItemIconCurrencyBall.  SetActive( false );
        ConfirmUnlockItemIconExtraBall.     SetActive( false );
        ConfirmUnlockItemIconFreezeTime.    SetActive( false );
        ConfirmUnlockItemIconHoopSize.      SetActive( false );
        ConfirmUnlockItemIconMagnet.        SetActive( false );
        ConfirmUnlockItemIconMultiBall.     SetActive( false );
        ConfirmUnlockItemIconPlasmaA.       SetActive( false );
        ConfirmUnlockItemIconPlasmaB.       SetActive( false );
        ConfirmUnlockItemIconSmoke.         SetActive( false );
        
        ConfirmUnlockTitleCurrencyBall.     cachedGameObject.SetActive( false );
        ConfirmUnlockTitleExtraBall.        cachedGameObject.SetActive( false );
        ConfirmUnlockTitleFreezeTime.       cachedGameObject.SetActive( false );
        ConfirmUnlockTitleHoopSize.         cachedGameObject.SetActive( false );
        ConfirmUnlockTitleMagnet.           cachedGameObject.SetActive( false );
        ConfirmUnlockTitleMultiBall.        cachedGameObject.SetActive( false );
        ConfirmUnlockTitlePlasmaA.          cachedGameObject.SetActive( false );
        ConfirmUnlockTitlePlasmaB.          cachedGameObject.SetActive( false );
        ConfirmUnlockTitleSmoke.            cachedGameObject.SetActive( false );
        
        // try to find who is the provided powerup to set on descriptions
        PowerupEconomy.PowerupVO powerupVO = PowerupEconomy.instance.GetPowerupDataFromEnum( powerupType );
        switch ( powerupType )
        {
            case POWERUP.CURRENCY_BALL:
                ConfirmUnlockTitleCurrencyBall.text = powerupVO.title;
                ConfirmUnlockItemIconCurrencyBall.  SetActive( true );
                ConfirmUnlockTitleCurrencyBall.     cachedGameObject.SetActive( true );
                break;
            case POWERUP.EXTRA_BALL:
                ConfirmUnlockTitleExtraBall.        text = powerupVO.title;
                ConfirmUnlockItemIconExtraBall.     SetActive( true );
                ConfirmUnlockTitleExtraBall.        cachedGameObject.SetActive( true );
                break;
            case POWERUP.FREEZE_TIME:
                ConfirmUnlockTitleFreezeTime.       text = powerupVO.title;
                ConfirmUnlockItemIconFreezeTime.    SetActive( true );
                ConfirmUnlockTitleFreezeTime.       cachedGameObject.SetActive( true );
                break;
            case POWERUP.HOOP_SIZE:
                ConfirmUnlockTitleHoopSize.         text = powerupVO.title;
                ConfirmUnlockItemIconHoopSize.      SetActive( true );
                ConfirmUnlockTitleHoopSize.         cachedGameObject.SetActive( true );
                break;
            case POWERUP.MAGNET:
                ConfirmUnlockTitleMagnet.           text = powerupVO.title;
                ConfirmUnlockItemIconMagnet.        SetActive( true );
                ConfirmUnlockTitleMagnet.           cachedGameObject.SetActive( true );
                break;
            case POWERUP.MULTI_BALL:
                ConfirmUnlockTitleMultiBall.        text = powerupVO.title;
                ConfirmUnlockItemIconMultiBall.     SetActive( true );
                ConfirmUnlockTitleMultiBall.        cachedGameObject.SetActive( true );
                break;
            case POWERUP.PLASMA_A:
                ConfirmUnlockTitlePlasmaA.          text = powerupVO.title;
                ConfirmUnlockItemIconPlasmaA.       SetActive( true );
                ConfirmUnlockTitlePlasmaA.          cachedGameObject.SetActive( true );
                break;
            case POWERUP.PLASMA_B:
                ConfirmUnlockTitlePlasmaB.          text = powerupVO.title;
                ConfirmUnlockItemIconPlasmaB.       SetActive( true );
                ConfirmUnlockTitlePlasmaB.          cachedGameObject.SetActive( true );
                break;
            case POWERUP.SMOKE_BALL:
                ConfirmUnlockTitleSmoke.            text = powerupVO.title;
                ConfirmUnlockItemIconSmoke.         SetActive( true );
                ConfirmUnlockTitleSmoke.            cachedGameObject.SetActive( true );
                break;
        }
    }

    public void OnClick_ConfirmPowerupUnlockClose()
    {
        SFXManager.instance.Return();
        Hide_ConfirmPowerupUnlock();
    }

    /// <summary>
    /// Clears the purchase entries and the pending cost. No refund is needed because currency is
    /// charged only in OnClick_Continue. The display goes back to the saved currency.
    /// </summary>
    private void ResetPowerupPurchases()
    {
        for ( int i = 0, ilen = _powerupsPurchased.Length; i < ilen; i++ )
        {
            _powerupsPurchased[ i ] = POWERUP.NONE;
        }
        _powerupSelectionCost = 0;
        UpdateGPDisplay();
    }

    /// <summary>
    /// Empties only the screen slot widgets; PreparePowerupData copies that onto the HUD.
    /// </summary>
    private void ResetSlotIcons()
    {
        Powerup00.Unequip();
        Powerup01.Unequip();
        Powerup02.Unequip();
    }

    /// <summary>
    /// Sets the icon on both widgets and records the powerup in _powerupSlots. For a slot outside 0
    /// to 2 the switch does nothing and the array write throws IndexOutOfRangeException.
    /// </summary>
    public void SetSlotIcon( int slot, POWERUP powerup )
    {
        switch ( slot )
        {
            case 0:
                Powerup00_HUD.SetSlotIcon(powerup);
                Powerup00.SetSlotIcon(powerup);
                break;
            case 1:
                Powerup01.SetSlotIcon(powerup);
                Powerup01_HUD.SetSlotIcon(powerup);
                break;
            case 2:
                Powerup02.SetSlotIcon(powerup);
                Powerup02_HUD.SetSlotIcon(powerup);
                break;
        }

        _powerupSlots[ slot ] = powerup;
    }

    /// <summary>
    /// Fills the dialog first, which also hides it, then shows it. In the front end the Return
    /// button is hidden while the dialog is open.
    /// </summary>
    public void Show_ConfirmPowerupUnlock()
    {
        PrepareConfirmPowerupUnlock();
        if( UIFE.instance != null )
        {
            Hide( _goReturn );
        }
        Show( _tConfirmPowerupUnlock );
    }

    /// <summary>
    /// Closes the dialog and shows the selection view again: scroll grid, Continue, backing and
    /// slots. Return is shown in the front end, or the main-menu button in game.
    /// </summary>
    public void Hide_ConfirmPowerupUnlock()
    {
        Hide( _tConfirmPowerupUnlock );

        Show( _goPowerupScrollView );
        _pPowerupScrollView.Refresh();

        Show( _goContinue );
        Show( _goListingBacking );

        Powerup00.Show();
        Powerup01.Show();
        Powerup02.Show();

        if( UIFE.instance != null )
        {
            Show( _goReturn );
        }
        else if( UIGame.instance != null )
        {
            Show( _goMainMenu );
        }
    }

    /// <summary>
    /// Commits the session. The pending cost is taken from currency, then each bought slot adds 1
    /// use and sends a mission event, and its entry is cleared. Data is saved once, and only if
    /// something changed. Example: two slots bought at 250 each take 500 and add one use for each
    /// slot. Then the game starts in game, or the front end continues.
    /// </summary>
    public void OnClick_Continue()
    {
        bool updateSaveFile = false;
        if( _powerupSelectionCost > 0 )
        {
            _saveLoadManager.currency -= _powerupSelectionCost;
            _powerupSelectionCost = 0;
            updateSaveFile = true;
        }

        for ( int i = 0, ilen = _powerupsPurchased.Length; i < ilen; i++ )
        {
            if( _powerupsPurchased[ i ] != POWERUP.NONE )
            {
                _saveLoadManager.AddUsesFromType( _powerupsPurchased[ i ], POWERUP_INCREMENT );
                MissionEventDispatcher.instance.OnPurchasePowerup( gameObject, _powerupsPurchased[ i ] );
                _powerupsPurchased[ i ] = POWERUP.NONE;
                updateSaveFile = true;
            }
        }
        
        if( updateSaveFile )
            _saveLoadManager.SaveData();
        
        if (Game.instance != null)
        {
            SFXManager.instance.Select();
            
            Hide_PowerupSelection();
            
            UIGame.instance.Show_TitleBar(false);
            
            Game.instance.GameStartHandler();
        }
        else if (UIFE.instance != null)
        {
            UIFE.instance.OnPress_Continue();
        }
    }

    /// <summary>
    /// Counts shots only while a powerup ball is active; REGULAR and MONEY are not counted. The
    /// limit is the tuning powerUpShots, or the extra-ball value for EXTRA_BALL. With a limit of 3,
    /// the count goes 1, 2, 3 after DisablePowerup sets it to 0, and the third call returns the
    /// ball to normal and sets the count to 0 again.
    /// </summary>
    public void ResetPowerups()
    {
        if( powerUpBall != Basketball.BALL_TYPE.REGULAR && powerUpBall != Basketball.BALL_TYPE.MONEY )
        {
            powerUpIndex++;
            int powerupShots = GameTuningCommon.instance.powerUpShots;
            if( powerUpBall == Basketball.BALL_TYPE.EXTRA_BALL )
            {
                powerupShots = (int)GameTuningCommon.instance.GetPowerupValue(Basketball.BALL_TYPE.EXTRA_BALL);
            }
            if( powerUpIndex >= powerupShots )
            {
                powerUpIndex = 0;

                // In 3P mode, handle next ball as money
                if( LoadManager.instance.myGameMode == LoadManager.GAME_MODE.THREE_POINT )
                {
                    // In three-point mode the ball after a powerup is MONEY when this is the last
                    // ball at a location. With 5 balls per location, _numShots of 4, 9, 14 and so
                    // on give MONEY.
                    int numBalls = LoadManager.instance.myNumBallsPerLocation;
                    if( Game.instance._numShots % numBalls == numBalls-1 )
                        powerUpBall = Basketball.BALL_TYPE.MONEY;
                    else
                        powerUpBall = Basketball.BALL_TYPE.REGULAR;
                }
                else
                {
                    powerUpBall = Basketball.BALL_TYPE.REGULAR;
                }
                BallManager.instance.powerupBallState = Basketball.BALL_STATE.REGULAR;
            }
        }
    }

    /// <summary>
    /// Enables every cached collider again, which undoes what tutorial mode disabled.
    /// </summary>
    public void ResetColliders()
    {
        for(int i = 0, ilen = powerup_colliders.size; i<ilen; i++)
        {
            powerup_colliders[i].enabled = true;
        }
    }

    // When the "CLUTCH" effect is presented hide powerups.
    private void ClutchEffectStarted()
    {
        Hide_Powerups();
    }

    /// <summary>
    /// Compares against realtimeSinceStartup, so Time.timeScale does not affect the wait. It yields
    /// once per frame, and a wait of zero or less ends at the first check.
    /// </summary>
    IEnumerator WaitForNonScaledSeconds( float waitTime )
    {
        float endTime = Time.realtimeSinceStartup + waitTime;
        while( endTime > Time.realtimeSinceStartup )
        {
            yield return 0;
        }
    }

    /// <summary>
    /// Plays an incentivized ad if one can be shown. The origin dimension is the game state name
    /// followed by " Power-ups". Otherwise the ad widget handles the try-later case.
    /// </summary>
    public void OnClick_FreeGold()
    {
        SFXManager.instance.Select();
        
        if( UIAdInterstitial.instance.CanShowIncentivizedVideo() )
        {
            Analytics.SetCustomDimension( Analytics.DIMENSION.INCENTIVIZED_ADS_ORIGIN, GameStateManager.instance.gameState+" Power-ups" );
            Analytics.TrackEvent( "Incentivized Ads", "Click", "Free Gold", 0L, true );
            UIAdInterstitial.instance.ShowAd( UIAdInterstitial.LOCATION.PowerUps );
        }
        else
        {
            UIAdInterstitial.instance.HandleIncentivizedVideoTryLater();
        }
    }
    
    // Not Enough GP
    private void InitializeNotEnoughGP()
    {
        // Two versions of the panel; the incentivized setting chooses which one is shown.
        _goNotEnoughGP = _transform.Find("2D Foreground/Anchor/PowerupOverlay/Menus/NotEnoughGP").gameObject;
        _goNotEnoughGPIncentivized = _transform.Find("2D Foreground/Anchor/PowerupOverlay/Menus/NotEnoughGPIncentivized").gameObject;
    }
    
    void Yield_InitializeNotEnoughGP(){
        Hide(_goNotEnoughGP);
        Hide(_goNotEnoughGPIncentivized);
    }
    
    /// <summary>
    /// Same ad flow as the free-gold button, and it also records the selected powerup as a
    /// dimension.
    /// </summary>
    public void OnClick_NotEnoughGP_GetFreeGold()
    {
        SFXManager.instance.Select();
        
        if( UIAdInterstitial.instance.CanShowIncentivizedVideo() )
        {
            Analytics.SetCustomDimension( Analytics.DIMENSION.INCENTIVIZED_ADS_ORIGIN, GameStateManager.instance.gameState+" Power-ups" );
            Analytics.SetCustomDimension( Analytics.DIMENSION.POWERUP_USED, _selectedPowerup.id.ToString() );
            Analytics.TrackEvent( "Incentivized Ads", "Click", "Not Enough GP", 0L, true );
            UIAdInterstitial.instance.ShowAd( UIAdInterstitial.LOCATION.PowerUps );
        }
        else
        {
            UIAdInterstitial.instance.HandleIncentivizedVideoTryLater();
        }
    }
    
    /// <summary>
    /// Closing the panel first may reopen the confirm dialog when it came from POWERUP_UNLOCK. In
    /// the front end, that dialog is then closed again by the switch below, and Hide_Powerups hides
    /// the selection screen after the shop opens.
    /// </summary>
    public void OnClick_NotEnoughGP_BuyGold()
    {
        SFXManager.instance.Select();
        
        Hide_NotEnoughGP_Powerup();

        if( UIFE.instance != null )
        {
            Hide(UIFE.instance._goGameMode);
            Hide(UIFE.instance._goGameModeScroll);

            UIFE.currentScreen = UIFE.SCREEN.SHOP_GOLD;
            UIFE.instance._camera3D.TargetShop();
            UIFE.instance.Show_ShopGold();
            switch ( NotEnoughGP_prevScreen )
            {
                case SCREEN.POWERUP_UNLOCK:
                    Hide_ConfirmPowerupUnlock();
                    break;
            }

            Hide_Powerups();
        }
        
        if( UIGame.instance != null )
        {
            UIGame.instance.Show_AreYouSureShop();
        }
    }
    
    /// <summary>
    /// Stores where the panel came from, then shows the version chosen by the incentivized setting.
    /// When it came from the unlock dialog, that dialog and the title are hidden behind it.
    /// </summary>
    private void Show_NotEnoughGP( SCREEN prevScreen )
    {
        SFXManager.instance.Locked();
        
        NotEnoughGP_prevScreen = prevScreen;
        
        if( PlayerPrefs.GetInt( GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY ) != 1 )
        {
            Show( _goNotEnoughGP );
        }
        else
        {
            Show( _goNotEnoughGPIncentivized );
        }
        
        switch ( prevScreen )
        {
            case SCREEN.POWERUP_UNLOCK:
                Hide( _goPowerUpTitle );
                Hide( _tConfirmPowerupUnlock );
                break;
        }
    }

    /// <summary>
    /// Read by the close and buy handlers to return to the screen that opened the panel.
    /// </summary>
    private SCREEN NotEnoughGP_prevScreen;
    private object NotEnoughGP_data;
    
    /// <summary>
    /// Plays the return sound and hides whichever version of the panel the incentivized setting
    /// selects.
    /// </summary>
    private void Hide_NotEnoughGP_PowerupShop( bool gotoShop )
    {
        SFXManager.instance.Return();
        
        if( PlayerPrefs.GetInt( GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY ) != 1 )
            Hide( _goNotEnoughGP );
        else
            Hide( _goNotEnoughGPIncentivized );
    }
    
    public void OnClick_CloseNotEnoughGP_Powerup()
    {
        SFXManager.instance.Return();
        
        Hide_NotEnoughGP_Powerup();
    }

    /// <summary>
    /// Hides the version chosen by the same setting that Show_NotEnoughGP checked. For
    /// POWERUP_UNLOCK it shows the title again and reopens the confirm dialog.
    /// </summary>
    private void Hide_NotEnoughGP_Powerup()
    {
        if( PlayerPrefs.GetInt( GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY ) != 1 )
            Hide( _goNotEnoughGP );
        else
            Hide( _goNotEnoughGPIncentivized );
        
        switch ( NotEnoughGP_prevScreen )
        {
            case SCREEN.POWERUP_UNLOCK:
                Show( _goPowerUpTitle );
                Show_ConfirmPowerupUnlock();
                break;
        }
    }
    
    // Shop Premium: Infinite Powerups
    private void InitializeShopPremiumInfinitePowerups()
    {
        // Caches the infinite-powerups offer panel: its cost and title labels, the buy button and
        // the loading widget.
        Transform toConfirmInfPowerups = _transform.Find( "2D Foreground/Anchor/PowerupOverlay/Menus/ConfirmInfinitePowerups" );
        _goInfinitePowerups         = toConfirmInfPowerups.gameObject;
        InfinitePowerups_Cost       = toConfirmInfPowerups.Find( "UseMoney/Cost" ).GetComponent<UILabel>();
        InfinitePowerups_Title      = toConfirmInfPowerups.Find( "Title/TitleLabel" ).GetComponent<UILabel>();
        InfinitePowerups_UseMoney   = toConfirmInfPowerups.Find( "UseMoney" ).gameObject;
        InfinitePowerups_Loading    = toConfirmInfPowerups.Find( "Loading" ).GetComponent<PurchaseLoadingWidget>();
    }
    
    void Yield_InitializeShopPremiumInfinitePowerups(){
        Hide(_goInfinitePowerups);
    }

    /// <summary>
    /// Resets the panel to hidden with no loading widget, just before Show_PremiumInfinitePowerups
    /// shows it.
    /// </summary>
    private void PrepareInfinitePowerups()
    {
        Hide( _goInfinitePowerups );
        InfinitePowerups_Loading.Hide();
    }
    
    /// <summary>
    /// Fills the title and price from the store, passing the current label text, and hides the buy
    /// button when either store purchase is already owned. Then it hides the selection view and
    /// shows the offer panel.
    /// </summary>
    public void Show_PremiumInfinitePowerups()
    {
        SFXManager.instance.Select();
        
        InfinitePowerups_Title.text = StoreKitAppSpecific.GetTitle( StoreKitAppSpecific.STORE_ITEM.InfinitePowerups, InfinitePowerups_Title.text );
        InfinitePowerups_Cost.text = StoreKitAppSpecific.GetPrice( StoreKitAppSpecific.STORE_ITEM.InfinitePowerups, InfinitePowerups_Cost.text );

        // check for purchases
        if( SaveLoadManager.instance.UnlockedPurchase( StoreKitAppSpecific.STORE_ITEM.InfinitePowerups.ToString() ) ||
            SaveLoadManager.instance.UnlockedPurchase( StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString() ) )
        {
            InfinitePowerups_UseMoney.SetActive(false);
            InfinitePowerups_Cost.enabled = false;
        }
        else
        {
            InfinitePowerups_UseMoney.SetActive(true);
            InfinitePowerups_Cost.enabled = true;
        }
        
        PrepareInfinitePowerups();
        
        Hide( _goPowerupScrollView );
        _pPowerupScrollView.Refresh();
        Hide( _goPowerUpTitle );
		Hide( _goListingBacking );

        Show( _goInfinitePowerups );
        
        Powerup00.Hide();
        Powerup01.Hide();
        Powerup02.Hide();
        
        Hide( _goContinue );
    }

    /// <summary>
    /// Restores the selection view and calls UpdateQuantities, so any change to the infinite
    /// setting appears in the grid.
    /// </summary>
    public void Hide_PremiumInfinitePowerups()
    {
        SFXManager.instance.Return();
        
        Hide( _goInfinitePowerups );

        Show( _goPowerupScrollView );
        _pPowerupScrollView.Refresh();
        Show( _goPowerUpTitle );
		Show( _goListingBacking );

        Powerup00.Show();
        Powerup01.Show();
        Powerup02.Show();
        
        Show( _goContinue );

        UpdateQuantities();
    }
    
    /// <summary>
    /// Only NotReachable counts as offline. Otherwise it requests the store purchase, hides the buy
    /// button and cost, shows loading, and starts the store's debug purchase coroutine.
    /// </summary>
    public void OnClick_InfinitePowerupsConfirm()
    {
        bool connection = Application.internetReachability != NetworkReachability.NotReachable;
        
        if( connection )
        {
            SFXManager.instance.Return();

            // request item purchase from the store
            StoreKitAppSpecific.PurchaseContent( StoreKitAppSpecific.STORE_ITEM.InfinitePowerups );
            
            // hide Use Gold button
            InfinitePowerups_UseMoney.SetActive(false);
            InfinitePowerups_Cost.enabled = false;
            
            // show loading
            InfinitePowerups_Loading.Show();
            
            // DEBUG
            StartCoroutine( StoreKitAppSpecific.instance.DebugRegisterPurchase( StoreKitAppSpecific.STORE_ITEM.InfinitePowerups ) );
        }
        else
        {
            NativeUtilities.ShowAlertDialog( "Not Connected", "You must have your device online to make store purchases." );
        }
    }
    
    // Server Message Window
    protected GameObject _goServerMessageWindow;
    protected UILabel _lblServerMessageHeader;
    protected UILabel _lblServerMessageDetails;

    /// <summary>
    /// Caches the shared message window and its header and detail labels.
    /// </summary>
    private void InitializeServerMessage()
    {
        Transform toServerMessage = _transform.Find("2D Foreground/Anchor/PowerupOverlay/Menus/ServerMessage");
        _goServerMessageWindow  = toServerMessage.gameObject;
        _lblServerMessageHeader = toServerMessage.Find( "Header" ).GetComponent<UILabel>();
        _lblServerMessageDetails = toServerMessage.Find("Message" ).GetComponent<UILabel>();
    }

    void Yield_InitializeServerMessage(){
        Hide(_goServerMessageWindow);
    }

    /// <summary>
    /// Closes the message and restores the selection view. It also hides the infinite-powerups
    /// panel in case that panel was open.
    /// </summary>
    public void OnClick_CloseServerMessageWindow()
    {
        SFXManager.instance.Return();
        
        Hide(_goServerMessageWindow);
        
        Show( _goPowerupScrollView );
        _pPowerupScrollView.Refresh();
        Show( _goPowerUpTitle );
		Show( _goListingBacking );
        Hide( _goInfinitePowerups );
        
        Powerup00.Show();
        Powerup01.Show();
        Powerup02.Show();
        
        Show( _goContinue );
    }

    /// <summary>
    /// Shows a fixed error message and hides the selection view behind it, in the same way as the
    /// infinite-powerups offer.
    /// </summary>
    public void Show_ServerMessage()
    {
        SFXManager.instance.Select();
        
        _lblServerMessageHeader.text = "Error";
        _lblServerMessageDetails.text = "To use the Smoke Ball Power-Up you need to enable Infinite Powerups in Settings.";
        Show( _goServerMessageWindow );
        
        Hide( _goPowerupScrollView );
        Hide( _goPowerUpTitle );
		Hide( _goListingBacking );

        Powerup00.Hide();
        Powerup01.Hide();
        Powerup02.Hide();
        
        Hide( _goContinue );
    }

	/// <summary>
	/// Reuses the message window with different text and leaves the rest of the screen as it is.
	/// </summary>
	public void Show_LandscapeModeError()
	{
        SFXManager.instance.Select();
        _lblServerMessageHeader.text = "Error";
        _lblServerMessageDetails.text = "You cannot change Landscape Mode screen orientation while in-game..";
        Show( _goServerMessageWindow );
    }
    
    // Tutorial
    protected void InitializeTutorial( )
    {
        _goTutorial             = _transform.Find("2D Foreground/Anchor/Tutorial").gameObject;
        _goTutorial_InGame      = _transform.Find("2D Foreground/Anchor/Tutorial/Anchor_Left/Tutorial_InGame").gameObject;
        _clickBlocker           = _transform.Find("2D Foreground/Anchor/Tutorial/blocker").gameObject;
        _showTutorial_inGame    = true;
    }
    
    void Yield_InitializeTutorial(){
        Hide(_goTutorial);
        Hide(_clickBlocker);
        Hide(_goTutorial_InGame);
    }
    
    /// <summary>
    /// While true, shot input is reported as blocked. The in-game tutorial prompt sets it and
    /// clearing the prompt resets it.
    /// </summary>
    public bool IsBlockingShotInput()
    {
        return _blockShotInput;
    }
    
    /// <summary>
    /// Shows only when slot 0 holds MULTI_BALL, which is the powerup the tutorial equips in
    /// HandleUnlockedPowerupSelection.
    /// </summary>
    public void Show_Tutorial_InGame( )
    {
        if( _showTutorial_inGame && Powerup00.powerup == POWERUP.MULTI_BALL )
        {
            Show( _goTutorial );
            Show( _goTutorial_InGame );
            _blockShotInput = true;
        }
    }

    /// <summary>
    /// Keeps the tutorial root up, hides the prompt and unblocks shots. Then it presses and
    /// releases slot 0, so the flag ends false whether or not the powerup fires.
    /// </summary>
    public void OnClick_Tutorial_InGame()
    {
        Show( _goTutorial );
        Hide( _goTutorial_InGame );
        _blockShotInput = false;
        
        OnPress_Powerup00();
        OnRelease_Powerup();
    }

    public void Hide_Tutorial_InGame()
    {
        Hide( _goTutorial_InGame );
        Hide( _goTutorial );
        _blockShotInput = false;
    }
    
    public void OnClick_blocker(){}

    /// <summary>
    /// Shows the saved currency without taking off any pending cost.
    /// </summary>
    private void UpdateGPDisplay()
    {
        UpdateGPDisplay( _saveLoadManager.currency );
    }
    
    /// <summary>
    /// Updates the currency display on the front-end screen and on the game screen, whichever
    /// exist.
    /// </summary>
    private void UpdateGPDisplay( long amount )
    {
        if( UIFE.instance != null )
        {
            UIFE.instance.UpdateGPDisplay( amount );
        }
        if( UIGame.instance != null )
        {
            UIGame.instance.UpdateGPDisplay( amount );
        }
    }
    
    /// <summary>
    /// Discards the selection: it empties the screen slots and drops pending purchases before
    /// handing control back to the front end.
    /// </summary>
    public void OnClick_Return()
    {
        ResetSlotIcons();
        ResetPowerupPurchases();
        
        Hide( _goReturn );
        if( UIFE.instance != null )
        {
            UIFE.instance.OnClick_Return();
        }
    }

    public void OnClick_MainMenu()
    {
        UIGame.instance.Show_AreYouSureMainMenu();
    }

    /// <summary>
    /// Repeats the root height set in Start, then recomputes the scroll clip region and lays out
    /// the grid again.
    /// </summary>
    public void Reset_AspectRatio()
    {
        GetComponentInChildren<UIRoot>().manualHeight = GetModifiedAspectRatio();
        ResetPowerupsScroll();
        uiGrid.Reposition();
    }

    /// <summary>
    /// True while the selection screen is shown. In the GAME state it makes a slot press remove the
    /// powerup instead of firing it.
    /// </summary>
    bool menuMode = true;
    GameObject _goPowerupHUD;
    GameObject _goPowerupMenus;
    GameObject _goPowerUpTitle;
    GameObject _goMainMenu;
    GameObject _goContinue;
    GameObject _goListingBacking;
    GameObject _goPowerupScrollView;
    /// <summary>
    /// Screen slot widgets for indices 0 to 2; their powerup decides whether a slot is free.
    /// </summary>
    PowerupSlotWidget Powerup00;
    PowerupSlotWidget Powerup01;
    PowerupSlotWidget Powerup02;
    /// <summary>
    /// HUD slot widgets shown during play, kept in step with the screen widgets.
    /// </summary>
    PowerupSlotWidget Powerup00_HUD;
    PowerupSlotWidget Powerup01_HUD;
    PowerupSlotWidget Powerup02_HUD;
    public GameObject _goReturn;
    private GameObject _goPowerupScreen;

    UIGrid uiGrid;
    UIGrid uiGridTop;
    /// <summary>
    /// One grid widget per powerup. Its powerupQuantity is the count shown, and selection and
    /// unequip raise or lower it.
    /// </summary>
    PowerupWidget HoopSize;
    PowerupWidget Magnet;
    PowerupWidget FreezeTime;
    PowerupWidget ExtraBall;
    PowerupWidget CurrencyBall;
    PowerupWidget PlasmaA;
    PowerupWidget PlasmaB;
    PowerupWidget MultiBall;
    PowerupWidget SmokeBall;
    Transform _tPowerupGrid;
    UIPanel _pPowerupScrollView;
    /// <summary>
    /// All grid widgets, including inactive ones, searched by GetPowerupWidgetFromType.
    /// </summary>
    PowerupWidget[] _powerupWidgets;
    GameObject _gPowerupGetFreeGold;
    
    /// <summary>
    /// Icons and titles for the unlock dialog; SetConfirmUnlockDetails leaves at most one pair
    /// active.
    /// </summary>
    GameObject ConfirmUnlockItemIconCurrencyBall    ;
    GameObject ConfirmUnlockItemIconExtraBall       ;
    GameObject ConfirmUnlockItemIconFreezeTime      ;
    GameObject ConfirmUnlockItemIconHoopSize        ;
    GameObject ConfirmUnlockItemIconMagnet          ;
    GameObject ConfirmUnlockItemIconMultiBall       ;
    GameObject ConfirmUnlockItemIconPlasmaA         ;
    GameObject ConfirmUnlockItemIconPlasmaB         ;
    GameObject ConfirmUnlockItemIconSmoke           ;
    UILabel ConfirmUnlockTitleCurrencyBall          ;
    UILabel ConfirmUnlockTitleExtraBall             ;
    UILabel ConfirmUnlockTitleFreezeTime            ;
    UILabel ConfirmUnlockTitleHoopSize              ;
    UILabel ConfirmUnlockTitleMagnet                ;
    UILabel ConfirmUnlockTitleMultiBall             ;
    UILabel ConfirmUnlockTitlePlasmaA               ;
    UILabel ConfirmUnlockTitlePlasmaB               ;
    UILabel ConfirmUnlockTitleSmoke                 ;
    UILabel ConfirmUnlockDescription                ;
    UILabel ConfirmUnlockItemQuantity               ;
    public UILabel ConfirmUnlockPointCost           ;
    public Transform ConfirmUnlockPointIcon         ;
    /// <summary>
    /// Shown while a store unlock is waiting, hidden by OnCancelPurchase or when the dialog is
    /// prepared.
    /// </summary>
    [HideInInspector] public PurchaseLoadingWidget ConfirmUnlockLoading;
    GameObject ConfirmUnlockGetMoreGP;

    Transform _tConfirmPowerupUnlockUseCurrency;
    GameObject _goConfirmPowerupUnlockClose;
    GameObject ConfirmUnlockBuyMoreGP;
    GameObject _tConfirmPowerupUnlock;

    // NOT ENOUGH GP
    protected GameObject _goNotEnoughGP;
    protected GameObject _goNotEnoughGPIncentivized;
    
    protected UIEventTrigger _closeButtonEventTrigger;

    // INFINITE POWERUPS
    protected UILabel InfinitePowerups_Cost;
    protected UILabel InfinitePowerups_Title;
    protected GameObject InfinitePowerups_UseMoney;
    /// <summary>
    /// Shown from OnClick_InfinitePowerupsConfirm until the next PrepareInfinitePowerups.
    /// </summary>
    [HideInInspector] public PurchaseLoadingWidget InfinitePowerups_Loading;
    private GameObject _goInfinitePowerups;

    // TUTORIAL
    private GameObject _goTutorial;
    private GameObject _goTutorial_InGame;
    private GameObject _clickBlocker;
    /// <summary>
    /// Set only by Show_Tutorial_InGame and cleared when the prompt is clicked or hidden.
    /// </summary>
    private bool _blockShotInput;
    private bool _showTutorial_inGame;
}
