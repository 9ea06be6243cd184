using UnityEngine;
using System.Collections;
using Amplify;
using LitJson;

public class HoopsFE : HoopsUI
{
	#region Private Fields

	private enum OPTIONS_SCREEN { OPTIONS, SETTINGS }

	protected static string FRIENDS_CONNECTED_TEXT = "{0:N0} of {1:N0} friends connected.";
	protected static string FRIENDS_NEEDED_INSTRUCTION_TEXT = "*Connect with {0:N0} facebook friends to unlock this freemium gift!";
	protected static string FRIENDS_REQUIREMENT_MET_TEXT = "Simply have {0:N0} facebook friends connect to the All-Star Basketball app to unlock this freemium gift.";

	protected static string FINDING_OPPONENT_STRING = "[0074C8]Finding Opponent...[-]";
	protected static string OPPONENT_FOUND_STRING = "[00FF00]Opponent Found.[-]";
	protected static string GET_READY_STRING = "[FF0000]Get Ready![-]";

	protected static string ONLINE_AGREEMENT_DESCRIPTION = "[00ff33]Online Requires[-] [ffffff]{0} GP[-] [00ff33]per game or re-match entered.\n\nWinners receive[-] [ffffff]{1} GP[-] [00ff33]per game or re-match won.[-]";

	#region Animation Variables

	protected const float UI_MOVE_TIME = 0.5f;
	public const float UIYieldTime = 0.1f;
	protected const int NO = 0, YES = 1, OPTION_OFF = 0, OPTION_ON = 1, ON = 1;

	protected const string ANIM_DESTINATION_POWERUP = "Destination_Powerup";
	protected const string ANIM_GAMEMODE_MAIN = "GameMode_Main";
	protected const string ANIM_GAMEMODE_FREETHROW = "GameMode_FreeThrow";
	protected const string ANIM_GAMEMODE_POWERUP = "GameMode_Powerup";
	protected const string ANIM_MAIN = "Main";
	protected const string ANIM_MAIN_GAMEMODE = "Main_GameMode";
	protected const string ANIM_MAIN_SHOP = "Main_Shop";

	#endregion

	#region COMMON

	protected GameObject _gameObject;
	protected Transform _transform;

	[System.NonSerialized]
	public FECamera3D _camera3D;

	protected SaveLoadManager _saveLoadManager;

	protected bool acceptInput = true;

	// Common - Back  
	[HideInInspector]
	public GameObject _goCommonBack;

	protected Collider commonBack_collider;
	#endregion

	#region OVERLAY Common 

	// GP
	protected UILabel GP_Display;

	// Overlay - Close Button
	protected GameObject _goCommonOverlayClose;
	protected UIEventTrigger _closeButtonEventTrigger;

	// Overlay - Tint Blocker
	protected GameObject _goCommonOverlayTintBlocker;
	protected UIEventTrigger _tintBlockerEventTrigger;

	// Overlay - Title Backing
	protected GameObject _goCommonOverlayTitleBacking;

	// Overlay - Short Box Backing
	protected GameObject _goCommonOverlayBackingShort;

	// Overlay - Medium Box Backing
	protected GameObject _goCommonOverlayBackingMedium;

	// Overlay - Big Box Backing
	protected GameObject _goCommonOverlayBackingLong;

	// Overlay - GP Display
	protected Transform GP_Display_Icon;
	protected UISprite GP_Display_Backing;

	public Transform go_GP_Display;

	#endregion

	#region CUSTOMIZATION

	protected GameObject _goNavigationFlip;
	protected CustomizationFlipWidget _customizationFlip;

	protected GameObject _goCustomization;
	protected GameObject _goCustomizationLock;
	protected GameObject _goCustomizationEquippedLabel;
	protected GameObject _goNavigation;

	// Scroll Customization
	protected GameObject _goCustomizationGrid;
	protected UIPanel _pCustomizationGrid;
	protected GameObject _goCustomizationHub;
	protected GameObject _goCustomizationBacking;

	protected GameObject _gCustomization_Edit;
	protected GameObject _gCustomization_SuitActive;
	protected GameObject _gCustomization_BasketballActive;
	protected GameObject _gCustomization_HatHeadActive;
	protected GameObject _gCustomization_FaceActive;
	protected GameObject _gCustomization_UpperBodyActive;
	protected GameObject _gCustomization_UndershirtActive;
	protected GameObject _gCustomization_ArmActive;
	protected GameObject _gCustomization_ElbowActive;
	protected GameObject _gCustomization_WristActive;
	protected GameObject _gCustomization_FingersActive;
	protected GameObject _gCustomization_LowerActive;
	protected GameObject _gCustomization_UnderpantsActive;
	protected GameObject _gCustomization_KneeActive;
	protected GameObject _gCustomization_SocksActive;
	protected GameObject _gCustomization_ShoesActive;

	protected System.Collections.Generic.Dictionary<string, UIFadableButton> _customizationMapping;

	// Shared
	protected Vector3 _flipOnScale;

	// Customization Edit
	protected GameObject _goCustomizationEdit;

	protected UISprite _customizationLeftHand;
	protected UISprite _customizationRightHand;
	protected GameObject _goCustomizationLeftHand;
	protected GameObject _goCustomizationRightHand;
	protected GameObject _goCustomizationShootingHand;
	protected Transform _tCustomizationShootingHand;
	protected GameObject _goCustomizationName;
	protected Transform _tCustomizationName;
	protected Vector3 _customizationNamePosition;
	protected GameObject _goCustomizationNumber;
	protected Transform _tCustomizationNumber;
	protected Vector3 _customizationNumberPosition;
	protected GameObject _goCustomizationTeamName;
	protected Transform _tCustomizationTeamName;
	protected Vector3 _customizationTeamPosition;

	#endregion

	#region CONFIRM_DESTINATION

	private UILabel ConfirmDestination_DescriptionLabel;
	private GameObject ConfirmDestination_DescriptionBullet;
	private GameObject ConfirmDestination_PointDescription;
	private UILabel ConfirmDestination_Title;
	private UILabel ConfirmDestination_PointCost;
	private Transform ConfirmDestination_PointIcon;
	protected GameObject ConfirmDestination_UseCurrency;
	private UISprite ConfirmDestination_TitleIcon;
	private UISprite ConfirmDestination_DestinationIcon;
	private GameObject ConfirmDestination_Advice;
	private GameObject ConfirmDestination_ThankYou;

	[HideInInspector]
	public PurchaseLoadingWidget ConfirmDestination_Loading;

	protected GameObject ConfirmDestination_UseMoney;
	protected UILabel ConfirmDestination_Cost;
	protected GameObject _goConfirmDestination;

	#endregion

	#region Destination


	protected UISprite DestinationLogo;
	protected DestinationWidget DestinationMarker;
	protected UISprite DestinationThumbnail;
	protected GameObject DestinationThumbnailLockIcon;
	protected GameObject DestinationThumbnailLockBacking;
	protected GameObject _goDestination;
	protected Collider DestinationThumbnailLockCollider;

	protected GameObject _goDestinationGo;

	protected BetterList<Collider> destination_colliders;

	#endregion

	#region GameMode

	protected GameTypeWidget GameType;

	[System.NonSerialized]
	public GameModeWidget FocusShot;

	[System.NonSerialized]
	public GameModeWidget QuickShot;

	[System.NonSerialized]
	public GameModeWidget MovingHoop;

	[System.NonSerialized]
	public GameModeWidget ProMode_3pt;

	[System.NonSerialized]
	public GameObject _goGameMode;
	[System.NonSerialized]
	public GameObject _goGameModeScroll;
	[System.NonSerialized]
	public GameObject _goGameModeScrollCollider;

	[System.NonSerialized]
	public UIScrollView _GameModeScrollWidget;

	[System.NonSerialized]
	public UICenterOnChild _GameModeScrollCenterWidget;
	protected GameObject _goGameModeContinueBtn;
	protected GameObject _GameModeContinueBacking;
	protected GameObject _GameModeContinueIcon;
	protected GameObject _GameModeContinueTitle;


	protected BetterList<Collider> gameMode_colliders;

	#endregion

	#region CONFIRM_MODE_PURCHASE

	// UI assets

	protected LoadManager.GAME_MODE _selectedMode = LoadManager.GAME_MODE.ONE_SHOT;

	protected GameModeWidget targetGameMode;

	// Confirm - Mode Purchase Overlay

	protected UILabel ConfirmModePurchaseItemDescriptionLabel;

	protected UILabel ConfirmModePurchasePointCost;
	protected Transform ConfirmModePurchasePointIcon;

	[HideInInspector]
	public GameObject ConfirmModePurchaseUseMoney;

	[HideInInspector]
	public PurchaseLoadingWidget ConfirmModePurchaseLoading;
	protected GameObject ConfirmModePurchaseUseCurrency;
	protected GameObject ConfirmModePurchaseGetMoreGP;
	protected GameObject ConfirmModePurchaseBuyMoreGP;

	protected GameObject ConfirmModePurchase_Icons_QuickShot;
	protected GameObject ConfirmModePurchase_Icons_MovingHoop;
	protected GameObject ConfirmModePurchase_Icons_3PointChallenge;
	protected GameObject _goModePurchase;

	#endregion

	#region Server Error

	protected GameObject _goServerMessageWindow;
	protected UILabel _lblServerMessageHeader;
	protected UILabel _lblServerMessageDetails;

	#endregion

	#region MainMenu

	// Main Menu
	protected GameObject _goMainMenu;
	protected Transform _tPlayOnline;
	public GameObject _goRemoveAds;
	protected GameObject _applegamecenter_icon;
	protected GameObject _googlegames_icon;
	protected GameObject _amazongamecenter_icon;
	protected UILabel _RemoveAdsLabel;
	protected BetterList<Collider> mainMenu_colliders;

	protected GameObject _googlePlusBtn;
	protected GameObject _ratingsBtn;

	protected Transform _gamecenterBtn;

	protected UISprite _googlePlus_reward_bg;
	protected UILabel _googlePlus_reward_label;
	protected UISprite _ratings_reward_bg;
	protected UILabel _ratings_reward_label;
	protected GameObject _goRemoveAdsSale_btn;

	protected GameObject _goRatingsNotification;
	protected GameObject _goRatingsNotification_anim;

	#endregion

	#region MISSIONS	

	protected MissionWidget Mission0;
	protected MissionWidget Mission1;
	protected MissionWidget Mission2;
	protected UILabel MissionsTitle;
	private GameObject _goMissions;
	protected bool _showingMissions;
	#endregion

	#region OPTIONS

	protected UILabel Options_Title;

	// Options	
	protected GameObject _goOptions_Options;

	[HideInInspector]
	public OptionsWidget_Toggle Options_Multiplier2x;

	[HideInInspector]
	public OptionsWidget_Toggle Options_Multiplier4x;

	[HideInInspector]
	public OptionsWidget_Toggle Options_InfinitePowerups;
	protected OptionsWidget_Toggle Options_Cloth;
	protected OptionsWidget_Toggle Options_VisualFilter;
	protected OptionsWidget_Toggle Options_LandscapeMode;

	// Settings
	protected GameObject _goOptions_Settings;
	protected UISlider Settings_Music;
	protected UISlider Settings_SoundFX;
	protected UISlider Settings_ShotSensitivity;
	protected UISlider Settings_TurnSpeed;

	int optionsMultiplier2x;
	int optionsMultiplier4x;
	int optionsInfinitePowerups;
	int optionsCloth;
	int optionsVisualFilter;
	float settingsMusic;
	float settingsSfx;
	float settingsShotSensitivity;
	float settingsTurnSpeed;

	GameObject _goOptions;
	Transform _tSettings;
	protected GameObject _goSettings;
	#endregion

	#region CONFIRM_ACCESSORY
	// Confirm - Accessory
	protected GameObject ConfirmAccessoryHeaderUnlock;
	protected GameObject ConfirmAccessoryHeaderPurchase;
	protected UILabel ConfirmAccessoryPointCost;
	protected UILabel ConfirmAccessoryCost;
	protected Transform ConfirmAccessoryGPIcon;
	protected GameObject ConfirmAccessoryUseCurrencyObject;
	protected GameObject ConfirmAccessoryGetMoreGP;

	[System.NonSerialized]
	public GameObject ConfirmAccessoryUseMoney;

	protected UILabel ConfirmAccessoryPurchaseDescription;

	[HideInInspector]
	public PurchaseLoadingWidget ConfirmAccessoryLoading;

	protected GameObject _goAccessory;
	protected GameObject _gConfirmAccessoryBuyMoreGold;
	#endregion

	#region SHOP
	// Shop
	protected GameObject _goShop;
	protected GameObject _gShopGetFreeGold;
	protected GameObject _gRestorePurchases;

	// Shop Free Gold
	private GameObject _goShopFreeGold;

	// Shop Gold
	private GameObject _goShopGold;
	private UIPanel _pShopGoldScrollView;

	protected UILabel _tShopGoldPack0PriceLabel;
	protected UILabel _tShopGoldPack1PriceLabel;
	protected UILabel _tShopGoldPack2PriceLabel;
	protected UILabel _tShopGoldPack3PriceLabel;
	protected UILabel _tShopGoldPack4PriceLabel;

	private UILabel _tShopGoldPack0TitleLabel;
	private UILabel _tShopGoldPack1TitleLabel;
	private UILabel _tShopGoldPack2TitleLabel;
	private UILabel _tShopGoldPack3TitleLabel;
	private UILabel _tShopGoldPack4TitleLabel;

	private UILabel _tShopGoldPack0ValueLabel;
	private UILabel _tShopGoldPack1ValueLabel;
	private UILabel _tShopGoldPack2ValueLabel;
	private UILabel _tShopGoldPack3ValueLabel;
	private UILabel _tShopGoldPack4ValueLabel;

	protected GameObject _gShop_TwitterBtn;
	protected GameObject _gShopGoldFreeGold;

	// Shop Gold Confirm
	protected UILabel GoldPack_Description;
	protected UILabel GoldPack_Title;
	protected UILabel GoldPack_Cost;
	protected GameObject GoldPack_TitleIcon_A;
	protected GameObject GoldPack_TitleIcon_B;
	protected GameObject GoldPack_TitleIcon_C;
	protected GameObject GoldPack_TitleIcon_D;
	protected GameObject GoldPack_TitleIcon_E;

	[HideInInspector]
	public PurchaseLoadingWidget GoldPack_Loading;

	[HideInInspector]
	public GameObject GoldPack_UseMoney;

	private GameObject _goGoldConfirm;

	// Shop Premium
	private GameObject _goShopPremium;
	private GameObject _goShopPremiumScrollView;

	private UILabel _shopPremiumUpgradePriceLabel;
	private UILabel _shopPremiumUpgradeTitleLabel;

	private UILabel _shopPremiumMultiplierPriceLabel2x;
	private UILabel _shopPremiumMultiplierPriceLabel4x;
	private UILabel _shopPremiumInfinitePowerupsPriceLabel;
	private UILabel _shopPremiumInfinitePowerupsTitleLabel;

	private UILabel _shopPremiumTimeSaverPriceLabel;
	private UILabel _shopPremiumTimeSaverTitleLabel;

	private UILabel _shopPremiumVIPExperiencePriceLabel;
	private UILabel _shopPremiumVIPExperienceTitleLabel;

	// Shop Freemium
	private GameObject _goShopFreemium;
	private FreemiumItemButton[] _freemiumItemButtons;
	private UIPanel _scrollPanel_ShopFreemium;
	private UIGrid buttonGrid;

	protected object _currentFreemiumBundle;

	// Shop Freemium Locked
	private GameObject _goShopFreemiumLocked;

	protected UILabel FreemiumLocked_Title;
	protected UILabel FreemiumLocked_FriendsConnected;
	protected UILabel FreemiumLocked_Description;
	protected UILabel FreemuimLocked_DescriptionFriends;

	// Shop Freemium Unlocked
	private GameObject _goShopFreemiumUnlocked;

	protected UILabel FreemiumUnlocked_Title;
	protected UILabel FreemiumUnlocked_FriendsConnected;
	protected UILabel FreemiumUnlocked_Description;

	// Shop Destinations
	protected GameObject Shop_Destinations_USA_WestCoast_Lock;
	protected GameObject Shop_Destinations_SE_Asia_Lock;
	protected GameObject Shop_Destinations_Europe_Netherlands_Lock;

	private UILabel _shopDestinationPracticeCourtPriceLabel;
	private UILabel _shopDestinationUSAWestPriceLabel;
	private UILabel _shopDestinationSEAsiaPriceLabel;
	private UILabel _shopDestinationEuropeNetherlandsPriceLabel;

	private UILabel _shopDestinationPracticeCourtTitle;
	private UILabel _shopDestinationUSAWestTitle;
	private UILabel _shopDestinationSEAsiaTitle;
	private UILabel _shopDestinationEuropeNetherlandsTitle;

	private GameObject _goShopDestinations;

	// Confirm - Infinite Powerups
	protected UILabel InfinitePowerups_Cost;
	protected UILabel InfinitePowerups_Title;

	protected GameObject InfinitePowerups_UseMoney;

	[HideInInspector]
	public PurchaseLoadingWidget InfinitePowerups_Loading;

	[HideInInspector]
	public GameObject _goInfinitePowerups;

	// Confirm - Multiplier 
	protected UILabel Multiplier_2xCost;
	protected GameObject Multiplier2x_Yes;
	protected UILabel Multiplier_4xCost;
	protected GameObject Multiplier4x_Yes;

	[HideInInspector]
	public PurchaseLoadingWidget Multiplier2x_Loading;
	[HideInInspector]
	public PurchaseLoadingWidget Multiplier4x_Loading;

	[HideInInspector]
	public GameObject _goMultiplier;

	// Confirm - Time Saver 
	protected UILabel TimeSaver_Cost;
	protected UILabel TimeSaver_Title;

	protected GameObject TimeSaver_UseMoney;

	[HideInInspector]
	public PurchaseLoadingWidget TimeSaver_Loading;

	private GameObject _goTimeSaver;

	// Confirm - Upgrade
	protected UILabel Upgrade_Cost;
	protected UILabel Upgrade_Title;

	protected GameObject Upgrade_UseMoney;

	[HideInInspector]
	public PurchaseLoadingWidget Upgrade_Loading;

	private GameObject _goUpgrade;

	protected GameObject _goUpgradeOnSaleTag;
	protected UILabel _SaleCost;
	protected UISprite _SaleStrikeout;

	// Confirm - VIP
	protected UILabel VIPExperience_Cost;
	protected UILabel VIPExperience_Title;

	protected GameObject VIPExperience_UseMoney;

	[HideInInspector]
	public PurchaseLoadingWidget VIPExperience_Loading;

	private GameObject _goVIP;
	#endregion

	#region NotEnguhGP
	protected GameObject _goNotEnoughGP;
	protected GameObject _goNotEnoughGPIncentivized;
	#endregion

	#region OnlineBeginMatchMaking
	protected GameObject _goOnlineScreen;
	protected UIOnlinePlayerStatsWidget _onlineLocalPlayerWidget;
	protected UIOnlinePlayerStatsWidget _onlineOpponentPlayerWidget;
	protected UILabel _onlineTitleWidget;
	#endregion

	#region OnlineAgreement
	protected GameObject _goOnlineAgreement;
	protected GameObject _goOnlineMoreGP;
	protected GameObject _goOnlinePlayButton;
	protected UILabel _onlineAgreementDescription;
	#endregion

	#region Tutorial

	protected GameObject _goConfirmTutorial;

	#endregion
	#region Privacy Policy

	protected GameObject _goConfirmPrivacyPolicy;

	#endregion
	#region BallHop_Reward

	private GameObject _goBallHop_Reward;

	#endregion

	#region BallHopAE_Reward

	private GameObject _goBallHopAE_Reward;

	#endregion

	#region BHB or BHAE
	//The reward shown when you play More games/ Other games
	private GameObject _goBHB_BHAE_Reward;

	#endregion

	#region Social Rewards

	protected GameObject _googleplusconfirm;
	protected GameObject _ratingsConfirm;

	#endregion

	#endregion

	#region Constants

	public static string KEY_LAST_ENVIRONMENT = "LastEnvironment";
	public static string CURRENCY_TAG = "GP";
	public static string OWNED_TAG = "Unlocked";

	#endregion

	#region Public Properties

	public GameObject cachedGameObject
	{
		get { return _gameObject; }
	}

	public Transform cachedTransform
	{
		get { return _transform; }
	}

	#endregion

	#region --- GENERAL ---

	#region Start

	/// <summary>
	/// Initializes the UI root and Collects all the Gameobjects of the UI paraents. *Also sets the UI Root*
	/// </summary>
	public virtual void Start()
	{
		_gameObject = gameObject;
		_transform = transform;

		_camera3D = GameObject.Find("FECamera").GetComponent<FECamera3D>();
		_camera3D.amplify.enabled = PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey, OPTION_ON) == OPTION_ON;

		_saveLoadManager = SaveLoadManager.instance;

		UICamera.fallThrough = _gameObject;

#if !UNITY_WP8
		GetComponentInChildren<UIRoot>().manualHeight = GetModifiedAspectRatio();
#endif

		InitializeCommon();
		InitializeCommonOverlay();
		InitializeCustomization();
		InitializeCustomizationEdit();

		InitializeConfirmDestination();

		InitializeConfirmTutorial();

		InitializeDestination();

		InitializeGameMode();

		InitializeServerMessage();

		InitializeMainMenu();

		InitializeNotEnoughGP();

		InitializeOnlineMatchMaking();

		InitializeOnlineAgreement();

		InitializeMissions();

		InitializeOptions();
		InitializeScrollCustomization();

		InitializeShop();

		InitializeShopFreeGold();

		InitializeShopGold();
		InitializeShopGoldConfirm();

		InitializeShopPremium();
		InitializeShopPremiumInfinitePowerups();
		InitializeShopPremiumMultiplier();
		InitializeShopPremiumTimeSaver();
		InitializeShopPremiumUpgrade();
		InitializeShopPremiumVIPExperience();

		InitializeShopFreemium();
		InitializeShopFreemiumLocked();
		InitializeShopFreemiumUnlocked();

		InitializeConfirmAccessoryOverlay();

		InitializeConfirmModePurchaseOverlay();

		InitializeShopDestinations();

		InitializeConfirmPrivacyPolicy();

		InitializeBallHopReward();
		InitializeBallHopAEReward();
		InitializeBHB_BHAEReward();
		InitializeGooglePlusConfirm();
		InitializeRatingsConfirm();

		StartCoroutine(HandleSampling());
	}

	protected virtual IEnumerator YieldStart()
	{
		yield return null;


		Yield_InitializeCommon();
		Yield_InitializeCommonOverlay();
		Yield_InitializeCustomization();
		Yield_InitializeCustomizationEdit();

		Yield_InitializeConfirmDestination();

		Yield_InitializeConfirmTutorial();

		Yield_InitializeDestination();

		Yield_InitializeGameMode();

		Yield_InitializeServerMessage();

		Yield_InitializeNotEnoughGP();

		Yield_InitializeOnlineMatchMaking();

		Yield_InitializeOnlineAgreement();

		Yield_InitializeMissions();

		Yield_InitializeOptions();
		Yield_InitializeScrollCustomization();

		Yield_InitializeShop(); 

		Yield_InitializeShopFreeGold();

		Yield_InitializeShopGold();
		Yield_InitializeShopGoldConfirm();

		Yield_InitializeShopPremium();
		Yield_InitializeShopPremiumInfinitePowerups();
		Yield_InitializeShopPremiumMultiplier();
		Yield_InitializeShopPremiumTimeSaver();
		Yield_InitializeShopPremiumUpgrade();
		Yield_InitializeShopPremiumVIPExperience();

		Yield_InitializeShopFreemium();
		Yield_InitializeShopFreemiumLocked();
		Yield_InitializeShopFreemiumUnlocked();

		Yield_InitializeConfirmAccessoryOverlay();

		Yield_InitializeConfirmModePurchaseOverlay();

		Yield_InitializeShopDestinations();

		Yield_InitializeConfirmPrivacyPolicy();

		Yield_InitializeBallHopReward();
		Yield_InitializeBallHopAEReward();
		Yield_InitializeBHB_BHAEReward();
		Yield_InitializeGooglePlusConfirm();
		Yield_InitializeRatingsConfirm();

	}


	#endregion

	public void OnDestroy()
	{
		_GameModeScrollWidget.onDragFinished -= GameMode_OnDragFinished;

		if (_customizationMapping != null)
		{
			_customizationMapping.Clear();
		}
		_customizationMapping = null;
	}


	IEnumerator HandleSampling()
	{
		gameObject.SampleAnimationsInChildren();

		yield return StartCoroutine(GetComponentInChildren<UIRoot>().SampleAtlases());
	}

	#region Common

	/// <summary>
	/// Common
	/// Find Gameobject that is shared, default common Back Button
	/// </summary>
	private void InitializeCommon()
	{

		_goCommonBack = _transform.Find("2D Foreground/Anchor/MasterPanel/Common/Anchor_BottomLeft/Return").gameObject;
		commonBack_collider = _goCommonBack.GetComponent<Collider>();
	}

	private void Yield_InitializeCommon()
	{
		Hide(_goCommonBack);
	}

	#endregion

	#region Overlay Common

	/// <summary>
	/// Overlay Common
	/// Find Gameobject thats is shared by all the Overlays and Popups, sets the defaults
	/// </summary>
	private void InitializeCommonOverlay()
	{
		// Get Parent
		Transform transformOverlayCommon = _transform.Find("2D Foreground/Anchor/OverlayPanel/Common");

		go_GP_Display = transformOverlayCommon.Find("Anchor_Top/GP_Display");
		GP_Display = transformOverlayCommon.Find("Anchor_Top/GP_Display/Value").GetComponent<UILabel>();
		GP_Display_Icon = transformOverlayCommon.Find("Anchor_Top/GP_Display/Icon");
		GP_Display_Backing = transformOverlayCommon.Find("Anchor_Top/GP_Display/Backing").GetComponent<UISprite>();

		_goCommonOverlayClose = transformOverlayCommon.Find("Close").gameObject;
		_closeButtonEventTrigger = _goCommonOverlayClose.GetComponent<UIEventTrigger>();

		_goCommonOverlayTintBlocker = transformOverlayCommon.Find("TintBlocker").gameObject;
		_tintBlockerEventTrigger = _goCommonOverlayTintBlocker.GetComponent<UIEventTrigger>();

		_goCommonOverlayTitleBacking = transformOverlayCommon.Find("TitleBacking").gameObject;

		_goCommonOverlayBackingShort = transformOverlayCommon.Find("BackingShort").gameObject;
		_goCommonOverlayBackingMedium = transformOverlayCommon.Find("BackingMedium").gameObject;
		_goCommonOverlayBackingLong = transformOverlayCommon.Find("BackingLong").gameObject;

		if (PlayerPrefs.GetInt(GameEngine.OptionsLandscapeModeKey) == YES)
		{
			go_GP_Display.localPosition = new Vector3(0, -120, 0);
		}
		else
		{
			go_GP_Display.localPosition = new Vector3(0, -100, 0);
		}
	}

	private void Yield_InitializeCommonOverlay()
	{
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayBackingShort);
		Hide(_goCommonOverlayBackingMedium);
		Hide(_goCommonOverlayBackingLong);
	}

	protected void SetCloseDelegate(string functionName)
	{
		_closeButtonEventTrigger.onClick[0].Set(this, functionName);
		_tintBlockerEventTrigger.onClick[0].Set(this, functionName);
	}

	#endregion

	#region Customization

	private void InitializeCustomization()
	{
		// Get Parent
		Transform transformCustomization = _transform.Find(
			"2D Foreground/Anchor/MasterPanel/Customization");

		_goCustomization = transformCustomization.gameObject;
		_goCustomizationLock = transformCustomization.Find("Navigation/CustomizationLock").gameObject;

		_goNavigationFlip = transformCustomization.Find("Navigation/Flip").gameObject;
		_customizationFlip = _goNavigationFlip.GetComponent<CustomizationFlipWidget>();

		_goCustomizationEquippedLabel = transformCustomization.Find("Navigation/Equipped_Label").gameObject;
		TweenAlpha.Begin(_goCustomizationEquippedLabel, 0f, 0f);

		_goNavigation = transformCustomization.Find("Navigation").gameObject;
	}

	private void Yield_InitializeCustomization()
	{
		Hide(_goCustomization);
		Hide(_goCustomizationLock);
		Hide(_goNavigationFlip);
		Hide(_goNavigation);
	}

	#endregion

	#region ScrollCustomization

	private void InitializeScrollCustomization()
	{
		// Get Parent
		Transform transformScrollCustomization = _transform.Find("2D Foreground/Anchor_Left/ScrollPanel_CustomizationItems");

		_goCustomizationGrid = transformScrollCustomization.gameObject;
		_pCustomizationGrid = _goCustomizationGrid.GetComponent<UIPanel>();

		//Scroll UI
		_goCustomizationHub = _transform.Find("2D Foreground/Anchor/OverlayPanel/CustomizationHub").gameObject;
		_goCustomizationBacking = _transform.Find("2D Foreground/Anchor/MasterPanel/Customization/Anchor_Left/Background").gameObject;
		_customizationMapping = new System.Collections.Generic.Dictionary<string, UIFadableButton>(8);
		_customizationMapping.Add("undershirt",		transformScrollCustomization.Find("CustomizeGrid/05_Undershirt").gameObject.AddMissingComponent<UIFadableButton>());
		_customizationMapping.Add("arm",			transformScrollCustomization.Find("CustomizeGrid/06_Arm").gameObject.AddMissingComponent<UIFadableButton>());
		_customizationMapping.Add("elbow", 			transformScrollCustomization.Find("CustomizeGrid/07_Elbow").gameObject.AddMissingComponent<UIFadableButton>());
		_customizationMapping.Add("wrist",			transformScrollCustomization.Find("CustomizeGrid/08_Wrist").gameObject.AddMissingComponent<UIFadableButton>());
		_customizationMapping.Add("shorts",			transformScrollCustomization.Find("CustomizeGrid/10_LowerBody").gameObject.AddMissingComponent<UIFadableButton>());
		_customizationMapping.Add("undershorts",	transformScrollCustomization.Find("CustomizeGrid/11_Underpants").gameObject.AddMissingComponent<UIFadableButton>());
		_customizationMapping.Add("knee",			transformScrollCustomization.Find("CustomizeGrid/12_Knee").gameObject.AddMissingComponent<UIFadableButton>());
		_customizationMapping.Add("socks",			transformScrollCustomization.Find("CustomizeGrid/14_Socks").gameObject.AddMissingComponent<UIFadableButton>());

		_gCustomization_Edit = 			transformScrollCustomization.Find("CustomizeGrid/00_Edit/Active").gameObject;
		_gCustomization_SuitActive = 	transformScrollCustomization.Find("CustomizeGrid/00_Suit/Active").gameObject;
		_gCustomization_BasketballActive = transformScrollCustomization.Find("CustomizeGrid/01_Basketball/Active").gameObject;
		_gCustomization_HatHeadActive = transformScrollCustomization.Find("CustomizeGrid/02_HatHead/Active").gameObject;
		_gCustomization_FaceActive = 	transformScrollCustomization.Find("CustomizeGrid/03_Face/Active").gameObject;
		_gCustomization_UpperBodyActive = transformScrollCustomization.Find("CustomizeGrid/04_UpperBody/Active").gameObject;
		_gCustomization_UndershirtActive = transformScrollCustomization.Find("CustomizeGrid/05_Undershirt/Active").gameObject;
		_gCustomization_ArmActive = 	transformScrollCustomization.Find("CustomizeGrid/06_Arm/Active").gameObject;
		_gCustomization_ElbowActive = 	transformScrollCustomization.Find("CustomizeGrid/07_Elbow/Active").gameObject;
		_gCustomization_WristActive = 	transformScrollCustomization.Find("CustomizeGrid/08_Wrist/Active").gameObject;
		_gCustomization_FingersActive = transformScrollCustomization.Find("CustomizeGrid/09_Fingers/Active").gameObject;
		_gCustomization_LowerActive = 	transformScrollCustomization.Find("CustomizeGrid/10_LowerBody/Active").gameObject;
		_gCustomization_UnderpantsActive = transformScrollCustomization.Find("CustomizeGrid/11_Underpants/Active").gameObject;
		_gCustomization_KneeActive = 	transformScrollCustomization.Find("CustomizeGrid/12_Knee/Active").gameObject;
		_gCustomization_SocksActive = 	transformScrollCustomization.Find("CustomizeGrid/14_Socks/Active").gameObject;
		_gCustomization_ShoesActive = 	transformScrollCustomization.Find("CustomizeGrid/15_Shoes/Active").gameObject;
		Deactive_CustomizationButtons();

		// Shared
		_flipOnScale = new Vector3(-1f,1f,1f);
	}

	private void Yield_InitializeScrollCustomization()
	{
		Hide(_goCustomizationGrid);
		Hide(_goCustomizationBacking);
		Hide(_goCustomizationHub);
	}

	public void Deactive_CustomizationButtons()
	{
		_gCustomization_Edit.SetActive(false);

		_gCustomization_SuitActive.SetActive(false);
		_gCustomization_BasketballActive.SetActive(false);
		_gCustomization_HatHeadActive.SetActive(false);
		_gCustomization_FaceActive.SetActive(false);
		_gCustomization_UpperBodyActive.SetActive(false);
		_gCustomization_UndershirtActive.SetActive(false);
		_gCustomization_ArmActive.SetActive(false);
		_gCustomization_ElbowActive.SetActive(false);
		_gCustomization_WristActive.SetActive(false);
		_gCustomization_FingersActive.SetActive(false);
		_gCustomization_LowerActive.SetActive(false);
		_gCustomization_UnderpantsActive.SetActive(false);
		_gCustomization_KneeActive.SetActive(false);
		_gCustomization_SocksActive.SetActive(false);
		_gCustomization_ShoesActive.SetActive(false);
	}

	protected void Show_CustomizationList()
	{
		HandleInactiveAccessoryGroups(AccessoryCustomizer.instance.inactiveGroups);

		Show(_goCustomization);
		Show(_goCustomizationGrid);
		Show(_goCustomizationBacking);
		Show(_goCustomizationHub);
		_pCustomizationGrid.Refresh();

	}

	protected void Hide_CustomizationList()
	{
		Hide(_goCustomization);
		Hide(_goCustomizationGrid);
		Hide(_goCustomizationBacking);
		Hide(_goCustomizationHub);

	}

	#endregion

	#region CustomizationEdit

	private void InitializeCustomizationEdit()
	{
		// Get Parent
		Transform transformCustomizationEdit = _transform.Find(
			"2D Foreground/Anchor/MasterPanel/CustomizationEdit");

		_goCustomizationEdit = transformCustomizationEdit.gameObject;

		_goCustomizationLeftHand = transformCustomizationEdit.Find("ShootingHand_Left").gameObject;
		_customizationLeftHand = transformCustomizationEdit.Find("ShootingHand_Left/Icon").GetComponent<UISprite>();

		_goCustomizationRightHand = transformCustomizationEdit.Find("ShootingHand_Right").gameObject;
		_customizationRightHand = transformCustomizationEdit.Find("ShootingHand_Right/Icon").GetComponent<UISprite>();

		_tCustomizationShootingHand = transformCustomizationEdit.Find("Grid/00_ShootingHand");
		_goCustomizationShootingHand = _tCustomizationShootingHand.gameObject;

		_tCustomizationName = transformCustomizationEdit.Find("Grid/01_Name");
		_goCustomizationName = _tCustomizationName.gameObject;

		_tCustomizationNumber = transformCustomizationEdit.Find("Grid/02_Number");
		_goCustomizationNumber = _tCustomizationNumber.gameObject;

		_tCustomizationTeamName = transformCustomizationEdit.Find("Grid/03_TeamName");
		_goCustomizationTeamName = _tCustomizationTeamName.gameObject;
	}

	private void Yield_InitializeCustomizationEdit()
	{

		Hide(_goCustomizationEdit);
		Hide(_goCustomizationLeftHand);
		Hide(_goCustomizationRightHand);
	}

	protected void Show_CustomizationEdit(bool forwardNav)
	{
		_camera3D.TargetCustom();
		Show(_goCustomizationEdit);
	}

	protected void Hide_CustomizationEdit(bool forwardNav)
	{
		Hide(_goCustomizationEdit);
	}

	#endregion

	#region ConfirmDestination

	private void InitializeConfirmDestination()
	{
		// Get Parent
		Transform transformConfirmDestination = _transform.Find("2D Foreground/Anchor/OverlayPanel/ConfirmDestination");

		_goConfirmDestination = transformConfirmDestination.gameObject;

		ConfirmDestination_DescriptionLabel = transformConfirmDestination.Find("Description").GetComponent<UILabel>();

		ConfirmDestination_DescriptionBullet = transformConfirmDestination.Find("DescriptionBullet").gameObject;

		ConfirmDestination_Title = transformConfirmDestination.Find("TitleLabel").GetComponent<UILabel>();

		ConfirmDestination_PointDescription = transformConfirmDestination.Find("PointDescription").gameObject;
		ConfirmDestination_PointCost = transformConfirmDestination.Find("UseCurrency/PointCost").GetComponent<UILabel>();
		ConfirmDestination_PointIcon = transformConfirmDestination.Find("UseCurrency/Icon");
		ConfirmDestination_UseCurrency = transformConfirmDestination.Find("UseCurrency").gameObject;

		ConfirmDestination_TitleIcon = transformConfirmDestination.Find("TitleIcon").GetComponent<UISprite>();
		ConfirmDestination_DestinationIcon = transformConfirmDestination.Find("DestinationIcon").GetComponent<UISprite>();

		ConfirmDestination_Advice = transformConfirmDestination.Find("Advice").gameObject;

		ConfirmDestination_ThankYou = transformConfirmDestination.Find("ThankYou").gameObject;


		ConfirmDestination_Loading = transformConfirmDestination.Find("Loading").GetComponent<PurchaseLoadingWidget>();

		ConfirmDestination_UseMoney = transformConfirmDestination.Find("UseMoney").gameObject;
		ConfirmDestination_Cost = transformConfirmDestination.Find("UseMoney/Cost").GetComponent<UILabel>();
	}

	private void Yield_InitializeConfirmDestination()
	{

		Hide(_goConfirmDestination);
	}

	protected void Show_ConfirmDestination(LoadManager.ENVIRONMENT environment)
	{

		ConfirmDestination_Loading.Hide();

		LevelData.EnvironmentData environmentData = LevelData.instance.GetEnvironmentDataFromEnum(environment);
		StoreKitAppSpecific.STORE_ITEM storeItem = StoreKitAppSpecific.STORE_ITEM.None;


		switch (environment)
		{
			case LoadManager.ENVIRONMENT.SE_ASIA:

				ConfirmDestination_TitleIcon.spriteName = "destinationmenu_destination_flag_SE_Asia";
				ConfirmDestination_DestinationIcon.spriteName = "destinationmenu_thumbnail_se_asia";
				storeItem = StoreKitAppSpecific.STORE_ITEM.DestinationSEAsia;
				ConfirmDestination_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.DestinationSEAsia,
					LevelData.instance.GetEnvironmentDataFromEnum(environment).storePrice);
				break;
			case LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS:

				ConfirmDestination_TitleIcon.spriteName = "destinationmenu_destination_flag_Netherlands";
				ConfirmDestination_DestinationIcon.spriteName = "destinationmenu_thumbnail_europe_netherlands";
				storeItem = StoreKitAppSpecific.STORE_ITEM.DestinationEuropeNetherlands;
				ConfirmDestination_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.DestinationEuropeNetherlands,
					LevelData.instance.GetEnvironmentDataFromEnum(environment).storePrice);
				break;
			case LoadManager.ENVIRONMENT.USA_WESTCOAST:

				ConfirmDestination_TitleIcon.spriteName = "destinationmenu_destination_flag_USA";
				ConfirmDestination_DestinationIcon.spriteName = "destinationmenu_thumbnail_usa_westcoast";
				break;
			case LoadManager.ENVIRONMENT.PRACTICE_COURT:
			default:

				ConfirmDestination_TitleIcon.spriteName = "destinationmenu_thumbnail_practice_court";
				ConfirmDestination_DestinationIcon.spriteName = "destinationmenu_destination_flag_Canada";
				break;
		}

		ConfirmDestination_Title.text = environmentData.displayString;

		// Regular Purchase
		if (environmentData.price >= 0 && environmentData.storeID != StoreKitAppSpecific.STORE_ITEM.None)
		{
			ConfirmDestination_UseMoney.SetActive(true);
			ConfirmDestination_UseCurrency.SetActive(true);

			ConfirmDestination_DescriptionLabel.cachedGameObject.SetActive(false);
			ConfirmDestination_DescriptionBullet.SetActive(false);
			ConfirmDestination_Advice.SetActive(false);
			ConfirmDestination_ThankYou.SetActive(false);

			ConfirmDestination_PointDescription.SetActive(true);
			ConfirmDestination_PointCost.text = string.Format("{0:N0} {1}", environmentData.price, CURRENCY_TAG);
			RePositionGPInfo(ConfirmDestination_PointIcon, ConfirmDestination_PointCost);

			ConfirmDestination_UseCurrency.SetActive(true);

			if (SaveLoadManager.instance.UnlockedPurchase(storeItem.ToString()))
			{
				ConfirmDestination_UseMoney.SetActive(false);
				ConfirmDestination_Cost.enabled = false;
			}
			else
			{
				ConfirmDestination_UseMoney.SetActive(true);
				ConfirmDestination_Cost.enabled = true;
			}
		}
		// New Confirmation
		else if (environmentData.price < 0 && environmentData.storeID != StoreKitAppSpecific.STORE_ITEM.None)
		{
			ConfirmDestination_DescriptionLabel.cachedGameObject.SetActive(true);
			ConfirmDestination_DescriptionLabel.text = environmentData.storeDescription;
		}
		//In-Game Purchase ONLY
		else if (environmentData.price >= 0 && environmentData.storeID == StoreKitAppSpecific.STORE_ITEM.None)
		{
			ConfirmDestination_DescriptionLabel.cachedGameObject.SetActive(false);
			ConfirmDestination_DescriptionBullet.SetActive(false);
			ConfirmDestination_Advice.SetActive(false);
			ConfirmDestination_ThankYou.SetActive(false);

			ConfirmDestination_PointDescription.SetActive(true);
			ConfirmDestination_PointCost.text = string.Format("{0:N0} {1}", environmentData.price, CURRENCY_TAG);
			RePositionGPInfo(ConfirmDestination_PointIcon, ConfirmDestination_PointCost);

			ConfirmDestination_UseCurrency.SetActive(true);

			if (SaveLoadManager.instance.UnlockedPurchase(storeItem.ToString()))
			{
				ConfirmDestination_UseMoney.SetActive(false);
				ConfirmDestination_Cost.enabled = false;
			}
			else
			{
				ConfirmDestination_UseMoney.SetActive(true);
				ConfirmDestination_Cost.enabled = true;
			}
		}

		Show(_goConfirmDestination);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);

		SetCloseDelegate("OnClick_CloseConfirmDestination");

		Show(_goCommonOverlayBackingLong);
	}

	public void OnClick_CloseConfirmDestination()
	{
		SFXManager.instance.Return();
		Hide_ConfirmDestination();
	}

	protected void Hide_ConfirmDestination()
	{

		Hide(_goConfirmDestination);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingLong);
	}

	#endregion

	#region Destination

	private void InitializeDestination()
	{
		// Get Parent
		Transform transformDestination = _transform.Find(
			"2D Foreground/Anchor/MasterPanel/Destination");

		_goDestination = transformDestination.gameObject;

		DestinationLogo = transformDestination.Find("Anchor_Bottom/Logo").GetComponent<UISprite>();

		DestinationMarker = transformDestination.Find("Marker").GetComponent<DestinationWidget>();

		DestinationThumbnail = transformDestination.Find("Anchor_Bottom/Thumbnail/Icon").GetComponent<UISprite>();

		DestinationThumbnailLockIcon = transformDestination.Find("Anchor_Bottom/Thumbnail/LockIcon").gameObject;

		DestinationThumbnailLockBacking = transformDestination.Find("Anchor_Bottom/Thumbnail/LockBacking").gameObject;

		DestinationThumbnailLockCollider = transformDestination.Find("Anchor_Bottom/Thumbnail").GetComponentInChildren<Collider>();

		_goDestinationGo = transformDestination.Find("Anchor_BottomRight/DestinationGo").gameObject;

		destination_colliders = new BetterList<Collider>();
		CacheCollidersRecursively(ref destination_colliders, transformDestination);
	}

	private void Yield_InitializeDestination()
	{
		Hide(_goDestination);
	}

	protected void PrepareDestination()
	{
		if (PlayerPrefs.HasKey(KEY_LAST_ENVIRONMENT))
		{
			string _lastEnvironment = PlayerPrefs.GetString(KEY_LAST_ENVIRONMENT);

			if (_lastEnvironment.Equals("SE_ASIA")) SetDestinationAsia();
			else if (_lastEnvironment.Equals("USA_WESTCOAST")) SetDestinationUSA();
			else if (_lastEnvironment.Equals("EUROPE_NETHERLANDS")) SetDestinationNetherlands();
			else if (_lastEnvironment.Equals("PRACTICE_COURT")) SetDestinationPracticeCourt();
		}
		else
		{
			SetDestinationUSA();
		}
	}

	protected void DestinationToPowerup()
	{
		_camera3D.TargetGameMode();
		Hide(_goDestination);
		UIPowerup.instance.ShowPowerupScreen(true, false, false);
	}

	protected void DestinationToMainMenu()
	{
		_camera3D.TargetMain();
		Hide(_goDestination);
		Show_MainMenu();
	}

	protected void DestinationToOnline()
	{
		_camera3D.TargetOnlineConnect();
		Hide(_goDestination);
		Show(_goOnlineScreen);

		Analytics.TrackView("Online Lobby");
	}

	protected virtual void SetDestinationAsia()
	{
	}

	protected virtual void SetDestinationNetherlands()
	{
	}

	protected virtual void SetDestinationUSA()
	{
	}

	protected virtual void SetDestinationPracticeCourt()
	{
	}

	#endregion

	#region GameMode

	private void InitializeGameMode()
	{
		// Get Parent
		Transform transformGameMode = _transform.Find(
			"2D Foreground/Anchor/MasterPanel/GameMode");

		Transform transformGameModeScroll = _transform.Find("2D Foreground/Anchor/ScrollPanel_GameModeItems");
		_goGameMode = transformGameMode.gameObject;
		_goGameModeScroll = transformGameModeScroll.gameObject;
		_goGameModeScrollCollider = _transform.Find("2D Foreground/Anchor/ScrollPanel_GameModeItems/ScrollCollider").gameObject;

		// Next Button
		_goGameModeContinueBtn = transformGameMode.Find("Anchor_BottomRight").gameObject;

		_GameModeContinueBacking = transformGameMode.Find("Anchor_BottomRight/Continue/Backing").gameObject;
		_GameModeContinueIcon = transformGameMode.Find("Anchor_BottomRight/Continue/Icon").gameObject;
		_GameModeContinueTitle = transformGameMode.Find("Anchor_BottomRight/Continue/Title").gameObject;

		// Game Type Toggle
		GameType = transformGameMode.Find("00_GameType").GetComponent<GameTypeWidget>();

		// GameMode
		FocusShot = transformGameModeScroll.Find("Grid/01_FocusShot").GetComponent<GameModeWidget>();
		QuickShot = transformGameModeScroll.Find("Grid/02_QuickShot").GetComponent<GameModeWidget>();
		MovingHoop = transformGameModeScroll.Find("Grid/03_MovingHoop").GetComponent<GameModeWidget>();
		ProMode_3pt = transformGameModeScroll.Find("Grid/04_3PointChallenge").GetComponent<GameModeWidget>();

		QuickShot.mode = LoadManager.GAME_MODE.ONE_SHOT;
		FocusShot.mode = LoadManager.GAME_MODE.THREE_SHOTS;
		MovingHoop.mode = LoadManager.GAME_MODE.MOVING_BASKETS;
		ProMode_3pt.mode = LoadManager.GAME_MODE.THREE_POINT;

		// Scroll
		_GameModeScrollWidget = _transform.Find("2D Foreground/Anchor/ScrollPanel_GameModeItems").GetComponent<UIScrollView>();
		_GameModeScrollCenterWidget = transformGameModeScroll.Find("Grid").GetComponent<UICenterOnChild>();

		_GameModeScrollWidget.ResetPosition();
		_GameModeScrollWidget.onDragFinished += GameMode_OnDragFinished;
		gameMode_colliders = new BetterList<Collider>();
		CacheCollidersRecursively(ref gameMode_colliders, transformGameMode);
		CacheCollidersRecursively(ref gameMode_colliders, transformGameModeScroll);
	}

	private void Yield_InitializeGameMode()
	{
		Hide(_goGameMode);
		Hide(_goGameModeScroll);
		Hide(_goGameModeScrollCollider);
	}

	protected void GameMode_OnDragFinished()
	{
		_GameModeScrollCenterWidget.Recenter();
		GameMode_ScrollTargetCentered();
	}

	protected void GameMode_ScrollTargetCentered()
	{
		targetGameMode = _GameModeScrollCenterWidget.centeredObject.GetComponent<GameModeWidget>();

		GameMode_TargetMode();
	}


	protected bool _allowGameModeOnPress = true;

	public bool allowGameModeOnPress
	{
		get { return _allowGameModeOnPress; }
		set { _allowGameModeOnPress = value; }
	}

	public void GameMode_OnPress()
	{
		allowGameModeOnPress = true;

		StartCoroutine(Yield_GameMode_OnPress());
	}

	IEnumerator Yield_GameMode_OnPress()
	{
		yield return new WaitForSeconds(0.2f);

		if (allowGameModeOnPress == false) yield break;

		QuickShot.Deactivate();
		FocusShot.Deactivate();
		MovingHoop.Deactivate();
		ProMode_3pt.Deactivate();
		GameType.Hide();

		_goGameModeContinueBtn.SetActive(false);
		TweenAlpha.Begin(_GameModeContinueBacking, 0f, 0f);
		TweenAlpha.Begin(_GameModeContinueIcon, 0f, 0f);
		TweenAlpha.Begin(_GameModeContinueTitle, 0f, 0f);
	}

	public void GameMode_TargetMode()
	{
		allowGameModeOnPress = false;

		if (targetGameMode == null)
		{
			targetGameMode = _GameModeScrollCenterWidget.centeredObject.GetComponent<GameModeWidget>();
		}
		QuickShot.isActive = false;
		FocusShot.isActive = false;
		MovingHoop.isActive = false;
		ProMode_3pt.isActive = false;
		targetGameMode.isActive = true;

		QuickShot.type = GameType.SelectedType;
		FocusShot.type = GameType.SelectedType;
		MovingHoop.type = GameType.SelectedType;
		ProMode_3pt.type = GameType.SelectedType;

		GameType.gameModeTarget = targetGameMode;

		if (targetGameMode != QuickShot) QuickShot.isActive = false;
		if (targetGameMode != FocusShot) FocusShot.isActive = false;
		if (targetGameMode != MovingHoop) MovingHoop.isActive = false;
		if (targetGameMode != ProMode_3pt) ProMode_3pt.isActive = false;

		if (targetGameMode.Locked)
		{
			// Toggle Game Mode Icons
			TweenAlpha.Begin(targetGameMode.ModeTimeIcon.cachedGameObject, 0f, 0f);
			TweenAlpha.Begin(targetGameMode.ModeBallIcon.cachedGameObject, 0f, 0f);

			// Toggle Next Button
			_goGameModeContinueBtn.SetActive(false);
			TweenAlpha.Begin(_GameModeContinueBacking, 0f, 0f);
			TweenAlpha.Begin(_GameModeContinueIcon, 0f, 0f);
			TweenAlpha.Begin(_GameModeContinueTitle, 0f, 0f);
		}
		else
		{
			// Toggle Next Button
			_goGameModeContinueBtn.SetActive(true);
			TweenAlpha.Begin(_GameModeContinueBacking, 0.2f, 1f);
			TweenAlpha.Begin(_GameModeContinueIcon, 0.2f, 1f);
			TweenAlpha.Begin(_GameModeContinueTitle, 0.2f, 1f);
		}

		UpdateGameTypeToggle();

		// Update High Score
		int highScore = _saveLoadManager.GetHighScoreFromTypeAndMode(targetGameMode.mode, GameType.SelectedType);
		targetGameMode.UpdateHighScore(highScore);

		PlayerPrefs.SetInt(GameModeWidget.LastSelectedModeKey, (int)targetGameMode.mode);
	}

	protected void UpdateGameTypeToggle()
	{
		if (targetGameMode.Locked || ProMode_3pt.isActive)
		{
			GameType.Hide();
		}
		else
		{
			if (ProMode_3pt.isActive)
			{
				LoadManager.instance.myGameTypeDetail = GameTypeWidget.GAME_TYPE.PRO_MODE;
				GameType.SelectedType = GameTypeWidget.GAME_TYPE.PRO_MODE;
			}
			else
			{
				GameType.SetLastGameType();
			}
			GameType.Show();
		}
	}

	protected void PrepareGameMode()
	{
		LoadManager.instance.myGameTypeDetail = GameType.SetLastGameType();

		QuickShot.isActive = false;
		FocusShot.isActive = false;
		MovingHoop.isActive = false;
		ProMode_3pt.isActive = false;

		ValidateModes();

		targetGameMode = FocusShot;

		if (LoadManager.instance.myGameMode != LoadManager.GAME_MODE.TUTORIAL
			&& PlayerPrefs.HasKey(GameModeWidget.LastSelectedModeKey))
		{
			LoadManager.GAME_MODE mode = (LoadManager.GAME_MODE)PlayerPrefs.GetInt(GameModeWidget.LastSelectedModeKey);
			switch (mode)
			{
				case LoadManager.GAME_MODE.ONE_SHOT:
					targetGameMode = QuickShot;
					break;

				case LoadManager.GAME_MODE.MOVING_BASKETS:
					targetGameMode = MovingHoop;
					break;

				case LoadManager.GAME_MODE.THREE_POINT:
					targetGameMode = ProMode_3pt;
					break;

				case LoadManager.GAME_MODE.THREE_SHOTS:
				default:
					targetGameMode = FocusShot;
					break;
			}
		}

		targetGameMode.isActive = true;

		GameMode_TargetMode();
		UpdateGameTypeToggle();

		QuickShot.Title.text = LevelData.instance.GetGameModeDataFromEnum(LoadManager.GAME_MODE.ONE_SHOT).displayString;
		FocusShot.Title.text = LevelData.instance.GetGameModeDataFromEnum(LoadManager.GAME_MODE.THREE_SHOTS).displayString;
		MovingHoop.Title.text = LevelData.instance.GetGameModeDataFromEnum(LoadManager.GAME_MODE.MOVING_BASKETS).displayString;
		ProMode_3pt.Title.text = LevelData.instance.GetGameModeDataFromEnum(LoadManager.GAME_MODE.THREE_POINT).displayString;

		Show(_goGameModeScroll);
		Show(_goGameModeScrollCollider);
		Show(_goGameMode);
		QuickShot.Show();
		FocusShot.Show();
		MovingHoop.Show();
		ProMode_3pt.Show();

		StartCoroutine(RecenterCoroutine());
	}

	private IEnumerator RecenterCoroutine()
	{
		float localTime = 0f;
		Transform tTargetGameMode = targetGameMode.transform;

		while (localTime < UI_SCALE_TIME)
		{
			_GameModeScrollCenterWidget.CenterOn(tTargetGameMode);
			localTime += Time.smoothDeltaTime;
			yield return null;
		}

		_GameModeScrollCenterWidget.CenterOn(tTargetGameMode);
	}

	protected void GameModeToMainMenu()
	{
		_camera3D.TargetMain();

		Hide(_goGameMode);
		Hide(_goGameModeScroll);
		Hide(_goGameModeScrollCollider);

		Show_MainMenu();
	}

	protected void GameMode_OneShot()
	{
		_selectedMode = LoadManager.GAME_MODE.ONE_SHOT;
		_camera3D.TargetPowerups();

		Hide(_goGameModeScroll);
		Hide(_goGameModeScrollCollider);
		Hide(_goGameMode);
	}

	protected void GameMode_3Shots()
	{
		_selectedMode = LoadManager.GAME_MODE.THREE_SHOTS;
		_camera3D.TargetPowerups();

		Hide(_goGameModeScroll);
		Hide(_goGameModeScrollCollider);
		Hide(_goGameMode);
	}

	protected void GameMode_Moving()
	{
		_selectedMode = LoadManager.GAME_MODE.MOVING_BASKETS;
		_camera3D.TargetPowerups();

		Hide(_goGameModeScroll);
		Hide(_goGameModeScrollCollider);
		Hide(_goGameMode);
	}

	protected void GameMode_3pt()
	{
		_selectedMode = LoadManager.GAME_MODE.THREE_POINT;
		_camera3D.TargetPowerups();

		Hide(_goGameModeScroll);
		Hide(_goGameModeScrollCollider);
		Hide(_goGameMode);
	}

	protected void GameModeToPowerup(LoadManager.GAME_MODE mode)
	{
		_camera3D.TargetPowerups();
		Hide(_goGameModeScrollCollider);
		Hide(_goGameMode);

		UIPowerup.instance.ShowPowerupScreen(true, true, false);
	}

	protected void PowerupToGameMode()
	{
		_camera3D.TargetGameMode();

		UIPowerup.instance.HidePowerupScreen();

		PrepareGameMode();

		Show(_goGameModeScroll);
		Show(_goGameModeScrollCollider);
		Show(_goGameMode);
	}

	protected void PowerupToMainMenu()
	{
		_camera3D.TargetMain();

		UIPowerup.instance.HidePowerupScreen();

		Show_MainMenu();
	}

	protected void PowerupToDestination()
	{
		_camera3D.TargetDestination();

		UIPowerup.instance.HidePowerupScreen();
		PrepareDestination();
		Show(_goDestination);
	}

	#endregion

	#region ConfirmModePurchase

	private void InitializeConfirmModePurchaseOverlay()
	{
		// Get Parent
		Transform transformConfirmMode = _transform.Find(
			"2D Foreground/Anchor/OverlayPanel/ConfirmModePurchase");

		_goModePurchase = transformConfirmMode.gameObject;

		ConfirmModePurchaseItemDescriptionLabel = transformConfirmMode.Find(
			"Description/title").GetComponent<UILabel>();

		ConfirmModePurchaseUseCurrency = transformConfirmMode.Find(
			"UseCurrency").gameObject;

		ConfirmModePurchaseGetMoreGP = transformConfirmMode.Find(
			"GetMoreGP").gameObject;

		ConfirmModePurchaseBuyMoreGP = transformConfirmMode.Find(
			"BuyMoreGP").gameObject;

		ConfirmModePurchasePointCost = transformConfirmMode.Find(
			"UseCurrency/PointCost").GetComponent<UILabel>();

		ConfirmModePurchasePointIcon = transformConfirmMode.Find(
			"UseCurrency/Icon");

		ConfirmModePurchaseUseMoney = transformConfirmMode.Find(
			"UseMoney").gameObject;

		ConfirmModePurchaseLoading = transformConfirmMode.Find(
			"Loading").GetComponent<PurchaseLoadingWidget>();

		ConfirmModePurchase_Icons_QuickShot = transformConfirmMode.Find(
			"Icons_QuickShot").gameObject;

		ConfirmModePurchase_Icons_MovingHoop = transformConfirmMode.Find(
			"Icons_MovingHoop").gameObject;

		ConfirmModePurchase_Icons_3PointChallenge = transformConfirmMode.Find(
			"Icons_3PointChallenge").gameObject;
	}

	private void Yield_InitializeConfirmModePurchaseOverlay()
	{

		Hide(_goModePurchase);
	}

	protected void PrepareConfirmModePurchase()
	{
		ConfirmModePurchaseLoading.Hide();
	}

	protected void Show_ConfirmModePurchase(LevelData.GameModeData modeData)
	{
		// Regular Purchase
		if (modeData.price >= 0 && modeData.storeID != StoreKitAppSpecific.STORE_ITEM.None)
		{
			ConfirmModePurchaseUseMoney.SetActive(true);
			ConfirmModePurchaseUseCurrency.SetActive(true);
		}
		// New Confirmation
		else if (modeData.price < 0 && modeData.storeID != StoreKitAppSpecific.STORE_ITEM.None)
		{
			ConfirmModePurchaseUseMoney.SetActive(true);
			ConfirmModePurchaseUseCurrency.SetActive(false);
		}
		//In-Game Purchase ONLY
		else if (modeData.price >= 0 && modeData.storeID == StoreKitAppSpecific.STORE_ITEM.None)
		{
			ConfirmModePurchaseUseMoney.SetActive(false);
			ConfirmModePurchaseUseCurrency.SetActive(true);
		}

		if (PlayerPrefs.GetInt(GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY) != YES)
		{
			ConfirmModePurchaseBuyMoreGP.SetActive(
				modeData.price >= 0 && modeData.storeID == StoreKitAppSpecific.STORE_ITEM.None);
			ConfirmModePurchaseGetMoreGP.SetActive(false);
		}
		else
		{
			ConfirmModePurchaseBuyMoreGP.SetActive(false);
			ConfirmModePurchaseGetMoreGP.SetActive(
				modeData.price >= 0 && modeData.storeID == StoreKitAppSpecific.STORE_ITEM.None);
		}

		PrepareConfirmModePurchase();

		Show(_goModePurchase);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);

		SetCloseDelegate("OnClick_CloseConfirmModePurchase");

		Show(_goCommonOverlayBackingLong);
	}

	public void OnClick_CloseConfirmModePurchase()
	{
		SFXManager.instance.Return();
		Hide_ConfirmModePurchase();
	}

	public void Hide_ConfirmModePurchase()
	{
		Hide(_goModePurchase);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingLong);
	}

	#endregion

	#region ServerMessage

	private void InitializeServerMessage()
	{
		_goServerMessageWindow = _transform.Find("2D Foreground/Anchor/OverlayPanel/ServerMessage").gameObject;
		_lblServerMessageHeader = _transform.Find("2D Foreground/Anchor/OverlayPanel/ServerMessage/Header").GetComponent<UILabel>();
		_lblServerMessageDetails = _transform.Find("2D Foreground/Anchor/OverlayPanel/ServerMessage/Message").GetComponent<UILabel>();
	}

	private void Yield_InitializeServerMessage()
	{
		Hide(_goServerMessageWindow);
	}

	#endregion

	#region MainMenu

	private void InitializeMainMenu()
	{
		// Get Parent
		Transform transformMainMenu = _transform.Find(
			"2D Foreground/Anchor/MasterPanel/MainMenu");

		_goMainMenu = transformMainMenu.gameObject;
		_tPlayOnline = transformMainMenu.Find("01_Anchor_Online/Online");

		_applegamecenter_icon = transformMainMenu.Find("08_Anchor_Extras/Scores/applegamecenter_icon").gameObject;
		_googlegames_icon = transformMainMenu.Find("08_Anchor_Extras/Scores/googlegames_icon").gameObject;
		_amazongamecenter_icon = transformMainMenu.Find("08_Anchor_Extras/Scores/amazongamecenter_icon").gameObject;
		_goRemoveAds = _transform.Find("2D Foreground/Anchor/OverlayPanel/Anchor_RemoveAds/RemoveAds").gameObject;
		_RemoveAdsLabel = _transform.Find("2D Foreground/Anchor/OverlayPanel/Anchor_RemoveAds/RemoveAds/Label").GetComponent<UILabel>();
		_goRemoveAdsSale_btn = _transform.Find("2D Foreground/Anchor/OverlayPanel/Anchor_RemoveAds/RemoveAds/Sale").gameObject;

		_googlePlusBtn = transformMainMenu.Find("08_Anchor_Extras/GooglePlus").gameObject;
		_ratingsBtn = transformMainMenu.Find("08_Anchor_Extras/Ratings").gameObject;
		_gamecenterBtn = transformMainMenu.Find("08_Anchor_Extras/Scores");

		_googlePlus_reward_bg = transformMainMenu.Find("08_Anchor_Extras/GooglePlus/Reward_bg").GetComponent<UISprite>();
		_googlePlus_reward_label = transformMainMenu.Find("08_Anchor_Extras/GooglePlus/Reward").GetComponent<UILabel>();
		_ratings_reward_bg = transformMainMenu.Find("08_Anchor_Extras/Ratings/Reward_bg").GetComponent<UISprite>();
		_ratings_reward_label = transformMainMenu.Find("08_Anchor_Extras/Ratings/Reward").GetComponent<UILabel>();

		_goRatingsNotification = transformMainMenu.Find("08_Anchor_Extras/Ratings/Notification").gameObject;
		_goRatingsNotification_anim = transformMainMenu.Find("08_Anchor_Extras/Ratings/Notification_anim").gameObject;

		_goRemoveAds.SetActive(false);

		mainMenu_colliders = new BetterList<Collider>();
		CacheCollidersRecursively(ref mainMenu_colliders, transformMainMenu);

		if (PlayerPrefs.GetInt(GameEngine.OptionsLandscapeModeKey) == YES)
		{
			_goRemoveAds.transform.localPosition = new Vector3(-80, -143, 0);
		}
		else
		{
			_goRemoveAds.transform.localPosition = new Vector3(-80, -123, 0);
		}

		//New:Removeads sale
		if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVEADS_SALE_199) == YES
			|| PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVEADS_SALE_99) == YES
			)
		{
			_goRemoveAdsSale_btn.SetActive(true);
		}
		else
		{
			_goRemoveAdsSale_btn.SetActive(false);
		}

		//New: Ratings Notification
		if (PlayerPrefs.GetInt(GameEngine.ENABLE_RATINGS_NOTIFICATION) == YES && PlayerPrefs.GetInt(GameEngine.RATE_GAME_REWARD) == NO)
		{
			_goRatingsNotification.SetActive(true);
			_goRatingsNotification_anim.SetActive(true);
			StartRatingsAnim();
		}
		else
		{
			_goRatingsNotification.SetActive(false);
			_goRatingsNotification_anim.SetActive(false);
		}


		_applegamecenter_icon.SetActive(false);
		_amazongamecenter_icon.SetActive(false);
		_googlegames_icon.SetActive(false);
		if (Amazon.IsAmazon())
		{
			_amazongamecenter_icon.SetActive(true);
			PlayerPrefs.SetInt(GameEngine.GOOGLE_PLUS_KEY, YES);
		}
		else
		{
			_googlegames_icon.SetActive(true);
		}
		this.Update_Ratings_GooglePlus();
	}

	protected  void StartRatingsAnim()
	{
		_goRatingsNotification_anim.transform.localScale = new Vector3(1f, 1f, 1f);
		TweenAlpha.Begin(_goRatingsNotification_anim, 0f, 1f);

		LeanTween.scale(_goRatingsNotification, new Vector2(0.8f, 0.8f), HoopsFE.UIYieldTime).setOnComplete(() =>
		{
			TweenAlpha.Begin(_goRatingsNotification_anim, 0.5f, 0f);
			LeanTween.scale(_goRatingsNotification_anim, new Vector2(2.5f, 2.5f), 0.8f);
			LeanTween.scale(_goRatingsNotification, new Vector2(1f, 1f), 0.4f);
		});

		LeanTween.moveLocalX(_goRatingsNotification_anim, -40, 1.2f).setOnComplete(() =>
		{
			StartRatingsAnim();
		}); 
	}

	protected void Show_MainMenu()
	{
		_camera3D.TargetMain();

		//TUTORIAL _ PLAY BUTTON IS REMOVED
		if (LoadManager.instance.myGameMode == LoadManager.GAME_MODE.TUTORIAL)
		{
			_goMainMenu.transform.Find("00_Anchor_Play").gameObject.SetActive(false);
			for (int i = 0; i < mainMenu_colliders.size; i++)
			{
				mainMenu_colliders[i].enabled = false;
			}
		}

		if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVE_ADS_BUTTON) != YES || 
			SaveLoadManager.instance.UnlockedRemoveAdsPurchase() ||
			SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()) ||
			GameTuningCommon.instance.unlockAds)
		{
			_goRemoveAds.SetActive(false);
		}
		else
		{
		_goRemoveAds.SetActive(true);
		_RemoveAdsLabel.text = PlayerPrefs.GetString(GameEngine.REMOVE_ADS_LABEL);
		}

		if (NetworkManager.ENABLE_ONLINE)
		{
			TweenAlphaChildren(_tPlayOnline, 0f, 1f);
		}
		else
		{
			TweenAlphaChildren(_tPlayOnline, 0f, 0.3f);
		}

		Show(_goMainMenu);
		Hide(_goCommonBack);

		Analytics.TrackView("Main Menu");
	}

	protected void showRemoveAds()
	{
		if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVE_ADS_BUTTON) != YES ||
			SaveLoadManager.instance.UnlockedRemoveAdsPurchase() ||
			SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()) ||
			GameTuningCommon.instance.unlockAds)
		{
			_goRemoveAds.SetActive(false);
		}
		else
		{
			_goRemoveAds.SetActive(true);
			_RemoveAdsLabel.text = PlayerPrefs.GetString(GameEngine.REMOVE_ADS_LABEL);
		}
	}

	protected void MainMenuToGameMode()
	{
		_camera3D.TargetGameMode();

		PrepareGameMode();

		Hide(_goMainMenu);
		Hide(_goRemoveAds);
		Show(_goCommonBack);
	}

	protected void MainMenuToPowerup()
	{
		_camera3D.TargetPowerups();
		Hide(_goMainMenu);
		Hide(_goRemoveAds);
		Hide(_goCommonBack);
	}

	protected void MainMenuToOnlineAgreement()
	{
		_camera3D.TargetPowerups();

		int onlineCost = PlayerPrefs.GetInt(GameEngine.ONLINE_VS_COST_KEY, 250);
		_onlineAgreementDescription.text = string.Format(ONLINE_AGREEMENT_DESCRIPTION,
			onlineCost,
			PlayerPrefs.GetInt(GameEngine.ONLINE_VS_REWARD_KEY, 450));

		if (_saveLoadManager.currency >= onlineCost)
		{
			Hide(_goOnlineMoreGP);
			Show(_goOnlinePlayButton);
		}
		else
		{
			Show(_goOnlineMoreGP);
			Hide(_goOnlinePlayButton);
		}

		Hide(_goMainMenu);
		Hide(_goRemoveAds);
		Show(_goOnlineAgreement);
		Show(_goCommonBack);
	}

	protected void MainToShop()
	{
		_camera3D.TargetShop();

		PrepareShop();

		Show(_goCommonBack);

		Hide(_goMainMenu);
		Hide(_goRemoveAds);

		Show(_goShop);
	}


	#endregion

	#region Missions

	private void InitializeMissions()
	{
		Transform transformMissions = _transform.Find("2D Foreground/Anchor/OverlayPanel/Missions");

		_goMissions = transformMissions.gameObject;

		Mission0 = transformMissions.Find("Mission0").gameObject.AddMissionWidget();
		Mission1 = transformMissions.Find("Mission1").gameObject.AddMissionWidget();
		Mission2 = transformMissions.Find("Mission2").gameObject.AddMissionWidget();

		MissionsTitle = transformMissions.Find("Title").GetComponent<UILabel>();
	}

	private void Yield_InitializeMissions()
	{

		Hide(_goMissions);
	}

	protected void PrepareMissions()
	{
		MissionManager missionManager = MissionManager.instance;

		Mission0.SetProgress(missionManager.currentHardMission.missionProgess);
		Mission1.SetProgress(missionManager.currentMediumMission.missionProgess);
		Mission2.SetProgress(missionManager.currentEasyMission.missionProgess);
	}

	protected void Show_Missions()
	{
		_showingMissions = true;

		PrepareMissions();

		Show(_goMissions);
		Show(_goCommonOverlayClose);
		SetCloseDelegate("OnPress_MissionsClose");
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayBackingShort);

		Analytics.SetCustomDimension(Analytics.DIMENSION.GAME_STATE, GameStateManager.instance.gameState.ToString());
		Analytics.TrackEvent("Missions", "View");

		Hide(_goRemoveAds);
	}

	protected void Hide_Missions()
	{
		_showingMissions = false;

		Hide(_goMissions);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayBackingShort);

		showRemoveAds();
	}

	protected void SetMissionFEInfo()
	{
		MissionManager missionManager = MissionManager.instance;

		Mission0.text = missionManager.currentHardMission.description;
		Mission0.rewardCurrency = missionManager.currentHardMission.rewardValue;

		Mission1.text = missionManager.currentMediumMission.description;
		Mission1.rewardCurrency = missionManager.currentMediumMission.rewardValue;

		Mission2.text = missionManager.currentEasyMission.description;
		Mission2.rewardCurrency = missionManager.currentEasyMission.rewardValue;
	}

	#endregion

	#region Options

	private void InitializeOptions()
	{
		// Get Parent
		Transform transformOptions = _transform.Find(
			"2D Foreground/Anchor/OverlayPanel/Options");

		Transform transformSettings = _transform.Find(
			"2D Foreground/Anchor/ScrollPanel_Settings");

		_goOptions = transformOptions.gameObject ;
		_goSettings = transformSettings.gameObject ;

		// Title
		Options_Title = transformOptions.Find("TitleLabel").GetComponent<UILabel>();

		// Options	
		_goOptions_Options = transformOptions.Find("Options").gameObject;
		Options_Cloth = transformSettings.Find("Grid/04_Cloth").GetComponent<OptionsWidget_Toggle>();
		Options_Multiplier2x = transformSettings.Find("Grid/05_Multiplier2x").GetComponent<OptionsWidget_Toggle>();
		Options_Multiplier4x = transformSettings.Find("Grid/06_Multiplier4x").GetComponent<OptionsWidget_Toggle>();
		Options_InfinitePowerups = transformSettings.Find("Grid/07_InfinitePowerups").GetComponent<OptionsWidget_Toggle>();
		Options_VisualFilter = transformSettings.Find("Grid/08_VisualFilter").GetComponent<OptionsWidget_Toggle>();
		Options_LandscapeMode = transformSettings.Find("Grid/09_LandscapeMode").GetComponent<OptionsWidget_Toggle>();

		// Settings
		_goOptions_Settings = transformOptions.Find("Settings").gameObject;
		Settings_Music = transformSettings.Find("Grid/00_Music/Slider").GetComponent<UISlider>();
		Settings_SoundFX = transformSettings.Find("Grid/01_SoundFX/Slider").GetComponent<UISlider>();
		Settings_ShotSensitivity = transformSettings.Find("Grid/02_ShotSensitivity/Slider").GetComponent<UISlider>();
		Settings_TurnSpeed = transformSettings.Find("Grid/03_TurnSpeed/Slider").GetComponent<UISlider>();
	}

	private void Yield_InitializeOptions()
	{
		Options_Multiplier2x.toggleValue =
			PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey) == ON;
		Options_Multiplier4x.toggleValue =
			PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey) == ON;
		Options_InfinitePowerups.toggleValue =
			PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey) == ON;
		Options_Cloth.toggleValue =
			PlayerPrefs.GetInt(GameEngine.OptionsClothKey) == ON;
		Options_VisualFilter.toggleValue =
			PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey) == ON;
		Options_LandscapeMode.toggleValue =
			PlayerPrefs.GetInt(GameEngine.OptionsLandscapeModeKey) == ON;
		Settings_Music.value = PlayerPrefs.HasKey(GameEngine.SettingsMusicKey) ? PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey) : 1f;
		Settings_SoundFX.value = PlayerPrefs.HasKey(GameEngine.SettingsSfxKey) ? PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey) : 1f;
		Settings_ShotSensitivity.value = PlayerPrefs.HasKey(GameEngine.SettingsShotSensitivityKey) ? PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey) : 0.5f;
		Settings_TurnSpeed.value = PlayerPrefs.HasKey(GameEngine.SettingsTurnSpeedKey) ? PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey) : 1f;

		StartCoroutine(Yield2_InitializeOptions());
	}

	IEnumerator Yield2_InitializeOptions()
	{
		yield return null;

		Hide(_goOptions);
		Hide(_goSettings);
		Hide(_goOptions_Options);
		Hide(_goOptions_Settings);

	}

	protected void Show_Options()
	{
		Hide(_goRemoveAds);
		Show(_goOptions);
		Show(_goSettings);

		// Save currently toggled options for checking when exiting options screen
		optionsMultiplier2x = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey);
		optionsMultiplier4x = PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey);
		optionsInfinitePowerups = PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey);
		optionsCloth = PlayerPrefs.GetInt(GameEngine.OptionsClothKey);
		optionsVisualFilter = PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey);

		settingsMusic = PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey);
		settingsSfx = PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey);
		settingsShotSensitivity = PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey);
		settingsTurnSpeed = PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey);
		if (PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey) == ON && PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey) == ON)
		{
			PlayerPrefs.SetInt(GameEngine.OptionsCurrencyDoubleKey, (int)OPTION_OFF);
		}

		Options_InfinitePowerups.ConfirmToggleValue();
		Options_Multiplier2x.ConfirmToggleValue();
		Options_Multiplier4x.ConfirmToggleValue();
	}

	public void ToggleMultipliers(OptionsWidget_Toggle.TOGGLE type, bool value)
	{
		switch (type)
		{
			case OptionsWidget_Toggle.TOGGLE.MULTIPLIER_DOUBLE:
				if (value)
				{
					Options_Multiplier4x.toggleValue = !value;
				}
				break;
			case OptionsWidget_Toggle.TOGGLE.MULTIPLIER_QUAD:
				if (value)
				{
					Options_Multiplier2x.toggleValue = !value;
				}
				break;
		}
	}

	public void Close_Options()
	{
		SFXManager.instance.Return();
		Hide_Options();
		showRemoveAds();

		if (optionsMultiplier2x != PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey))
		{
			Analytics.TrackEvent("Settings", "Toggle Setting", "Multiplier 2x", PlayerPrefs.GetInt(GameEngine.OptionsCurrencyDoubleKey));
		}
		if (optionsMultiplier4x != PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey))
		{
			Analytics.TrackEvent("Settings", "Toggle Setting", "Multiplier 4x", PlayerPrefs.GetInt(GameEngine.OptionsCurrencyQuadKey));
		}
		if (optionsInfinitePowerups != PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey))
		{
			Analytics.TrackEvent("Settings", "Toggle Setting", "Infinite Power-ups", PlayerPrefs.GetInt(GameEngine.OptionsInfinitePowerupsKey));
		}
		if (optionsCloth != PlayerPrefs.GetInt(GameEngine.OptionsClothKey))
		{
			Analytics.TrackEvent("Settings", "Toggle Setting", "Cloth", PlayerPrefs.GetInt(GameEngine.OptionsClothKey));
		}
		if (optionsVisualFilter != PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey))
		{
			Analytics.TrackEvent("Settings", "Toggle Setting", "Visual Filter", PlayerPrefs.GetInt(GameEngine.OptionsVisualFilterKey));
		}

		if (settingsMusic != PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey))
		{
			long value = System.Convert.ToInt64(Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey) * 100f));
			Analytics.TrackEvent("Settings", "Slider Setting", "Music Volume", value);
		}
		if (settingsSfx != PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey))
		{
			long value = System.Convert.ToInt64(Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey) * 100f));
			Analytics.TrackEvent("Settings", "Slider Setting", "SFX Volume", value);
		}
		if (settingsShotSensitivity != PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey))
		{
			long value = System.Convert.ToInt64(Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsShotSensitivityKey) * 100f));
			Analytics.TrackEvent("Settings", "Slider Setting", "Shot Sensitivity", value);
		}
		if (settingsTurnSpeed != PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey))
		{
			long value = System.Convert.ToInt64(Mathf.RoundToInt(PlayerPrefs.GetFloat(GameEngine.SettingsTurnSpeedKey) * 100f));
			Analytics.TrackEvent("Settings", "Slider Setting", "Turn Speed", value);
		}
	}

	protected void Hide_Options()
	{

        PlayerPrefs.Save();
		Hide(_goOptions);
		Hide(_goSettings);
	}

	#endregion

	#region ConfirmAccessory

	private void InitializeConfirmAccessoryOverlay()
	{
		// Get Parent
		Transform transformPurchaseAccessory = _transform.Find(
			"2D Foreground/Anchor/OverlayPanel/ConfirmAccessoryPurchase");

		_goAccessory = transformPurchaseAccessory.gameObject;
		ConfirmAccessoryCost = transformPurchaseAccessory.Find("UseMoney/Cost").GetComponent<UILabel>();
		ConfirmAccessoryPointCost = transformPurchaseAccessory.Find("UseCurrency/PointCost").GetComponent<UILabel>();
		ConfirmAccessoryGPIcon = transformPurchaseAccessory.Find("UseCurrency/Icon");
		_gConfirmAccessoryBuyMoreGold = transformPurchaseAccessory.Find("BuyMoreGP").gameObject;
		ConfirmAccessoryUseCurrencyObject = transformPurchaseAccessory.Find("UseCurrency").gameObject;
		ConfirmAccessoryGetMoreGP = transformPurchaseAccessory.Find("GetMoreGP").gameObject;
		ConfirmAccessoryUseMoney = transformPurchaseAccessory.Find("UseMoney").gameObject;

		ConfirmAccessoryHeaderPurchase = transformPurchaseAccessory.Find("HeaderPurchase").gameObject;
		ConfirmAccessoryHeaderUnlock = transformPurchaseAccessory.Find("HeaderUnlock").gameObject;

		ConfirmAccessoryPurchaseDescription = transformPurchaseAccessory.Find("PurchaseDescription").GetComponent<UILabel>();
		ConfirmAccessoryLoading = transformPurchaseAccessory.Find("Loading").GetComponent<PurchaseLoadingWidget>();
	}

	private void Yield_InitializeConfirmAccessoryOverlay()
	{

		Hide(_goAccessory);
	}

	protected void PrepareConfirmAccessory()
	{
		if (PlayerPrefs.GetInt(GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY) != YES)
		{
			_gConfirmAccessoryBuyMoreGold.SetActive(true);
			ConfirmAccessoryGetMoreGP.SetActive(false);
		}
		else
		{
			_gConfirmAccessoryBuyMoreGold.SetActive(false);
			ConfirmAccessoryGetMoreGP.SetActive(true);
		}

		ConfirmAccessoryLoading.Hide();
	}

	#endregion

	#region Shop

	private void InitializeShop()
	{
		_goShop = _transform.Find("2D Foreground/Anchor/MasterPanel/Shop").gameObject;

		_gShopGetFreeGold = this.transform.Find("2D Foreground/Anchor/MasterPanel/Shop/ShopGrid/04_GetFreeGold").gameObject;
		_gRestorePurchases = this.transform.Find("2D Foreground/Anchor/MasterPanel/Shop/RestorePurchases").gameObject;
        if (Amazon.IsAmazon())
        {
			_gRestorePurchases.SetActive(false);
        }
	}

	private void Yield_InitializeShop()
	{
		Hide(_goShop);
	}

	protected void PrepareShop()
	{
		if (PlayerPrefs.GetInt(GameEngine.ENABLE_INCENTIVIZED_IN_FE_KEY) != YES)
		{
			_gShopGetFreeGold.SetActive(false);
		}
		else
		{
			_gShopGetFreeGold.SetActive(true);
		}

        if (Amazon.IsAmazon())
        {
			_gRestorePurchases.SetActive(false);
        }
	}

	protected void ShopToMain()
	{
		_camera3D.TargetMain();

		Hide(_goShop);
		Show_MainMenu();
	}

	#endregion

	#region ShopFreeGold

	private void InitializeShopFreeGold()
	{
		_goShopFreeGold = _transform.Find("2D Foreground/Anchor/MasterPanel/ShopFreeGold").gameObject;
	}

	private void Yield_InitializeShopFreeGold()
	{

		Hide(_goShopFreeGold);
	}

	protected void Show_ShopFreeGold()
	{
		Show(_goShopFreeGold);
		Hide(_goShopGold);
	}

	protected void Hide_ShopFreeGold()
	{
		Hide(_goShopFreeGold);
		Show(_goShopGold);
	}

	#endregion

	#region ShopGold

	private void InitializeShopGold()
	{
		_goShopGold = _transform.Find("2D Foreground/Anchor/MasterPanel/ShopGold").gameObject;

		Transform transformScrollGolds = _transform.Find("2D Foreground/Anchor/ScrollPanel_ShopGoldPacks");
		_pShopGoldScrollView = _transform.Find("2D Foreground/Anchor/ScrollPanel_ShopGoldPacks").GetComponent<UIPanel>();
		_gShopGoldFreeGold = transformScrollGolds.Find("GoldGrid/05_FreeGold").gameObject;

		_gShop_TwitterBtn = _transform.Find("2D Foreground/Anchor/MasterPanel/ShopFreeGold/SocialRewards/Twitter").gameObject;

		_tShopGoldPack0PriceLabel = transformScrollGolds.Find("GoldGrid/00_GoldPack0/Price_Title").GetComponent<UILabel>();
		_tShopGoldPack1PriceLabel = transformScrollGolds.Find("GoldGrid/01_GoldPack1/Price_Title").GetComponent<UILabel>();
		_tShopGoldPack2PriceLabel = transformScrollGolds.Find("GoldGrid/02_GoldPack2/Price_Title").GetComponent<UILabel>();
		_tShopGoldPack3PriceLabel = transformScrollGolds.Find("GoldGrid/03_GoldPack3/Price_Title").GetComponent<UILabel>();
		_tShopGoldPack4PriceLabel = transformScrollGolds.Find("GoldGrid/04_GoldPack4/Price_Title").GetComponent<UILabel>();

		_tShopGoldPack0TitleLabel = transformScrollGolds.Find("GoldGrid/00_GoldPack0/Title").GetComponent<UILabel>();
		_tShopGoldPack1TitleLabel = transformScrollGolds.Find("GoldGrid/01_GoldPack1/Title").GetComponent<UILabel>();
		_tShopGoldPack2TitleLabel = transformScrollGolds.Find("GoldGrid/02_GoldPack2/Title").GetComponent<UILabel>();
		_tShopGoldPack3TitleLabel = transformScrollGolds.Find("GoldGrid/03_GoldPack3/Title").GetComponent<UILabel>();
		_tShopGoldPack4TitleLabel = transformScrollGolds.Find("GoldGrid/04_GoldPack4/Title").GetComponent<UILabel>();

		_tShopGoldPack0ValueLabel = transformScrollGolds.Find("GoldGrid/00_GoldPack0/Value_Title").GetComponent<UILabel>();
		_tShopGoldPack1ValueLabel = transformScrollGolds.Find("GoldGrid/01_GoldPack1/Value_Title").GetComponent<UILabel>();
		_tShopGoldPack2ValueLabel = transformScrollGolds.Find("GoldGrid/02_GoldPack2/Value_Title").GetComponent<UILabel>();
		_tShopGoldPack3ValueLabel = transformScrollGolds.Find("GoldGrid/03_GoldPack3/Value_Title").GetComponent<UILabel>();
		_tShopGoldPack4ValueLabel = transformScrollGolds.Find("GoldGrid/04_GoldPack4/Value_Title").GetComponent<UILabel>();

        _gShop_TwitterBtn.SetActive(!Amazon.IsAmazon());
	}

	private void Yield_InitializeShopGold()
	{

		Hide(_goShopGold);
		Hide(_pShopGoldScrollView.cachedGameObject);
	}

	private void PrepareShopGold()
	{
		_tShopGoldPack0PriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack1, _tShopGoldPack0PriceLabel.text);
		_tShopGoldPack1PriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack2, _tShopGoldPack1PriceLabel.text);
		_tShopGoldPack2PriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack3, _tShopGoldPack2PriceLabel.text);
		_tShopGoldPack3PriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack4, _tShopGoldPack3PriceLabel.text);
		_tShopGoldPack4PriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.CurrencyPack5, _tShopGoldPack4PriceLabel.text);

		_tShopGoldPack0TitleLabel.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack1, _tShopGoldPack0TitleLabel.text);
		_tShopGoldPack1TitleLabel.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack2, _tShopGoldPack1TitleLabel.text);
		_tShopGoldPack2TitleLabel.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack3, _tShopGoldPack2TitleLabel.text);
		_tShopGoldPack3TitleLabel.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack4, _tShopGoldPack3TitleLabel.text);
		_tShopGoldPack4TitleLabel.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.CurrencyPack5, _tShopGoldPack4TitleLabel.text);

		_tShopGoldPack0ValueLabel.text = StoreKitAppSpecific.CurrencyPackValues[0].ToString("N0") + " " + CURRENCY_TAG;
		_tShopGoldPack1ValueLabel.text = StoreKitAppSpecific.CurrencyPackValues[1].ToString("N0") + " " +  CURRENCY_TAG;
		_tShopGoldPack2ValueLabel.text = StoreKitAppSpecific.CurrencyPackValues[2].ToString("N0") + " " +  CURRENCY_TAG;
		_tShopGoldPack3ValueLabel.text = StoreKitAppSpecific.CurrencyPackValues[3].ToString("N0") + " " +  CURRENCY_TAG;
		_tShopGoldPack4ValueLabel.text = StoreKitAppSpecific.CurrencyPackValues[4].ToString("N0") + " " +  CURRENCY_TAG;
		_gShopGoldFreeGold.SetActive(true);
	}

	public void Show_ShopGold()
	{
		PrepareShopGold();

		Show(_goShopGold);
		Show(_pShopGoldScrollView.cachedGameObject);
		_pShopGoldScrollView.Refresh();

		Hide(_goShop);
	}

	protected void Hide_ShopGold()
	{
		Hide(_goShopGold);
		Hide(_pShopGoldScrollView.cachedGameObject);
	}

	#endregion

	#region ShopGoldConfirm

	private void InitializeShopGoldConfirm()
	{
		// Get Parent
		Transform transformConfirmGoldPack = _transform.Find(
			"2D Foreground/Anchor/OverlayPanel/ConfirmGoldPack");

		_goGoldConfirm = transformConfirmGoldPack.gameObject;

		GoldPack_Description = transformConfirmGoldPack.Find("Description").GetComponent<UILabel>();

		GoldPack_Title = transformConfirmGoldPack.Find("TitleLabel").GetComponent<UILabel>();

		GoldPack_TitleIcon_A = transformConfirmGoldPack.Find("TitleIcon_A").gameObject;
		GoldPack_TitleIcon_B = transformConfirmGoldPack.Find("TitleIcon_B").gameObject;
		GoldPack_TitleIcon_C = transformConfirmGoldPack.Find("TitleIcon_C").gameObject;
		GoldPack_TitleIcon_D = transformConfirmGoldPack.Find("TitleIcon_D").gameObject;
		GoldPack_TitleIcon_E = transformConfirmGoldPack.Find("TitleIcon_E").gameObject;

		GoldPack_Loading = transformConfirmGoldPack.Find("Loading").GetComponent<PurchaseLoadingWidget>();

		GoldPack_UseMoney = transformConfirmGoldPack.Find("UseMoney").gameObject;
		GoldPack_Cost = transformConfirmGoldPack.Find("UseMoney/Cost").GetComponent<UILabel>();
	}

	private void Yield_InitializeShopGoldConfirm()
	{
		Hide(_goGoldConfirm);
	}

	private void PrepareGoldConfirm()
	{
		Hide(_goGoldConfirm);
		GoldPack_Loading.Hide();
	}

	protected void Show_ShopGoldConfirm()
	{
		PrepareGoldConfirm();

		Show(_goGoldConfirm);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);

		SetCloseDelegate("Hide_ShopGoldConfirm");

		Show(_goCommonOverlayBackingLong);
	}

	protected void Hide_ShopGoldConfirm()
	{
		SFXManager.instance.Return();
		Hide(_goGoldConfirm);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingLong);
	}

	#endregion

	#region ShopPremium

	private void InitializeShopPremium()
	{
		_goShopPremium = _transform.Find("2D Foreground/Anchor/MasterPanel/ShopPremium").gameObject;
		Transform transformScrollPremium = _transform.Find("2D Foreground/Anchor/ScrollPanel_ShopPremium");
		_goShopPremiumScrollView = transformScrollPremium.gameObject;

		_shopPremiumUpgradePriceLabel = transformScrollPremium.Find("PremiumGrid/00_Upgrade/Price_Title").GetComponent<UILabel>();
		_shopPremiumUpgradeTitleLabel = transformScrollPremium.Find("PremiumGrid/00_Upgrade/Title").GetComponent<UILabel>();

		_shopPremiumMultiplierPriceLabel2x = transformScrollPremium.Find("PremiumGrid/01_Multiplier/Price_Title2x").GetComponent<UILabel>();
		_shopPremiumMultiplierPriceLabel4x = transformScrollPremium.Find("PremiumGrid/01_Multiplier/Price_Title4x").GetComponent<UILabel>();
		_shopPremiumInfinitePowerupsPriceLabel = transformScrollPremium.Find("PremiumGrid/02_InfinitePowerups/Price_Title").GetComponent<UILabel>();
		_shopPremiumInfinitePowerupsTitleLabel = transformScrollPremium.Find("PremiumGrid/02_InfinitePowerups/Title").GetComponent<UILabel>();

		_shopPremiumTimeSaverPriceLabel = transformScrollPremium.Find("PremiumGrid/03_TimeSaver/Price_Title").GetComponent<UILabel>();
		_shopPremiumTimeSaverTitleLabel = transformScrollPremium.Find("PremiumGrid/03_TimeSaver/Title").GetComponent<UILabel>();

		_shopPremiumVIPExperiencePriceLabel = transformScrollPremium.Find("PremiumGrid/04_VIPExperience/Price_Title").GetComponent<UILabel>();
		_shopPremiumVIPExperienceTitleLabel = transformScrollPremium.Find("PremiumGrid/04_VIPExperience/Title").GetComponent<UILabel>();
	}

	private void Yield_InitializeShopPremium()
	{

		Hide(_goShopPremium);
		Hide(_goShopPremiumScrollView);
	}

	private void PrepareShopPremium()
	{

		Hide(_goShopPremium);
		Hide(_goShopPremiumScrollView);

		UpdateShopPremiumPriceLabels();

		_shopPremiumUpgradeTitleLabel.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.RemoveAds, _shopPremiumUpgradeTitleLabel.text);
		_shopPremiumInfinitePowerupsTitleLabel.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups, _shopPremiumInfinitePowerupsTitleLabel.text);
		_shopPremiumTimeSaverTitleLabel.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.TimeSaver, _shopPremiumTimeSaverTitleLabel.text);
		_shopPremiumVIPExperienceTitleLabel.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.VIPPackage, _shopPremiumVIPExperienceTitleLabel.text);
	}

	protected void Show_ShopPremium()
	{
		PrepareShopPremium();

		Show(_goShopPremium);
		Show(_goShopPremiumScrollView);

		Hide(_goShop);
	}

	protected void Hide_ShopPremium()
	{
		Hide(_goShopPremium);
		Hide(_goShopPremiumScrollView);

		Show(_goShop);
	}

	public void UpdateShopPremiumPriceLabels()
	{
		if (_saveLoadManager.UnlockedRemoveAdsPurchase() || GameTuningCommon.instance.unlockAds)
		{
			_shopPremiumUpgradePriceLabel.text = OWNED_TAG;
		}
		else
		{
			_shopPremiumUpgradePriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.RemoveAds, _shopPremiumUpgradePriceLabel.text);

			if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVEADS_SALE_199) == YES)
			{
				_shopPremiumUpgradePriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.RemoveAds_199, _shopPremiumUpgradePriceLabel.text);
			}
			else if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVEADS_SALE_99) == YES)
			{
				_shopPremiumUpgradePriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.RemoveAds_99, _shopPremiumUpgradePriceLabel.text);
			}
			else
			{
				_shopPremiumUpgradePriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.RemoveAds, _shopPremiumUpgradePriceLabel.text);
			}
		}

		if (_saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.DoubleCurrency.ToString()) || GameTuningCommon.instance.unlockAll)
		{
			_shopPremiumMultiplierPriceLabel2x.text = OWNED_TAG;
		}
		else
		{
			_shopPremiumMultiplierPriceLabel2x.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.DoubleCurrency, _shopPremiumMultiplierPriceLabel2x.text);
		}

		if (_saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.QuadCurrency.ToString()) || GameTuningCommon.instance.unlockAll)
		{
			_shopPremiumMultiplierPriceLabel4x.text = OWNED_TAG;
		}
		else
		{
			_shopPremiumMultiplierPriceLabel4x.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.QuadCurrency, _shopPremiumMultiplierPriceLabel4x.text);
		}

		if (_saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups.ToString()) || GameTuningCommon.instance.unlockAll)
		{
			_shopPremiumInfinitePowerupsPriceLabel.text = OWNED_TAG;
		}
		else
		{
			_shopPremiumInfinitePowerupsPriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups, _shopPremiumInfinitePowerupsPriceLabel.text);
		}

		if (_saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString()) || GameTuningCommon.instance.unlockAll)
		{
			_shopPremiumTimeSaverPriceLabel.text = OWNED_TAG;
		}
		else
		{
			_shopPremiumTimeSaverPriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.TimeSaver, _shopPremiumTimeSaverPriceLabel.text);
		}

		if (_saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()) || GameTuningCommon.instance.unlockAll)
		{
			_shopPremiumVIPExperiencePriceLabel.text = OWNED_TAG;
		}
		else
		{
			_shopPremiumVIPExperiencePriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.VIPPackage, _shopPremiumVIPExperiencePriceLabel.text);
		}
	}

	#endregion

	#region ShopFreemium

	private void InitializeShopFreemium()
	{
		_goShopFreemium = _transform.Find("2D Foreground/Anchor/MasterPanel/ShopFreemium").gameObject;
		_scrollPanel_ShopFreemium = _transform.Find("2D Foreground/Anchor/ScrollPanel_ShopFreemium").GetComponent<UIPanel>();

		AccessoryXMLData[] accessoryData = AccessoryCustomizer.instance.GetSocialRewardAccessoryDataList();
		BallXMLData[] ballData = BallCustomizer.instance.GetSocialRewardBallDataList();
        
		_freemiumItemButtons = new FreemiumItemButton[accessoryData.Length + ballData.Length];

		buttonGrid = _transform.Find("2D Foreground/Anchor/ScrollPanel_ShopFreemium/FreemiumGrid").GetComponent<UIGrid>();
		Object buttonPrefab = Resources.Load("UI/FreemiumItemButton");

		int j = 0;

		for (int i = 0, n = accessoryData.Length; i < n; ++i, ++j)
		{
			_freemiumItemButtons[j] = CreateFreemiumItemButton(buttonPrefab, accessoryData[i], buttonGrid.transform);
		}

		for (int i = 0, n = ballData.Length; i < n; ++i, ++j)
		{
			_freemiumItemButtons[j] = CreateFreemiumItemButton(buttonPrefab, ballData[i], buttonGrid.transform);
		}

		accessoryData = null;
		ballData = null;

		buttonGrid.sorting = UIGrid.Sorting.Alphabetic;
		buttonGrid.Reposition();
		_scrollPanel_ShopFreemium.Refresh();
	}

	private void Yield_InitializeShopFreemium()
	{

		Hide(_goShopFreemium);
		Hide(_scrollPanel_ShopFreemium.cachedGameObject);
	}

	private FreemiumItemButton CreateFreemiumItemButton(Object buttonPrefab, object passedData, Transform parentTransform)
	{
		DataEventDelegate delegateEvent = new DataEventDelegate();
		delegateEvent.methodName = "OnClick_FremiumItem";
		delegateEvent.target = UIFE.instance;
		delegateEvent.passedData = passedData;

		GameObject buttonObject = (GameObject)Instantiate(buttonPrefab);
		Transform t = buttonObject.transform;
		t.parent = parentTransform;
		t.localScale = UnityEngine.Vector3.one;

		UIDataEventTrigger trigger = buttonObject.AddMissingComponent<UIDataEventTrigger>();
		trigger.onClick.Add(delegateEvent);

		UILabel label = buttonObject.transform.Find("Title").GetComponent<UILabel>();

		if (passedData is AccessoryXMLData)
		{
			AccessoryXMLData data = passedData as AccessoryXMLData;
			//Only for sorting purposes.
			buttonObject.name = string.Format("{0}_{1}", data.friendRequirement.ToString("D2"), data.bundleName);

			if (label != null)
			{
				label.text = data.bundleName;
			}
		}
		else if (passedData is BallXMLData)
		{
			BallXMLData data = passedData as BallXMLData;
			//Only for sorting purposes.
			buttonObject.name = string.Format("{0}_{1}", data.friendRequirement.ToString("D2"), data.bundleName);

			if (label != null)
			{
				label.text = data.bundleName;
			}
		}

		FreemiumItemButton freemiumItemButton = buttonObject.AddMissingComponent<FreemiumItemButton>();
		freemiumItemButton.accessoryData = passedData;

		return freemiumItemButton;
	}

	protected void PrepareShopFreemium()
	{	//Verify Button Lock State
        VerifyShopFreemiumLockState();
        //	Update Panel
		buttonGrid.Reposition();
		_scrollPanel_ShopFreemium.Refresh();

		Hide(_goShopFreemium);
		Hide(_scrollPanel_ShopFreemium.cachedGameObject);
	}

	protected void VerifyShopFreemiumLockState()
	{
		Facebook.GetNumFriendsInstalled();

		for (int i = 0, n = _freemiumItemButtons.Length; i < n; ++i)
		{
			_freemiumItemButtons[i].VerifyLockState();
		}
	}

	protected void Show_ShopFreemium()
	{
		PrepareShopFreemium();

		Show(_goShopFreemium);
		Show(_scrollPanel_ShopFreemium.cachedGameObject);

		Hide(_goShop);
	}

	protected void Hide_ShopFreemium()
	{
		Show(_goShop);
		Hide(_goShopFreemium);
		Hide(_scrollPanel_ShopFreemium.cachedGameObject);
	}

	#endregion

	#region ShopFreemiumLocked

	private void InitializeShopFreemiumLocked()
	{
		Transform transformShopFreemiumLocked = _transform.Find("2D Foreground/Anchor/OverlayPanel/FreemiumLocked");

		_goShopFreemiumLocked = transformShopFreemiumLocked.gameObject;

		FreemiumLocked_FriendsConnected = transformShopFreemiumLocked.Find("FriendsConnected").GetComponent<UILabel>();
		FreemiumLocked_Description = transformShopFreemiumLocked.Find("Description").GetComponent<UILabel>();
		FreemuimLocked_DescriptionFriends = transformShopFreemiumLocked.Find("DescriptionFriends").GetComponent<UILabel>();
		FreemiumLocked_Title = transformShopFreemiumLocked.Find("TitleLabel").GetComponent<UILabel>();
	}

	private void Yield_InitializeShopFreemiumLocked()
	{

		Hide(_goShopFreemiumLocked);
	}

	protected void Show_ShopFreemiumLockedItem(AccessoryXMLData data)
	{
		FreemiumLocked_Title.text = data.bundleName;
		FreemiumLocked_FriendsConnected.text = string.Format(FRIENDS_CONNECTED_TEXT, GameEngine.FacebookNumFriendsInstalled, data.friendRequirement);
		FreemuimLocked_DescriptionFriends.text = string.Format(FRIENDS_NEEDED_INSTRUCTION_TEXT, data.friendRequirement);
		FreemiumLocked_Description.text = data.description;
		Show_ShopFreemiumLocked();
	}

	protected void Show_ShopFreemiumLockedItem(BallXMLData data)
	{
		FreemiumLocked_Title.text = data.bundleName;
		FreemiumLocked_FriendsConnected.text = string.Format(FRIENDS_CONNECTED_TEXT, GameEngine.FacebookNumFriendsInstalled, data.friendRequirement);
		FreemuimLocked_DescriptionFriends.text = string.Format(FRIENDS_NEEDED_INSTRUCTION_TEXT, data.friendRequirement);
		FreemiumLocked_Description.text = data.description;
		Show_ShopFreemiumLocked();
	}

	protected void Show_ShopFreemiumLocked()
	{
		Show(_goShopFreemiumLocked);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);

		SetCloseDelegate("Hide_ShopFreemiumLocked");

		Show(_goCommonOverlayBackingLong);
	}

	private void Hide_ShopFreemiumLocked()
	{
		SFXManager.instance.Return();
		Hide(_goShopFreemiumLocked);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);

		Hide(_goCommonOverlayBackingLong);
	}

	#endregion

	#region ShopFreemium_Unlocked

	private void InitializeShopFreemiumUnlocked()
	{
		Transform transformShopFreemiumUnlocked = _transform.Find("2D Foreground/Anchor/OverlayPanel/FreemiumUnlocked");
		_goShopFreemiumUnlocked = transformShopFreemiumUnlocked.gameObject;
		FreemiumUnlocked_Title = transformShopFreemiumUnlocked.Find("TitleLabel").GetComponent<UILabel>();
		FreemiumUnlocked_FriendsConnected = transformShopFreemiumUnlocked.Find("FriendsConnected").GetComponent<UILabel>();
		FreemiumUnlocked_Description = transformShopFreemiumUnlocked.Find("Description").GetComponent<UILabel>();
	}

	private void Yield_InitializeShopFreemiumUnlocked()
	{

		Hide(_goShopFreemiumUnlocked);
	}

	protected void Show_ShopFreemiumUnlockItem(AccessoryXMLData data)
	{
		int connectedFriends = Mathf.Min(GameEngine.FacebookNumFriendsInstalled, data.friendRequirement);
		FreemiumUnlocked_Title.text = data.bundleName;
		FreemiumUnlocked_FriendsConnected.text = string.Format(FRIENDS_CONNECTED_TEXT, connectedFriends, data.friendRequirement);
		FreemiumUnlocked_Description.text = string.Format(FRIENDS_REQUIREMENT_MET_TEXT, data.friendRequirement);
		Show_ShopFreemiumUnlocked(data);
	}

	protected void Show_ShopFreemiumUnlockItem(BallXMLData data)
	{
		int connectedFriends = Mathf.Min(GameEngine.FacebookNumFriendsInstalled, data.friendRequirement);
		FreemiumUnlocked_Title.text = data.bundleName;
		FreemiumUnlocked_FriendsConnected.text = string.Format(FRIENDS_CONNECTED_TEXT, connectedFriends, data.friendRequirement);
		FreemiumUnlocked_Description.text = string.Format(FRIENDS_REQUIREMENT_MET_TEXT, data.friendRequirement);
		Show_ShopFreemiumUnlocked(data);
	}

	protected void Show_ShopFreemiumUnlocked(object data)
	{
		_currentFreemiumBundle = data;
		Show(_goShopFreemiumUnlocked);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);

		SetCloseDelegate("Hide_ShopFreemiumUnlocked");

		Show(_goCommonOverlayBackingLong);
	}

	protected void Hide_ShopFreemiumUnlocked()
	{
		_currentFreemiumBundle = null;
		Hide(_goShopFreemiumUnlocked);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);

		Hide(_goCommonOverlayBackingLong);
	}

	#endregion

	#region Shop_Destinations

	private void InitializeShopDestinations()
	{
		Transform transformShopDestinations = _transform.Find("2D Foreground/Anchor/MasterPanel/ShopDestinations");
		_goShopDestinations = transformShopDestinations.gameObject;
		Shop_Destinations_USA_WestCoast_Lock = transformShopDestinations.Find("DestinationsGrid/01_USA_WestCoast/Lock").gameObject;
		Shop_Destinations_SE_Asia_Lock = transformShopDestinations.Find("DestinationsGrid/02_SE_Asia/Lock").gameObject;
		Shop_Destinations_Europe_Netherlands_Lock = transformShopDestinations.Find("DestinationsGrid/03_Europe_Netherlands/Lock").gameObject;

		_shopDestinationPracticeCourtPriceLabel = transformShopDestinations.Find("DestinationsGrid/00_Practice_Court/Price_Title").GetComponent<UILabel>();
		_shopDestinationUSAWestPriceLabel = transformShopDestinations.Find("DestinationsGrid/01_USA_WestCoast/Price_Title").GetComponent<UILabel>();
		_shopDestinationSEAsiaPriceLabel = transformShopDestinations.Find("DestinationsGrid/02_SE_Asia/Price_Title").GetComponent<UILabel>();
		_shopDestinationEuropeNetherlandsPriceLabel = transformShopDestinations.Find("DestinationsGrid/03_Europe_Netherlands/Price_Title").GetComponent<UILabel>();

		_shopDestinationPracticeCourtTitle = transformShopDestinations.Find("DestinationsGrid/00_Practice_Court/Title").GetComponent<UILabel>();
		_shopDestinationUSAWestTitle = transformShopDestinations.Find("DestinationsGrid/01_USA_WestCoast/Title").GetComponent<UILabel>();
		_shopDestinationSEAsiaTitle = transformShopDestinations.Find("DestinationsGrid/02_SE_Asia/Title").GetComponent<UILabel>();
		_shopDestinationEuropeNetherlandsTitle = transformShopDestinations.Find("DestinationsGrid/03_Europe_Netherlands/Title").GetComponent<UILabel>();
	}

	private void Yield_InitializeShopDestinations()
	{
		Hide(_goShopDestinations);
	}

	private void PrepareShopDestinations()
	{
		UpdateShopDestinationPriceLabels();

		_shopDestinationPracticeCourtTitle.text = LevelData.instance.GetEnvironmentDataFromEnum(LoadManager.ENVIRONMENT.PRACTICE_COURT).displayString;
		_shopDestinationUSAWestTitle.text = LevelData.instance.GetEnvironmentDataFromEnum(LoadManager.ENVIRONMENT.USA_WESTCOAST).displayString;
		_shopDestinationSEAsiaTitle.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.DestinationSEAsia,
			LevelData.instance.GetEnvironmentDataFromEnum(LoadManager.ENVIRONMENT.SE_ASIA).displayString);
		_shopDestinationEuropeNetherlandsTitle.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.DestinationEuropeNetherlands,
			LevelData.instance.GetEnvironmentDataFromEnum(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS).displayString);
	}

	protected void Show_ShopDestinations()
	{
		bool timeSaverPurchased = _saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString());
		bool unlockAll = GameTuningCommon.instance.unlockAll;
		_camera3D.TargetShopDestinations();

		Shop_Destinations_USA_WestCoast_Lock.SetActive(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.USA_WESTCOAST.ToString()) && !timeSaverPurchased && !unlockAll);
		Shop_Destinations_SE_Asia_Lock.SetActive(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.SE_ASIA.ToString()) && !timeSaverPurchased && !unlockAll);
		Shop_Destinations_Europe_Netherlands_Lock.SetActive(!_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS.ToString()) && !timeSaverPurchased && !unlockAll);

		PrepareShopDestinations();

		Show(_goShopDestinations);

		Hide(_goShop);
	}

	protected void Hide_ShopDestinations()
	{
		_camera3D.TargetShop();

		Hide(_goShopDestinations);
		Show(_goShop);
	}

	public void UpdateShopDestinationPriceLabels()
	{
		_shopDestinationPracticeCourtPriceLabel.text = OWNED_TAG;
		_shopDestinationUSAWestPriceLabel.text = OWNED_TAG;

		bool timeSaverPurchased = _saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString());
		bool unlockAll = GameTuningCommon.instance.unlockAll;

		if (_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.SE_ASIA.ToString()) || timeSaverPurchased || unlockAll)
		{
			_shopDestinationSEAsiaPriceLabel.text = OWNED_TAG;
		}
		else
		{
			_shopDestinationSEAsiaPriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.DestinationSEAsia,
				LevelData.instance.GetEnvironmentDataFromEnum(LoadManager.ENVIRONMENT.SE_ASIA).storePrice);
		}

		if (_saveLoadManager.UnlockedLevel(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS.ToString()) || timeSaverPurchased || unlockAll)
		{
			_shopDestinationEuropeNetherlandsPriceLabel.text = OWNED_TAG;
		}
		else
		{
			_shopDestinationEuropeNetherlandsPriceLabel.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.DestinationEuropeNetherlands,
				LevelData.instance.GetEnvironmentDataFromEnum(LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS).storePrice);
		}
	}

	#endregion

	#region ConfirmPremium,  Infinite Powerups

	private void InitializeShopPremiumInfinitePowerups()
	{
		Transform transformConfirmInfinitePowerups = _transform.Find(
			"2D Foreground/Anchor/OverlayPanel/ConfirmPremium/InfinitePowerups");

		_goInfinitePowerups = transformConfirmInfinitePowerups.gameObject;

		InfinitePowerups_Cost = transformConfirmInfinitePowerups.Find("UseMoney/Cost").GetComponent<UILabel>();
		InfinitePowerups_Title = transformConfirmInfinitePowerups.Find("TitleLabel").GetComponent<UILabel>();

		InfinitePowerups_UseMoney = transformConfirmInfinitePowerups.Find("UseMoney").gameObject;

		InfinitePowerups_Loading = transformConfirmInfinitePowerups.Find("Loading").GetComponent<PurchaseLoadingWidget>();
	}

	private void Yield_InitializeShopPremiumInfinitePowerups()
	{

		Hide(_goInfinitePowerups);
	}

	private void PrepareInfinitePowerups()
	{
		InfinitePowerups_Loading.Hide();
	}

	protected void Show_PremiumInfinitePowerups(string closeFunction)
	{
		InfinitePowerups_Title.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups, InfinitePowerups_Title.text);
		InfinitePowerups_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups, InfinitePowerups_Cost.text);

		if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups.ToString()) ||
			SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()))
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

		Show(_goInfinitePowerups);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		Show(_goCommonOverlayBackingLong);

		SetCloseDelegate(closeFunction);
	}

	protected void Hide_PremiumInfinitePowerups()
	{
		SFXManager.instance.Return();
		Hide(_goInfinitePowerups);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingLong);
	}

	protected void Hide_PremiumInfinitePowerups_Show_Options()
	{
		Hide_PremiumInfinitePowerups();
		Show_Options();
	}

	#endregion

	#region ConfirmPremium_Multiplier

	private void InitializeShopPremiumMultiplier()
	{
		Transform transformConfirmMultiplier = _transform.Find(
			"2D Foreground/Anchor/OverlayPanel/ConfirmPremium/Multiplier");

		_goMultiplier = transformConfirmMultiplier.gameObject;

		Multiplier_2xCost = transformConfirmMultiplier.Find("2xYes/Cost").GetComponent<UILabel>();
		Multiplier_4xCost = transformConfirmMultiplier.Find("4xYes/Cost").GetComponent<UILabel>();

		Multiplier2x_Loading = transformConfirmMultiplier.Find("2xLoading").GetComponent<PurchaseLoadingWidget>();
		Multiplier4x_Loading = transformConfirmMultiplier.Find("4xLoading").GetComponent<PurchaseLoadingWidget>();

		Multiplier2x_Yes = transformConfirmMultiplier.Find("2xYes").gameObject;
		Multiplier4x_Yes = transformConfirmMultiplier.Find("4xYes").gameObject;
	}

	private void Yield_InitializeShopPremiumMultiplier()
	{

		Hide(_goMultiplier);
	}

	private void PrepareMultiplier()
	{
		Multiplier2x_Loading.Hide();
		Multiplier4x_Loading.Hide();
	}

	protected void Show_PremiumMultiplier(string closeFunction)
	{
		Multiplier_2xCost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.DoubleCurrency, Multiplier_2xCost.text);
		Multiplier_4xCost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.QuadCurrency, Multiplier_4xCost.text);

		if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.DoubleCurrency.ToString()) ||
			SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()))
		{
			Multiplier2x_Yes.SetActive(false);
			Multiplier_2xCost.enabled = false;
		}
		else
		{
			Multiplier2x_Yes.SetActive(true);
			Multiplier_2xCost.enabled = true;
		}

		if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.QuadCurrency.ToString()) ||
			SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()))
		{
			Multiplier4x_Yes.SetActive(false);
			Multiplier_4xCost.enabled = false;
		}
		else
		{
			Multiplier4x_Yes.SetActive(true);
			Multiplier_4xCost.enabled = true;
		}

		PrepareMultiplier();

		Show(_goMultiplier);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		Show(_goCommonOverlayBackingLong);

		SetCloseDelegate(closeFunction);
	}

	protected void Hide_PremiumMultiplier()
	{
		SFXManager.instance.Return();
		Hide(_goMultiplier);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingLong);
	}

	protected void Hide_PremiumMultiplier_Show_Options()
	{
		Hide_PremiumMultiplier();
		Show_Options();
	}

	#endregion

	#region ConfirmPremium_TimeSaver;

	private void InitializeShopPremiumTimeSaver()
	{
		Transform transformConfirmTimeSaver = _transform.Find(
			"2D Foreground/Anchor/OverlayPanel/ConfirmPremium/TimeSaver");

		_goTimeSaver = transformConfirmTimeSaver.gameObject;

		TimeSaver_Cost = transformConfirmTimeSaver.Find("UseMoney/Cost").GetComponent<UILabel>();
		TimeSaver_Title = transformConfirmTimeSaver.Find("TitleLabel").GetComponent<UILabel>();
		TimeSaver_UseMoney = transformConfirmTimeSaver.Find("UseMoney").gameObject;

		TimeSaver_Loading = transformConfirmTimeSaver.Find("Loading").GetComponent<PurchaseLoadingWidget>();
	}

	private void Yield_InitializeShopPremiumTimeSaver()
	{

		Hide(_goTimeSaver);
	}

	private void PrepareTimeSaver()
	{
		TimeSaver_Loading.Hide();
	}

	protected void Show_PremiumTimeSaver()
	{
		TimeSaver_Title.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.TimeSaver, TimeSaver_Title.text);
		TimeSaver_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.TimeSaver, TimeSaver_Cost.text);

		if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString()) ||
			SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()))
		{
			TimeSaver_UseMoney.SetActive(false);
			TimeSaver_Cost.enabled = false;
		}
		else
		{
			TimeSaver_UseMoney.SetActive(true);
			TimeSaver_Cost.enabled = true;
		}

		PrepareTimeSaver();

		Show(_goTimeSaver);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		Show(_goCommonOverlayBackingLong);

		SetCloseDelegate("Hide_PremiumTimeSaver");
	}

	protected void Hide_PremiumTimeSaver()
	{
		SFXManager.instance.Return();
		Hide(_goTimeSaver);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingLong);
	}

	#endregion

	#region ConfirmPremium_Upgrade

	private void InitializeShopPremiumUpgrade()
	{
		Transform transformConfirmUpgrade = _transform.Find(
			"2D Foreground/Anchor/OverlayPanel/ConfirmPremium/Upgrade");

		_goUpgrade = transformConfirmUpgrade.gameObject;

		Upgrade_Cost = transformConfirmUpgrade.Find("UseMoney/Cost").GetComponent<UILabel>();
		Upgrade_Title = transformConfirmUpgrade.Find("TitleLabel").GetComponent<UILabel>();
		Upgrade_UseMoney = transformConfirmUpgrade.Find("UseMoney").gameObject;

		Upgrade_Loading = transformConfirmUpgrade.Find("Loading").GetComponent<PurchaseLoadingWidget>();

		_goUpgradeOnSaleTag = transformConfirmUpgrade.Find("OnSale").gameObject;
		_SaleCost = transformConfirmUpgrade.Find("OnSale/SaleCost").GetComponent<UILabel>();
		_SaleStrikeout = transformConfirmUpgrade.Find("OnSale/strikeout").GetComponent<UISprite>();

	}

	private void Yield_InitializeShopPremiumUpgrade()
	{
		Hide(_goUpgrade);
		if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVEADS_SALE_199) == YES)
		{
			_goUpgradeOnSaleTag.SetActive(true);
			Upgrade_Cost.transform.localPosition = new Vector3(-80, 3, 0);
			_SaleCost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.RemoveAds_199, _SaleCost.text);
		}
		else if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVEADS_SALE_99) == YES)
		{
			_goUpgradeOnSaleTag.SetActive(true);
			Upgrade_Cost.transform.localPosition = new Vector3(-80, 3, 0);
			_SaleCost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.RemoveAds_99, _SaleCost.text);
		}
		else
		{
			_goUpgradeOnSaleTag.SetActive(false);
			Upgrade_Cost.transform.localPosition = new Vector3(0, 3, 0);
		}

	}

	private void PrepareUpgrade()
	{
		Upgrade_Loading.Hide();
	}

	protected void Show_PremiumUpgrade()
	{
		Upgrade_Title.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.RemoveAds, Upgrade_Title.text);
		Upgrade_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.RemoveAds, Upgrade_Cost.text);

		if (SaveLoadManager.instance.UnlockedRemoveAdsPurchase() || 
			SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()) ||
			GameTuningCommon.instance.unlockAds)
		{
			Upgrade_UseMoney.SetActive(false);
			Upgrade_Cost.enabled = false;
			_SaleCost.enabled = false;
			_SaleStrikeout.enabled = false;
		}
		else
		{
			Upgrade_UseMoney.SetActive(true);
			Upgrade_Cost.enabled = true;
			_SaleCost.enabled = true;
			_SaleStrikeout.enabled = true;
		}

		PrepareUpgrade();

		Show(_goUpgrade);

		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		Show(_goCommonOverlayBackingLong);

		SetCloseDelegate("Hide_PremiumUpgrade");

		_goRemoveAds.SetActive(false);
	}

	protected void Hide_PremiumUpgrade()
	{
		SFXManager.instance.Return();
		Hide(_goUpgrade);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingLong);

		if (PlayerPrefs.GetInt(GameEngine.ENABLE_REMOVE_ADS_BUTTON) != YES || 
			SaveLoadManager.instance.UnlockedRemoveAdsPurchase() ||
			SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()) ||
			GameTuningCommon.instance.unlockAds)
		{
			_goRemoveAds.SetActive(false);
		}
		else
		{		
			if (_goMainMenu.activeSelf)
			{
				_goRemoveAds.SetActive(true);		
			}
		}
	}

	#endregion

	#region ConfirmPremium_VIPExperience

	private void InitializeShopPremiumVIPExperience()
	{
		Transform transformConfirmVIPExperience = _transform.Find(
			"2D Foreground/Anchor/OverlayPanel/ConfirmPremium/VIPExperience");

		_goVIP = transformConfirmVIPExperience.gameObject;

		VIPExperience_Cost = transformConfirmVIPExperience.Find("UseMoney/Cost").GetComponent<UILabel>();
		VIPExperience_Title = transformConfirmVIPExperience.Find("TitleLabel").GetComponent<UILabel>();
		VIPExperience_UseMoney = transformConfirmVIPExperience.Find("UseMoney").gameObject;

		VIPExperience_Loading = transformConfirmVIPExperience.Find("Loading").GetComponent<PurchaseLoadingWidget>();
	}

	private void Yield_InitializeShopPremiumVIPExperience()
	{

		Hide(_goVIP);
	}

	private void PrepareVIP()
	{
		VIPExperience_Loading.Hide();
	}

	protected void Show_PremiumVIPExperience()
	{
		VIPExperience_Title.text = StoreKitAppSpecific.GetTitle(StoreKitAppSpecific.STORE_ITEM.VIPPackage, VIPExperience_Title.text);
		VIPExperience_Cost.text = StoreKitAppSpecific.GetPrice(StoreKitAppSpecific.STORE_ITEM.VIPPackage, VIPExperience_Cost.text);

		if (SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()))
		{
			VIPExperience_UseMoney.SetActive(false);
			VIPExperience_Cost.enabled = false;
		}
		else
		{
			VIPExperience_UseMoney.SetActive(true);
			VIPExperience_Cost.enabled = true;
		}

		PrepareVIP();

		Show(_goVIP);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		Show(_goCommonOverlayBackingLong);

		SetCloseDelegate("Hide_PremiumVIPExperience");
	}

	protected void Hide_PremiumVIPExperience()
	{
		SFXManager.instance.Return();
		Hide(_goVIP);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingLong);
	}

	#endregion

	protected IEnumerator WaitForNonScaledSeconds(float waitTime)
	{
		float endTime = Time.realtimeSinceStartup + waitTime;
		while (endTime > Time.realtimeSinceStartup)
		{
			yield return null;
		}
	}

	protected void ValidateModes()
	{
		LoadManager.GAME_MODE eventGameMode = LoadManager.GAME_MODE.NONE;
		if (PlayerPrefs.GetInt("OnlineEventType", -1) == 3)
		{
			eventGameMode = Utilities.ParseEnum<LoadManager.GAME_MODE>(PlayerPrefs.GetString("OnlineEventValue", LoadManager.GAME_MODE.NONE.ToString()));
		}

		bool timeSaverPurchased = _saveLoadManager.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString());
		bool unlockAll = GameTuningCommon.instance.unlockAll;

		if (_saveLoadManager.UnlockedGameMode(LoadManager.GAME_MODE.MOVING_BASKETS.ToString()) || eventGameMode == LoadManager.GAME_MODE.MOVING_BASKETS || timeSaverPurchased || unlockAll)
		{
			MovingHoop.Locked = false;
		}
		else
		{
			MovingHoop.Locked = true;
		}

		if (_saveLoadManager.UnlockedGameMode(LoadManager.GAME_MODE.ONE_SHOT.ToString()) || eventGameMode == LoadManager.GAME_MODE.ONE_SHOT || timeSaverPurchased || unlockAll)
		{
			QuickShot.Locked = false;
		}
		else
		{
			QuickShot.Locked = true;
		}

		if (_saveLoadManager.UnlockedGameMode(LoadManager.GAME_MODE.THREE_SHOTS.ToString()) || eventGameMode == LoadManager.GAME_MODE.THREE_SHOTS || timeSaverPurchased || unlockAll)
		{
			FocusShot.Locked = false;
		}
		else
		{
			FocusShot.Locked = true;
		}

		if (_saveLoadManager.UnlockedGameMode(LoadManager.GAME_MODE.THREE_POINT.ToString()) || eventGameMode == LoadManager.GAME_MODE.THREE_POINT || timeSaverPurchased || unlockAll)
		{
			ProMode_3pt.Locked = false;
		}
		else
		{
			ProMode_3pt.Locked = true;
		}
	}

	private void InitializeNotEnoughGP()
	{
		_goNotEnoughGP = _transform.Find("2D Foreground/Anchor/OverlayPanel/NotEnoughGP").gameObject;
		_goNotEnoughGPIncentivized = _transform.Find("2D Foreground/Anchor/OverlayPanel/NotEnoughGPIncentivized").gameObject;
	}

	private void Yield_InitializeNotEnoughGP()
	{
		Hide(_goNotEnoughGP);
		Hide(_goNotEnoughGPIncentivized);
	}

	private void InitializeOnlineMatchMaking()
	{
		_goOnlineScreen = _transform.Find("2D Foreground/Anchor/MasterPanel/OnlineConnect").gameObject;

		_onlineLocalPlayerWidget = _transform.Find("2D Foreground/Anchor/MasterPanel/OnlineConnect/LocalPlayer").GetComponent<UIOnlinePlayerStatsWidget>();

		_onlineOpponentPlayerWidget = _transform.Find("2D Foreground/Anchor/MasterPanel/OnlineConnect/NetworkPlayer").GetComponent<UIOnlinePlayerStatsWidget>();

		_onlineTitleWidget = _transform.Find("2D Foreground/Anchor/MasterPanel/OnlineConnect/Anchor_Top/Title/Title").GetComponent<UILabel>();
	}

	private void Yield_InitializeOnlineMatchMaking()
	{

		Hide(_goOnlineScreen);
	}

	protected void OnlineToDestination()
	{
		NetworkManager.CancelNetworkEvents();

		_camera3D.TargetDestination();
		PrepareDestination();
		Hide(_goOnlineScreen);
		Show(_goDestination);
	}

	private void InitializeOnlineAgreement()
	{
		_goOnlineAgreement = _transform.Find("2D Foreground/Anchor/MasterPanel/OnlineAgreement").gameObject;
		_goOnlineMoreGP = _transform.Find("2D Foreground/Anchor/MasterPanel/OnlineAgreement/GetMoreGP").gameObject;
		_goOnlinePlayButton = _transform.Find("2D Foreground/Anchor/MasterPanel/OnlineAgreement/PlayButton").gameObject;

		_onlineAgreementDescription = _transform.Find("2D Foreground/Anchor/MasterPanel/OnlineAgreement/Description").GetComponent<UILabel>();
		_onlineAgreementDescription.text = string.Format(ONLINE_AGREEMENT_DESCRIPTION,
			PlayerPrefs.GetInt(GameEngine.ONLINE_VS_COST_KEY, 250),
			PlayerPrefs.GetInt(GameEngine.ONLINE_VS_REWARD_KEY, 450));
	}

	private void Yield_InitializeOnlineAgreement()
	{

		Hide(_goOnlineAgreement);
	}

	protected void OnlineAgreementToDestination()
	{
		_camera3D.TargetDestination();
		Hide(_goOnlineAgreement);
		PrepareDestination();
		Show(_goDestination);
		Show(_goCommonBack);
	}

	protected void OnlineAgreementToMainMenu()
	{
		GameEngine.IsOnline = false;
		_camera3D.TargetMain();
		Hide(_goOnlineAgreement);
		Show_MainMenu();
	}

	protected void OnlineAgreementToShopGold()
	{
		_camera3D.TargetShop();
		Hide(_goOnlineAgreement);
		Show_ShopGold();
	}

	#region ConfirmTutorial

	protected void InitializeConfirmTutorial()
	{
		_goConfirmTutorial = _transform.Find("2D Foreground/Anchor/OverlayPanel/ConfirmTutorial").gameObject;
	}

	private void Yield_InitializeConfirmTutorial()
	{
		Hide(_goConfirmTutorial);
		Hide(_goConfirmTutorial);
	}

	protected void Show_ConfirmTutorial()
	{
		Show(_goConfirmTutorial);
	}

	protected void Hide_ConfirmTutorial()
	{
		Hide(_goConfirmTutorial);
		Show_MainMenu();
	}

	#endregion

	#region ConfirmPrivacyPolicy

	protected void InitializeConfirmPrivacyPolicy()
	{
		_goConfirmPrivacyPolicy = _transform.Find("2D Foreground/Anchor/OverlayPanel/ConfirmPrivacyPolicy").gameObject;
	}

	private void Yield_InitializeConfirmPrivacyPolicy()
	{
		Hide(_goConfirmPrivacyPolicy);
	}

	protected void Show_ConfirmPrivacyPolicy()
	{
		Show(_goConfirmPrivacyPolicy);
	}

	protected void Hide_ConfirmPrivacyPolicy()
	{
		Hide(_goConfirmPrivacyPolicy);
	}

	#endregion

	// Re-enables all customization buttons, then disables those of the inactive groups.
	protected void HandleInactiveAccessoryGroups(string[] inactiveGroups)
	{
		ReActivateAllCustomizationButtons();
		for (int i = 0, n = inactiveGroups.Length; i < n; ++i)
		{
			if (_customizationMapping.ContainsKey(inactiveGroups[i]))
			{
				_customizationMapping[inactiveGroups[i]].SetActive(false);
			}
		}
	}

	protected void ReActivateAllCustomizationButtons()
	{
		foreach (System.Collections.Generic.KeyValuePair<string, UIFadableButton> item in _customizationMapping)
		{
			item.Value.SetActive(true);
		}
	}

	#region BallHop_Reward

	private void InitializeBallHopReward()
	{
		_goBallHop_Reward = _transform.Find("2D Foreground/Anchor/OverlayPanel/BallHop_Reward").gameObject;
	}

	private void Yield_InitializeBallHopReward()
	{
		Hide(_goBallHop_Reward);
	}

	protected void Show_BallHopReward()
	{
		Show(_goBallHop_Reward);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		Show(_goCommonOverlayBackingMedium);

		SetCloseDelegate("Hide_BallHopReward");
	}

	public void Hide_BallHopReward()
	{
		Hide(_goBallHop_Reward);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingMedium);
	}


	#endregion

	#region _goBallHopAE_Reward
	private void InitializeBallHopAEReward()
	{
		_goBallHopAE_Reward = _transform.Find("2D Foreground/Anchor/OverlayPanel/BallHopAE_Reward").gameObject;
	}

	private void Yield_InitializeBallHopAEReward()
	{
		Hide(_goBallHopAE_Reward);
	}

	protected void Show_BallHopAEReward()
	{
		Show(_goBallHopAE_Reward);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		Show(_goCommonOverlayBackingMedium);

		SetCloseDelegate("Hide_BallHopAEReward");
	}

	public void Hide_BallHopAEReward()
	{
		Hide(_goBallHopAE_Reward);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingMedium);
	}

	#endregion

	#region _goBHB_BHAE_Reward
	private void InitializeBHB_BHAEReward()
	{
		_goBHB_BHAE_Reward = _transform.Find("2D Foreground/Anchor/OverlayPanel/BHB_BHAE_Reward").gameObject;
	}

	private void Yield_InitializeBHB_BHAEReward()
	{
		Hide(_goBHB_BHAE_Reward);
	}

	protected void Show_BHB_BHAEReward()
	{
		Show(_goBHB_BHAE_Reward);
		Show(_goCommonOverlayTintBlocker);
		Show(_goCommonOverlayTitleBacking);
		Show(_goCommonOverlayClose);
		Show(_goCommonOverlayBackingMedium);

		SetCloseDelegate("Hide_BHB_BHAEReward");
	}

	public void Hide_BHB_BHAEReward()
	{
		Hide(_goBHB_BHAE_Reward);
		Hide(_goCommonOverlayTintBlocker);
		Hide(_goCommonOverlayTitleBacking);
		Hide(_goCommonOverlayClose);
		Hide(_goCommonOverlayBackingMedium);
	}


	#endregion

	public void Reset_AspectRatio()
	{
		//FE - Reset resolution to the original FE resolution. 
#if !UNITY_WP8
		GetComponentInChildren<UIRoot>().manualHeight = GetModifiedAspectRatio();
#endif
	}
	#region Social Rewards

	public void InitializeGooglePlusConfirm()
	{
		_googleplusconfirm = _transform.Find("2D Foreground/Anchor/OverlayPanel/ConfirmGooglePlus").gameObject;
	}

	public void Yield_InitializeGooglePlusConfirm()
	{
		Hide(_googleplusconfirm);
	}

	public void onClick_GooglePlusBtn()
	{
		SFXManager.instance.Select();
		Show(_googleplusconfirm);
		Hide(_goRemoveAds);
	}

	public void Hide_GooglePlusConfirm()
	{
		Hide(_googleplusconfirm);
		showRemoveAds();
	}

	public void onClick_GooglePlusConfirm()
	{
		SFXManager.instance.Select();
		Analytics.TrackEvent("Google Plus One", "Click");
		PlayerPrefs.SetInt(GameEngine.GOOGLE_PLUS_KEY, YES);
		NativeUtilities.GooglePlusOne();
		showRemoveAds();
		Hide_GooglePlusConfirm();
	}

	public void GooglePlus_ActionComplete()
	{
		Update_Ratings_GooglePlus();
	}

	public void InitializeRatingsConfirm()
	{
		_ratingsConfirm = _transform.Find("2D Foreground/Anchor/OverlayPanel/ConfirmRatings").gameObject;
	}

	public void Yield_InitializeRatingsConfirm()
	{
		Hide(_ratingsConfirm);
	}

	public void Hide_RatingsConfirm()
	{
		Hide(_ratingsConfirm);
		showRemoveAds();
	}

	public void OnClick_Ratings()
	{
		SFXManager.instance.Select();
		GameEngine.instance.currentReward = GameEngine.SOCIAL_REWARDS.NONE;
		Show(_ratingsConfirm);
		Hide(_goRemoveAds);
	}

	public void onClick_RatingsConfirm()
	{
		SFXManager.instance.Select();
		NativeUtilities.RateGame(true);
		showRemoveAds();
		Hide_RatingsConfirm();
		PlayerPrefs.SetInt(GameEngine.RATE_GAME_KEY, YES);
		PlayerPrefs.SetString(GameEngine.VERSION_KEY, GameEngine.APP_VERSION);
		Analytics.TrackEvent("Ratings", "Click", "Rewarded");
		GameEngine.instance.currentReward = GameEngine.SOCIAL_REWARDS.RATE_GAME;
	}

	public void Ratings_ActionsComplete()
	{
		Update_Ratings_GooglePlus();
	}

	public void Update_Ratings_GooglePlus()
	{
		if (PlayerPrefs.GetInt(GameEngine.RATE_GAME_REWARD) != NO &&
			(PlayerPrefs.GetInt(GameEngine.RATE_GAME_KEY) == NO ||
			!PlayerPrefs.GetString(GameEngine.VERSION_KEY).Equals(GameEngine.APP_VERSION)) &&
			PlayerPrefs.GetInt(GameEngine.RATE_GAME_REWARD_NUMGAMES) <= SaveLoadManager.instance.gamesPlayed)
		{
			_ratings_reward_label.text = "+" + PlayerPrefs.GetInt(GameEngine.RATE_GAME_REWARD) + " GP";
			_ratings_reward_bg.width = _ratings_reward_label.width - 45;
		}
		else
		{
			Hide(_ratings_reward_label.gameObject);
			Hide(_ratings_reward_bg.gameObject);
		}

		if (PlayerPrefs.GetInt(GameEngine.GOOGLE_PLUS_REWARD) != NO &&
			PlayerPrefs.GetInt(GameEngine.GOOGLE_PLUS_KEY) == NO &&
			PlayerPrefs.GetInt(GameEngine.RATE_GAME_REWARD_NUMGAMES) <= SaveLoadManager.instance.gamesPlayed)
		{
			_googlePlus_reward_label.text = "+" + PlayerPrefs.GetInt(GameEngine.GOOGLE_PLUS_REWARD) + " GP";
			_googlePlus_reward_bg.width = _googlePlus_reward_label.width - 45;
		}
		else
		{
			Hide(_googlePlus_reward_label.gameObject);
			Hide(_googlePlus_reward_bg.gameObject);
		}

		_googlePlusBtn.SetActive(PlayerPrefs.GetInt(GameEngine.GOOGLE_PLUS_KEY) == NO);
		_ratingsBtn.SetActive(PlayerPrefs.GetInt(GameEngine.RATE_GAME_KEY) == NO || !PlayerPrefs.GetString(GameEngine.VERSION_KEY).Equals(GameEngine.APP_VERSION));

		if (!_googlePlusBtn.activeSelf)
		{
			Transform ratingsBtnTransform = _ratingsBtn.transform;
			ratingsBtnTransform.localPosition = new Vector3(ratingsBtnTransform.localPosition.x, 
				_googlePlusBtn.transform.localPosition.y, ratingsBtnTransform.localPosition.z);
		}
	}
	#endregion

	#endregion
}
