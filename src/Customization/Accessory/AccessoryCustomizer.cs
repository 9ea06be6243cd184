/*
 * Keeps a single customizer that loads one character's base and customization models from
 * Resources, reads that character's XML to build accessory entries, and lets the UI cycle through
 * characters, accessory groups, geometry and materials. Init reads the character list and builds a
 * catalogue of accessory data from every character's XML, keyed by concatenated id.
 * LoadCharacterResources then instantiates the models and fills the per-character lists, and
 * SelectSaved restores the saved choice from SaveLoadManager. Worn pieces live in
 * _selectedAccessories, and pieces hidden by another piece's override categories are parked in
 * _usedAccessories until shown again. ApplyChanges saves, clones the base model into a persistent
 * runtime player, copies the worn meshes onto its bones and then unloads the customization models.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Lives on its own GameObject created by the instance getter; most per-character state below is
/// rebuilt by LoadCharacterResources and torn down by UnloadCharacterResourcesHelper, so selection
/// calls expect Init, LoadCharacterResources and SelectSaved to have run first.
/// </summary>
public class AccessoryCustomizer : MonoBehaviour
{
	//====================
	// avatar info to copy
	
	Avatar _avatar;
	
	/// <summary>
	/// Label materials are taken from the label renderers' shared materials while
	/// FillAccesorySubData walks the XML, then handed to the JerseyCustomizer at the end of
	/// LoadCharacterResources.
	/// </summary>
	Material _playerNameLabelMaterial;
	Material _teamNameLabelMaterial;
	Material _numberLabelMaterial;
	
	//====================
	// JerseyData

	public JerseyCustomizer labelCustomizer { get { return _labelCustomizer; } }
	
	/// <summary>
	/// Both the player data and the label customizer receive the uppercased text, so setting
	/// "smith" makes the getter return "SMITH".
	/// </summary>
	public string playerName { 
		get { return _playerData.playerName; } 
		set {
			_playerData.playerName = value.ToUpper();		
			_labelCustomizer.playerName = value.ToUpper();
		} 
	}
	
	public string teamName {
		get { return _teamName; }
		set {
			_teamName = value.ToUpper();
			_labelCustomizer.teamName = _teamName.ToUpper();
		}
	}
	
	/// <summary>
	/// Only text that int.TryParse accepts, or an empty string, is stored; "12" and "-5" are
	/// accepted, "1a" is ignored and the previous number stays.
	/// </summary>
	public string playerNumber {
		get { return _playerNumber; }
		set {
			int number;
			if(int.TryParse(value, out number) || value.Length == 0) {
				_playerNumber = value;
				_labelCustomizer.playerNumber = _playerNumber;
			}
		}
	}
	
	//=====================
	// model reference
	
	TextAsset _customizeText;
	/// <summary>
	/// The animated body shown in the customizer; it is the ball's parent while customizing and the
	/// template cloned into the runtime player by ApplyChanges.
	/// </summary>
	GameObject _baseGeoPrefab = null;
	/// <summary>
	/// Holds every accessory mesh for the character; FillAccessoryData finds each piece by its XML
	/// node path under this object.
	/// </summary>
	GameObject _accessoryGeoPrefab;
	/// <summary>
	/// The finished player built by ApplyChanges; it is marked DontDestroyOnLoad and receives
	/// copies of the worn meshes.
	/// </summary>
	GameObject _runtimePlayerPrefab;
	/// <summary>
	/// Re-parented to a hand bone by SetBallHanded, so it has to be detached before the model
	/// holding it is destroyed.
	/// </summary>
	GameObject _ballObj;
	
	/// <summary>
	/// Each animator that exists gets the same AnimState integer and Side float, so the three
	/// models stay in step.
	/// </summary>
	Animator _baseGeoAnimator;
	Animator _accessoryGeoAnimator;
	Animator _runtimePlayerAnimator;
	
	RotatePlayerControl _baseGeoRotateControl;
	RotatePlayerControl _accessoryGeoRotateControl;
	RotatePlayerControl _runtimePlayerRotateControl;
	

	string _teamName = "Renown";
	/// <summary>
	/// Either "left" or "right"; it is spliced into the hand bone path, so any other value makes
	/// the bone lookup fail.
	/// </summary>
	string _handed = "right";
	string _playerNumber = "77";
	RuntimeAnimatorController _rac;
	/// <summary>
	/// -1 matches no ANIM_STATE member, so the first assignment to animState always counts as a
	/// change and reaches the animators.
	/// </summary>
	int _animState = -1;

	/// <summary>
	/// Values are cast to int and written to the AnimState animator parameter, so their order must
	/// match the controller's states.
	/// </summary>
	public enum ANIM_STATE {
		IDLE_MENU, //0	
		IDLE_CUSTOMIZATION, //1
		HOLDING_BALL, //2	
		SHOOTING //3
	}
		
	public enum SIDE {
		SIDE_NONE,
		SIDE_LEFT,
		SIDE_RIGHT
	}

	public RuntimeAnimatorController animController {
		get { return _rac; }
		set { _rac = value; }
	}
	
	/// <summary>
	/// Acts only on a change; SIDE_LEFT maps to "left" and both SIDE_RIGHT and SIDE_NONE map to
	/// "right". The ball is re-parented under the base model, so that model must already be loaded.
	/// </summary>
	public SIDE shotHand {
		get { return _shotHand;	}
		set
		{
			if (_shotHand != value) {
				_shotHand = value;
				string animHand = _shotHand == SIDE.SIDE_LEFT ? "left" : "right";
				SetBallHanded(animHand, true);
				SetShotHandAnimation();	
			}
		}
	}
	
	/// <summary>
	/// Starts at SIDE_NONE so the first LEFT or RIGHT assignment from SelectSaved counts as a
	/// change and parents the ball.
	/// </summary>
	SIDE _shotHand = SIDE.SIDE_NONE;
	
	
	//=======

	List<string[]> _availableCharacters;
	long _earnedXP = 0;
	/// <summary>
	/// Index into _availableCharacters, where entry [0] is the character name used for resource
	/// paths and save keys and [1] is the XML resource name.
	/// </summary>
	int _selectedCharIndex = 0;
	bool _characterLocked = false;

	public long earnedXP {
		get { return _earnedXP; }
		set { _earnedXP = value; }
	}

	public GameObject playerPrefab {
		get { return _runtimePlayerPrefab; }
	}
	
	public RotatePlayerControl baseGeoRotateControl {
		get { return _baseGeoRotateControl; }
	}
	
	public RotatePlayerControl accessoryGeoRotateControl {
		get { return _accessoryGeoRotateControl; }
	}
	
	public RotatePlayerControl playerRotateControl {
		get { return _runtimePlayerRotateControl; }
	}

	public Vector3 localEulerAngles
	{
		get { return this.transform.localEulerAngles; }
		set { this.transform.localEulerAngles = value; }
	}
	
	/// <summary>
	/// Animation state of accessory and character
	/// </summary>
	public ANIM_STATE animState {
		// Before the first assignment this casts -1, which is not a named state.
		get { return (ANIM_STATE)_animState; }
		set {
			// Skips the animator calls when the state is unchanged; the ball is re-aligned
			// afterwards because SetBallRotation picks its angles from the state.
			if(_animState != (int)value) {
				_animState = (int)value;
				if(_baseGeoAnimator != null) {
					_baseGeoAnimator.SetInteger("AnimState", _animState);
				}
				
				if(_accessoryGeoAnimator != null) {
					_accessoryGeoAnimator.SetInteger("AnimState", _animState);
				}
				
				if(_runtimePlayerAnimator != null) {
					_runtimePlayerAnimator.SetInteger("AnimState", _animState);
				}
				
				if(_ballObj != null) {
					SetBallRotation();
				}
			}
		}
	}
	
	public SIDE selectedSide
	{
		get
		{
			return _selectedSide;
		}
	}
	
	
	public string[] customizationAreas 
	{
		get
		{
			// Returns a copy, so callers cannot change the area list through it.
			return _customizationAreas.ToArray();
		}
	}

	/// <summary>
	/// The piece being edited in the current group and side; null when nothing is worn there.
	/// </summary>
	AccessoryData _selectedGroupPart;
	/// <summary>
	/// Snapshot taken by SelectSaved or SelectDefault; HandleLockedSelection restores from it when
	/// a locked preview is dropped.
	/// </summary>
	AccessoryData[] _savedAccessories;

	/// <summary>
	/// Candidates for the current group and side, rebuilt by SelectGroup; next and previous
	/// geometry walk through this list.
	/// </summary>
	AccessoryList _selectedSet;
	
	/// <summary>
	/// Catalogue of accessory and material entries from every character's XML, keyed by
	/// concatenated id; the first entry for an id wins.
	/// </summary>
	Dictionary<string, AccessoryXMLData> _accessoryXMLData;
	/// <summary>
	/// Keyed by bundle id and filled only for entries whose friend requirement is above zero; the
	/// first entry per bundle wins.
	/// </summary>
	Dictionary<string, AccessoryXMLData> _socialRewardAccessories;

	/// <summary>
	/// Pieces currently worn, enabled and saved by SaveCurrent.
	/// </summary>
	AccessoryList _selectedAccessories;	
	/// <summary>
	/// Entries marked default="true" in the XML, either on the accessory node or on one of its
	/// material children.
	/// </summary>
	AccessoryList _defaultAccessories;
	/// <summary>
	/// Entries marked minimum="true"; GetMinimumAccessoryForBodyPart uses them so a body part is
	/// not left bare when its piece is removed.
	/// </summary>
	AccessoryList _minimumAccessories;
	/// <summary>
	/// Every accessory entry for the loaded character.
	/// </summary>
	AccessoryList _accessoryList;
	
	/// <summary>
	/// Worn pieces taken off because another piece lists their group in its override categories;
	/// ShowOverrideGeo puts them back.
	/// </summary>
	AccessoryList _usedAccessories;
	
	/// <summary>
	/// Lowercased categories in the order first seen in the XML; the index also works as a priority
	/// in HideSelectedAccessoriesInDifferentGroups.
	/// </summary>
	List<string> _customizationAreas;
	XmlDocument _xmlDoc;
	
	public string[] inactiveGroups
	{
		get 
		{
			// Concatenates the override categories of every worn piece, so a category named by two
			// pieces appears twice.
			List<string> inactive = new List<string>();
				
			for(int i = 0, length = _selectedAccessories.Count; i < length; ++i)
			{
				inactive.AddRange(_selectedAccessories[i].overrideCategories);
			}
				
			return inactive.ToArray();
		}
	}
	
	string _selectedBodyPart = string.Empty;
	string _selectedAccessoryGroup = string.Empty;
	/// <summary>
	/// -1 means no group is selected; LoadCharacterResources resets it to this.
	/// </summary>
	int _currentGroupIndex = -1;
	SIDE _selectedSide = SIDE.SIDE_LEFT;
	
	public bool initialized {
		get { return _initialized; }
	}

	bool _initialized = false;
	/// <summary>
	/// Static, and only OnDestroy sets it; once it is true the instance getter returns null instead
	/// of creating a new customizer.
	/// </summary>
	private static bool _isDestroyed = false;
	
	//pipeline camera
	Camera _playerCaptureCamera; 
	/// <summary>
	/// Created in Awake as ScriptableObject instances and released in OnDestroy.
	/// </summary>
	OnlinePlayerData _playerData;
	OnlinePlayerData _opponentData;
	
	public bool selectedPieceLocked
	{
		get 
		{
			// With nothing selected the getter reports unlocked and the setter does nothing.
			if (_selectedGroupPart != null) {
				return _selectedGroupPart.isLocked;	
			}
			return false;
		}
			
		set
		{
			if (_selectedGroupPart != null) {
				_selectedGroupPart.isLocked = value;
			}
		}
	}

	public int selectedPiecePrice
	{
		get
		{
			// Zero when nothing is selected.
			if (_selectedGroupPart != null) {
				return _selectedGroupPart.price;	
			}
			
			return 0;
		}
	}
	
	public bool selectingCharacter {
		get { return _selectingCharacter; }
		set {
			_selectingCharacter = value;
		}
	}
	
	bool _selectingCharacter = false;
	
	public bool characterLocked {
		get { return _characterLocked; }
		set {
			_characterLocked = value;
		}
	}
	
	public OnlinePlayerData playerData {
		get { return _playerData; }
	}
	
	public OnlinePlayerData opponentData {
		get { return _opponentData; }
	}

	/// <summary>
	/// Write-only; the texture goes to the _Cube property of whichever models exist and, through
	/// BallCustomizer, to the ball.
	/// </summary>
	public Texture environmentMap {
		set {
			_environmentMapTexture = value;
			UpdatePlayerEnvironmentMap();
			BallCustomizer.instance.UpdateBallEnvironmentMap(_environmentMapTexture);
		}
	}
	
	Texture _environmentMapTexture;
	
	static AccessoryCustomizer _instance = null;
	
	public static AccessoryCustomizer instance {
		get {
			// only create an AccessoryCustomizer if one doesn't already exist
			if(_instance == null && !_isDestroyed) {
				_instance = new GameObject("AccessoryCustomizer").AddComponent<AccessoryCustomizer>();
			}
			
			return _instance;
		}
	}

	// determines if the purchase can be made, according to VIP and infinite powerups
	public static bool PurchaseRequirementMet(object data) 
	{
		// A negative price on accessory or ball data is read as a requirement code; other types or
		// non-negative prices leave the requirement at NONE. The result is true when the owned
		// purchases satisfy that requirement, and any requirement value not listed below gives
		// false.
		SaveLoadManager sm = SaveLoadManager.instance;
		
		StoreKitAppSpecific.REQUIREMENT_ENUM req = StoreKitAppSpecific.REQUIREMENT_ENUM.NONE;
		
		if (data is AccessoryXMLData) {
			AccessoryXMLData axd = data as AccessoryXMLData;
			
			// The negative number is cast straight to the enum, so XML prices must use the enum's
			// underlying values.
			if (axd.price < 0) {
				req = (StoreKitAppSpecific.REQUIREMENT_ENUM)axd.price;	
			}
		}
		else if (data is BallXMLData) {
			BallXMLData bxd = data as BallXMLData;
			
			if (bxd.price < 0) {
				req = (StoreKitAppSpecific.REQUIREMENT_ENUM)bxd.price;	
			}
		}
		
		// && binds tighter than ||, so each line pairs one requirement with the purchases that
		// satisfy it; VIPPackage satisfies all four.
		return (req == StoreKitAppSpecific.REQUIREMENT_ENUM.NONE && (sm.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString()) || sm.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString())) ||
				req == StoreKitAppSpecific.REQUIREMENT_ENUM.UPGRADE_PACK && (sm.UnlockedRemoveAdsPurchase() || sm.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString())) ||
				req == StoreKitAppSpecific.REQUIREMENT_ENUM.INFINITE_POWERUPS && (sm.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.InfinitePowerups.ToString()) || sm.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString())) ||
				req == StoreKitAppSpecific.REQUIREMENT_ENUM.VIP_EXPERIENCE && sm.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.VIPPackage.ToString()));
	}

	public void Awake()
	{
		//create accessory customizer helpers
		_labelCustomizer = gameObject.AddComponent<JerseyCustomizer>();
		
		//pipeline camera
		GameObject captureCam = (GameObject)Instantiate(Resources.Load("UI/PlayerCaptureCamera"));
		// Parented here so it is destroyed with the customizer.
		captureCam.transform.parent = this.transform;
		_playerCaptureCamera = captureCam.camera;
		// Kept disabled so it renders only when CapturePlayerImageHelper calls Render.
		_playerCaptureCamera.enabled = false;
		
		//player data
		_opponentData = ScriptableObject.CreateInstance<OnlinePlayerData>();
		_playerData = ScriptableObject.CreateInstance<OnlinePlayerData>();
	}

	JerseyCustomizer _labelCustomizer;
	
	public void Init()
	{
		// Loads saved player data before the character list is read.
		_playerData.LoadFromSaveManager();
		_playerData.platform = OnlinePlayerData.GetPlayerPlatformFromRuntimePlatform( Application.platform );
		
		if(_availableCharacters == null) {
			_availableCharacters = new List<string[]>();
		} 
		
		_availableCharacters.Clear();
		
		if(_usedAccessories == null) {
			_usedAccessories = new AccessoryList();
		}
		
		_usedAccessories.Clear();
		
		TextAsset _charListText = Resources.Load("Characters/CharacterList") as TextAsset;
		
		// The list is comma-separated "name:xml" pairs, so "Alpha:AlphaXml,Beta:BetaXml" gives two
		// entries, each a two-element array. Nothing is trimmed, so spaces around separators stay
		// in the names.
		string[] splitList = _charListText.text.Split(new char[]{','});
		for(int i = 0; i < splitList.Length; i++) {
			_availableCharacters.Add(splitList[i].Split(new char[]{':'}));
		}
		
		// The catalogue fill that follows needs the character list, because it loads every
		// character's XML.
		_selectedCharIndex = 0;
		
		// fill the full accessory list
		FillFullAccessoryList();
	}
	
	/// <summary>
	/// Destroys the accessory customizer, so it can be recreated
	/// </summary>
    public void OnDestroy()
    {
		//dispose of data
		_playerData.Destroy();
		_opponentData.Destroy();
		
		// Frees the accessory entries and both customization models and unloads unused assets; the
		// runtime player is removed with DestroyImmediate so it is gone within this call.
		UnloadCharacterResourcesInstant(true);
		if (_runtimePlayerPrefab != null) {
			DestroyImmediate(_runtimePlayerPrefab);
		}
        _runtimePlayerPrefab = null;

		// dispose dictionaries
		if(_accessoryXMLData != null) {
			_accessoryXMLData.Clear();
		}
		_accessoryXMLData = null;
		
		if(_socialRewardAccessories != null) {
			_socialRewardAccessories.Clear();
		}
		_socialRewardAccessories = null;
		
		if(_availableCharacters != null) {
			_availableCharacters.Clear();
		}
		_availableCharacters = null;
		
		if(_usedAccessories != null) {
			_usedAccessories.Clear();
		}
		_usedAccessories = null;		
		
        // nullify singleton
        _instance = null;

        // set flag
        _isDestroyed = true;
    }
	
	/// <summary>
	/// Counts catalogue entries from all characters, so Init must have run.
	/// </summary>
	public int GetAvailablePurchases()
	{
		int numAvailable = 0;
			
		foreach(AccessoryXMLData data in _accessoryXMLData.Values)
		{
			if(data.isValidPurchase)
			{
				numAvailable++;
			}
		}
		
		return numAvailable;
	}
	
	public void CapturePlayerImage()
	{
		StartCoroutine(CapturePlayerImageHelper());
	}
	
	IEnumerator CapturePlayerImageHelper()
	{
		// Waits two end-of-frame points before rendering the capture.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// The 32 is the depth-buffer bit count; the texture is CAPTURE_DIMENSIONS in size and is
		// released once copied into a Texture2D on the player data.
		RenderTexture renderTexture = new RenderTexture((int)OnlinePlayerData.CAPTURE_DIMENSIONS.x, (int)OnlinePlayerData.CAPTURE_DIMENSIONS.y, 32, RenderTextureFormat.ARGB32);
		_playerCaptureCamera.targetTexture = renderTexture;
		_playerCaptureCamera.Render();
		
		_playerData.playerCapture = RenderTextureExtensions.GetTexture2DFromRenderTexture(renderTexture);
		renderTexture.Release();
	}

	public void SelectLastUsed()
	{
		// If the saved name is not in the list the index keeps its value.
		string lastActive = SaveLoadManager.instance.currentCharacter;
			
		for(int i = 0; i < _availableCharacters.Count; i++)
		{
			if(_availableCharacters[i][0] == lastActive)
			{
				_selectedCharIndex = i;
				break;
			}
		}
		
		// Clamps to 0 when the index lies past the list, for example index 5 with three
		// characters.
		_selectedCharIndex = _selectedCharIndex >= _availableCharacters.Count ? 0 : _selectedCharIndex;
	}

	public void SelectNextCharacter()
	{
		// Wraps past the end, so with three characters index 2 goes to 0; with one character the
		// new index equals the old one and nothing happens.
		int newIndex = _selectedCharIndex + 1;
		newIndex = newIndex >= _availableCharacters.Count ? 0 : newIndex;
		
		if(_selectedCharIndex != newIndex)
		{
			//we need to remove the parent at this point! let be bygones be bygones
			_ballObj.transform.parent = null;
			
			// The ball has already been detached because its parent bone belongs to the base model
			// about to be destroyed. SaveCurrent must run before the unload, which nulls the lists
			// it reads; the new character loads in the current anim state, and SelectSaved then
			// restores its saved pieces.
			SaveCurrent();
			UnloadCharacterResourcesInstant(false);
			_selectedCharIndex = newIndex;
			LoadCharacterResources((ANIM_STATE)_animState);
			SelectSaved();
			Resources.UnloadUnusedAssets();			
		}
	}
	
	public void SelectPrevCharacter()
	{
		int newIndex = _selectedCharIndex - 1;
		// Wraps below zero, so index 0 goes to the last character.
		newIndex = newIndex < 0 ? _availableCharacters.Count - 1 : newIndex;
		
		if(_selectedCharIndex != newIndex)
		{
			//we need to remove the parent at this point! let be bygones be bygones
			_ballObj.transform.parent = null;
	
			SaveCurrent();
			UnloadCharacterResourcesInstant(false);
			_selectedCharIndex = newIndex;
			LoadCharacterResources((ANIM_STATE)_animState);
			SelectSaved();
			Resources.UnloadUnusedAssets();			
		}
	}

	public void ShowBall(bool show)
	{
		if (_ballObj != null) {
			_ballObj.SetActive(show);
		}
	}
	
	public void SetBallHanded(string handed, bool inCustomizer)
	{
		// true parents under the base model and false under the runtime player, so the chosen one
		// must exist.
		SetBallHanded(handed, inCustomizer ? _baseGeoPrefab.transform : _runtimePlayerPrefab.transform);
	}
	
	public void SetBallHanded(string handed, Transform parentTransform)
	{
		// Stored even when there is no ball, so a later InstantiateBallObject uses the same hand.
		_handed = handed;
		
		if(_ballObj != null) {
			// With handed "left" the path ends
			// ".../clavicle_left/arm_left/forearm_left/wrist_left/ball_snap_left"; if FindChild
			// returns null the ball becomes a root object.
			_ballObj.transform.parent = parentTransform.FindChild("reference/hips/spine_A/spine_B/spine_C/chest/clavicle_" + _handed + "/arm_" + _handed + "/forearm_" + _handed + "/wrist_" + _handed + "/ball_snap_" + _handed);
			SetBallRotation();
		}
	}
	
	public void SetBallRotation()
	{
		// The ball sits exactly on the snap bone; only its rotation varies.
		_ballObj.transform.localPosition = Vector3.zero;

		// Picks one of four tuned rotations, for left or right hand and for holding versus any
		// other state; SIDE_NONE uses the right-hand values.
		if(shotHand == SIDE.SIDE_LEFT) {
			if(animState == ANIM_STATE.HOLDING_BALL) {
				_ballObj.transform.localEulerAngles = GameTuningCommon.instance.feTuning.ballRotationCustomizationBallLeft;
			} else {
				_ballObj.transform.localEulerAngles = GameTuningCommon.instance.feTuning.ballRotationCustomizationLeft;
			}
		} else {
			if(animState == ANIM_STATE.HOLDING_BALL) {
				_ballObj.transform.localEulerAngles = GameTuningCommon.instance.feTuning.ballRotationCustomizationBallRight;
			} else {
				_ballObj.transform.localEulerAngles = GameTuningCommon.instance.feTuning.ballRotationCustomizationRight;
			}
		}
		
		// Reset after re-parenting so the ball keeps unit local scale under the bone.
		_ballObj.transform.localScale = Vector3.one;
	}
	
	public void InstantiateBallObject(UnityEngine.Object prefab, bool inCustomizer)
	{
		// Any previous ball is destroyed first, so only one exists.
		if(_ballObj != null) {
			Destroy(_ballObj);
			_ballObj = null;
		}
		
		_ballObj = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
		// Physics and collision are turned off so the ball simply follows the hand bone.
		_ballObj.rigidbody.useGravity = false;
		_ballObj.rigidbody.isKinematic = true;
		_ballObj.collider.enabled = false;
		_ballObj.SetLayerRecursively(LayerMask.NameToLayer("UI3D"));
		
		// Reuses the last hand, so the ball lands where the previous one was.
		SetBallHanded(_handed, inCustomizer);
		SetShotHandAnimation();		
	}
	
	void SetShotHandAnimation()
	{
		// Side is 0 for left and 1 for right or none, matching the hand choice in shotHand.
		float xShotHand = shotHand == SIDE.SIDE_LEFT ? 0.0f : 1.0f;
		
		if(_baseGeoAnimator != null) {
			_baseGeoAnimator.SetFloat("Side", xShotHand);
		}
		
		if(_accessoryGeoAnimator != null) {
			_accessoryGeoAnimator.SetFloat("Side", xShotHand);
		}
		
		if(_runtimePlayerAnimator != null) {
			_runtimePlayerAnimator.SetFloat("Side", xShotHand);
		}
	}	

	public void SetLayer(int layer)
	{
		if(_baseGeoPrefab != null) {
			_baseGeoPrefab.SetLayerRecursively(layer);
		}
		
		if(_accessoryGeoPrefab != null) {
			_accessoryGeoPrefab.SetLayerRecursively(layer);
		}

		if(_runtimePlayerPrefab != null) {
			_runtimePlayerPrefab.SetLayerRecursively(layer);
		}
		
		if(_ballObj != null) {
			_ballObj.SetLayerRecursively(layer);
		}
	}

	void CopyMeshData()
	{
		//we need to move geo into here
		Transform geoHolder = new GameObject("customization_GEO").transform;
		// The holder sits under the runtime player at its origin; the mesh copies below are placed
		// in it.
		geoHolder.parent = _runtimePlayerPrefab.transform;
		geoHolder.localPosition = Vector3.zero;
		geoHolder.localScale = Vector3.zero;
		geoHolder.localRotation = Quaternion.identity;
		
		for(int i = 0, length = _selectedAccessories.Count; i < length; ++i) 
		{
			// Skin cloth is switched off around each copy and switched back on afterwards;
			// CopyMeshes receives the runtime player, whose bones the copies are bound to.
			_selectedAccessories[i].enableSkinCloth = false;
			_selectedAccessories[i].CopyMeshes(_runtimePlayerPrefab, geoHolder);
			_selectedAccessories[i].enableSkinCloth = true;
		}
	}	
	
	public bool UseMirror() {
		// False for an empty candidate set; otherwise true when the first candidate belongs to a
		// side.
		return _selectedSet.Count > 0 && _selectedSet[0].side != SIDE.SIDE_NONE;
	}
	
	public SIDE SelectSide(SIDE side)
	{
		if (_selectedSide != side) {
			// Locked previews are resolved for the old side before it changes; the group is then
			// rebuilt with force so the candidates match the new side. _currentGroupIndex must
			// point at a valid area.
			HandleLockedSelection();
			_selectedSide = side;
			SelectGroup(_customizationAreas[_currentGroupIndex].ToLower(), true);	
		}
		return _selectedSide;
	}
	
	public void UnlockSelectedAccessory()
	{
		if (_selectedGroupPart != null) {
			// Goes through UnlockAccessoryByID, so the whole bundle is unlocked when the piece
			// belongs to one.
			UnlockAccessoryByID(_selectedGroupPart.selectedID);	
		}
	}
	
	public string GetSelectedAccessoryID()
	{
		string selectedAccessoryID = null;
		
		if(_selectedGroupPart != null) {
			selectedAccessoryID = _selectedGroupPart.selectedID;
		}
		
		return selectedAccessoryID;
	}
	
	public string GetSelectedAccessoryName()
	{
		string selectedAccessoryName = null;
		
		if(_selectedGroupPart != null) {
			selectedAccessoryName = _selectedGroupPart.selectedName;
		}
		
		return selectedAccessoryName;
	}
	
	public void UnlockAccessoryByID(string id)
	{
		// An id with a catalogue bundle id unlocks every piece in that bundle on the loaded
		// character; an unknown id gives an empty bundle id and unlocks by id alone. Only the
		// in-memory entries change here, not the save.
		string bundleID = GetXMLBundleIDFromID(id);
		if(bundleID.Length > 0) {
			for(int i = 0, length = _accessoryList.Count; i < length; ++i) {
				_accessoryList[i].UnlockAccessoryByBundleID(bundleID);
			}
		} else {
			for(int i = 0, length = _accessoryList.Count; i < length; ++i) {
				_accessoryList[i].UnlockAccessoryByID(id);
			}
		}
	}
	
	public void LockAccessoryByID(string id)
	{
		// Same lookup as UnlockAccessoryByID, locking instead of unlocking.
		string bundleID = GetXMLBundleIDFromID(id);
		if(bundleID.Length > 0) {
			for(int i = 0, length = _accessoryList.Count; i < length; ++i) {
				_accessoryList[i].LockAccessoryByBundleID(bundleID);
			}
		} else {
			for(int i = 0, length = _accessoryList.Count; i < length; ++i) {
				_accessoryList[i].LockAccessoryByID(id);
			}
		}
	}
	
	public string SelectAccessoryGroupByString(string groupName)
	{
		return SelectAccessoryGroupByString(groupName, _selectedSide);
	}
	
	public string SelectAccessoryGroupByString(string groupName, SIDE side)
	{
		_selectedSide = side;
		_selectingCharacter = false;
		
		// Areas are stored lowercased, so the name is lowercased before the search.
		groupName = groupName.ToLower();
		
		int numCustomizations = _customizationAreas.Count;
		
		// If no area matches, the loop ends with the index equal to the area count.
		for(_currentGroupIndex = 0; _currentGroupIndex < numCustomizations; _currentGroupIndex++)
		{
			if(_customizationAreas[_currentGroupIndex] == groupName) {
				break;
			}
		}

		SelectGroup(groupName, true);
		// Lock handling runs after the new group is selected, so it looks at that group's worn
		// piece.
		HandleLockedSelection();
		
		return groupName;
	}
	
	public string SelectAccessoryGroupByIndex(int index)
	{
		string groupName = string.Empty;
		
		// Only a valid index different from the current one yields a name; the same index or an
		// out-of-range index leaves the name empty, so SelectGroup builds an empty candidate set
		// and no group is active. An out-of-range index is still stored.
		if(index >= 0 && index < _customizationAreas.Count) {
			if(index != _currentGroupIndex) {
				_currentGroupIndex = index;
				groupName = _customizationAreas[_currentGroupIndex];
			}
		} else {
			_currentGroupIndex = index;
		}
		
		SelectGroup(groupName.ToLower(), true);
		HandleLockedSelection();
		
		return groupName;
	}
	
	public string SelectNextAccessoryGroup()
	{
		_currentGroupIndex++;
		
		// With three areas, index 2 wraps to 0, and -1 moves to 0.
		_currentGroupIndex = _currentGroupIndex >= _customizationAreas.Count ? 0 : _currentGroupIndex;
		
		string groupName = _customizationAreas[_currentGroupIndex];
		// Not forced, so stepping onto the group already selected does not rebuild it.
		SelectGroup(groupName.ToLower(), false);
		return groupName;
	}
	
	public string SelectPreviousAccessoryGroup()
	{
		_currentGroupIndex--;
		
		// Index 0 and -1 both move to the last area.
		_currentGroupIndex = _currentGroupIndex < 0 ? _customizationAreas.Count - 1 : _currentGroupIndex;
		
		string groupName = _customizationAreas[_currentGroupIndex];
		SelectGroup(groupName.ToLower(), false);
		return groupName;	
	}
	
	void SelectGroup(string accessGroup, bool forceSelect)
	{
		if(accessGroup != _selectedAccessoryGroup || forceSelect) {
			// Worn pieces parked by the previous group's override categories are brought back
			// before the group changes.
			ShowOverrideGeo(_selectedAccessoryGroup);
			_selectedAccessoryGroup = accessGroup;
			_selectedSet.Clear();
			
			int numAccessories = _accessoryList.Count;
			
			for(int i = 0; i < numAccessories; i++)	
			{
				// Candidates have the group's category and either no side, the selected side, or
				// the left side when the whole body (SIDE_NONE) is selected. With SIDE_RIGHT,
				// entries marked NONE and RIGHT qualify; with SIDE_NONE, entries marked NONE and
				// LEFT do.
				if(_accessoryList[i].accessoryGroup == _selectedAccessoryGroup) {
					if(_accessoryList[i].side == SIDE.SIDE_NONE || 
						_accessoryList[i].side == _selectedSide || 
						_accessoryList[i].side == SIDE.SIDE_LEFT && _selectedSide == SIDE.SIDE_NONE)
					{
						_selectedSet.Add(_accessoryList[i]);
					}
				}
			}
			
			// The body part comes from the first candidate; empty when there are none.
			_selectedBodyPart = _selectedSet.Count > 0 ? _selectedSet[0].bodyPart : string.Empty;
			
			_selectedGroupPart = null;
			
			// check if piece already exists in the selected accessories list
			numAccessories = _selectedAccessories.Count;
			// Finds the worn piece for this group and side, with a left piece standing in for the
			// whole body, and disables lower-priority pieces on its body part.
			for(int i=0; i < numAccessories; i++) {
				if(_selectedAccessories[i].accessoryGroup == _selectedAccessoryGroup) {
					if(_selectedAccessories[i].side == _selectedSide) {
						_selectedGroupPart = _selectedAccessories[i];	
					} else if (_selectedSide == SIDE.SIDE_NONE && _selectedAccessories[i].side == SIDE.SIDE_LEFT) {
						_selectedGroupPart = _selectedAccessories[i];						
					}

					HideSelectedAccessoriesInDifferentGroups(_selectedGroupPart);
				}
			}
		}
	}
	
	public void SelectNextAccessory()
	{
		// In character mode the arrows change character instead of accessory.
		if(_selectingCharacter) {
			SelectNextCharacter();
		} else {
			// The material steps first; only when the piece has no next material, or nothing is
			// worn, does the geometry move, starting on its first material. Piece A with two
			// materials then piece B goes A/0, A/1, B/0.
			if(_selectedGroupPart == null || !_selectedGroupPart.SelectNextMaterial()) {
				SelectNextGeo();
				
				if(_selectedGroupPart != null) {
					_selectedGroupPart.SelectFirstMaterial();
				}
			}
	
			//handle mirroring
			HandleMirroredAccessory();
		}
	}
	
	public void SelectPrevAccessory()
	{
		if(_selectingCharacter) {
			SelectPrevCharacter();
		} else {
			// Backwards mirrors the forward order and lands on the new piece's last material.
			if(_selectedGroupPart == null || !_selectedGroupPart.SelectPrevMaterial()) {
				SelectPrevGeo();
				
				if(_selectedGroupPart != null) {
					_selectedGroupPart.SelectLastMaterial();	
				}

			}
			//handle mirroring
			HandleMirroredAccessory();
		}		
	}

	void HandleMirroredAccessory()
	{
		// Only in whole-body mode: the right-side piece of this group is taken off, then the first
		// unworn entry that accepts EnableRenderFromAccessoryGroup for the current body part and
		// selected id is worn. Each loop breaks after one change, so at most one piece goes and
		// one comes.
		if(_selectedGroupPart != null && _selectedSide == SIDE.SIDE_NONE) {		
			for(int i = 0, length = _selectedAccessories.Count; i < length; ++i) {
				AccessoryData part = _selectedAccessories[i];
				if(part.side == SIDE.SIDE_RIGHT && part.accessoryGroup == _selectedGroupPart.accessoryGroup) {
					part.enable = false;
					_selectedAccessories.Remove(part);
					break;
				}
			}
			
			for(int i = 0, length = _accessoryList.Count; i < length; ++i) {
				AccessoryData part = _accessoryList[i];
				if(!_selectedAccessories.Contains(part) && part.EnableRenderFromAccessoryGroup(true, _selectedBodyPart, _selectedGroupPart.selectedID)) {
					_selectedAccessories.Add(part);
					break;
				}
			}
		}
	}
	
	void SelectNextGeo()
	{
		AccessoryData prevSelectedAccessory;
		int currentIndex;
		
		// Returns early when the group has no candidates.
		if(!SelectGeoHelper(1, out currentIndex, out prevSelectedAccessory)) return;
		
		// The helper returns the old piece's index, or the count when it wasn't found. In a set of
		// three: none goes to 0, 0 to 1, 1 to 2, and 2 to the minimum handling, which can leave
		// the slot empty.
		if (currentIndex >= _selectedSet.Count) {
			//we are at index -1
			_selectedGroupPart = _selectedSet[0];
		} else if (currentIndex < _selectedSet.Count - 1) {
			_selectedGroupPart = _selectedSet[++currentIndex];
		} else {
			// we are the last piece, disable and go to next accessory from the body part
			HandleMinimumSelection(prevSelectedAccessory, 1);
		}
		
		HandleNewlySelectedGeo();
	}
	
	void SelectPrevGeo()
	{
		AccessoryData prevSelectedAccessory;
		int currentIndex;

		if(!SelectGeoHelper(-1, out currentIndex, out prevSelectedAccessory)) return;
		
		// The backward search returns -1 when the old piece wasn't found, so nothing selected goes
		// to the last candidate.
		if(currentIndex < 0) {
			_selectedGroupPart = _selectedSet[_selectedSet.Count - 1];						
		} else if(currentIndex > 0) {
			_selectedGroupPart = _selectedSet[--currentIndex];											
		} else {
			// we are the first piece, go to the last accessory from the body part
			HandleMinimumSelection(prevSelectedAccessory, -1);
		}
		
		HandleNewlySelectedGeo();
	}

	bool SelectGeoHelper(int direction, out int index, out AccessoryData prevSelectedAccessory)
	{
		// The previous piece stays in _selectedGroupPart while its index is searched below.
		prevSelectedAccessory = _selectedGroupPart;
		index = 0;
		
		// handle if there are are no parts sent through (means we're not selecting a valid accessory group)
		// this should refrain from getting called in the first place
		if(_selectedSet.Count == 0) {
			_selectedGroupPart = null;
			return false;
		}
		
		// we've previously selected an accessory, disable it
		if(prevSelectedAccessory != null && _selectedSet.Contains(prevSelectedAccessory)) {
			prevSelectedAccessory.enable = false;
			_selectedAccessories.Remove(prevSelectedAccessory);
		} else if(_selectedSide == SIDE.SIDE_NONE) {
			// we've previously selected whole body accessory, disable it
			for(int i = 0, length = _selectedAccessories.Count; i < length; ++i) {
				if(_selectedAccessories[i].side == SIDE.SIDE_LEFT && _selectedAccessories[i].bodyPart.Equals(_selectedBodyPart))
				{
					// Each removal breaks straight away, so the cached length never runs past the
					// shortened list.
					_selectedAccessories[i].enable = false;
					_selectedAccessories.Remove(_selectedAccessories[i]);
					break;
				}
			}
		}
		
		// remove the mirror geo
		if(_selectedSide == SIDE.SIDE_NONE) {
			// there's an empty selection
			for(int i = 0, length = _selectedAccessories.Count; i < length; ++i) {
				if(_selectedAccessories[i].side == SIDE.SIDE_RIGHT && _selectedAccessories[i].bodyPart.Equals(_selectedBodyPart))
				{
					_selectedAccessories[i].enable = false;
					_selectedAccessories.Remove(_selectedAccessories[i]);
					break;
				}
			}
		}
		
		// Forward searches from the front and ends at the count when nothing matches; backward
		// searches from the end and ends at -1.
		if(direction > 0) {
			int length = _selectedSet.Count;
			
			for(index = 0; index < length; index++)	{
				if(_selectedSet[index] == _selectedGroupPart) {
					break;
				}
			}
		} else if(direction < 0) {
			for(index = _selectedSet.Count - 1; index >= 0; index--) {
				if(_selectedSet[index] == _selectedGroupPart) {
					break;
				}
			}				
		}
		
		// we're going on the next/previous body part, determine which one of the accessory is a part of that new body part
		return true;
	}
	
	//need to handle on the edges of the accessory selection
	void HandleMinimumSelection(AccessoryData prevSelectedAccessory, int direction)
	{
		// Reached only when the previous piece was found in the set, so prevSelectedAccessory is
		// non-null here.
		_selectedGroupPart = null;
		AccessoryData prevMinimum = GetMinimumAccessoryForBodyPart(_selectedBodyPart, prevSelectedAccessory);
		// With no minimum needed the slot stays empty. A minimum in this group wraps to the first
		// or last candidate; one from another group is worn so the body part is covered, leaving
		// _selectedGroupPart null.
		if(prevMinimum != null) {	
			
			if(direction > 0) {
				if(prevMinimum.accessoryGroup == _selectedAccessoryGroup) {
					_selectedGroupPart = _selectedSet[0];
					_selectedGroupPart.SelectFirstMaterial();
				} else {
					_selectedAccessories.Add(prevMinimum);
					prevMinimum.enable = true;
				}				
			} else if(direction < 0) {
				if(prevMinimum.accessoryGroup == _selectedAccessoryGroup) {
					_selectedGroupPart = _selectedSet[_selectedSet.Count - 1];
					_selectedGroupPart.SelectLastMaterial();
				} else {
					_selectedAccessories.Add(prevMinimum);
					prevMinimum.enable = true;				
				}
			}
		}
	}
	
	void HandleNewlySelectedGeo()
	{
		// Pieces parked by other groups' overrides come back first; the new piece's overrides are
		// then applied.
		ShowOverrideGeo(_selectedAccessoryGroup);
		
		if(_selectedGroupPart != null) {
			// The new piece is worn, lower-priority pieces on its body part are disabled and its
			// override categories are parked.
			_selectedAccessories.Add(_selectedGroupPart);
			_selectedGroupPart.enable = true;
			// hide accessories that use the same body part
			HideSelectedAccessoriesInDifferentGroups(_selectedGroupPart);
			
			HideOverrideGeo(_selectedGroupPart.overrideCategories);
		} else {
			// With nothing selected, every worn piece is shown again.
			ShowSelectedAccessories();
		}
	}
	
	void ShowOverrideGeo(string category)
	{
		// Pieces not in the given category return to the worn list. RemoveAt(i--) keeps the index
		// on the element that slid down: with two matching pieces, removing the first at 0 leaves
		// the second at 0, which is read next.
		for(int i = 0; i < _usedAccessories.Count; i++) {
			AccessoryData part = _usedAccessories[i];
			
			if(!part.accessoryGroup.Equals(category)) {
				part.enable = true;
				if(!_selectedAccessories.Contains(part))
				{
					_selectedAccessories.Add(part);
				}
				_usedAccessories.RemoveAt(i--);
			}
		}
	}
	
	void HideOverrideGeo(string[] overrideCategories)
	{
		for(int i = 0, length = overrideCategories.Length; i < length; ++i) {
			string category = overrideCategories[i];
			
			for(int j = 0; j < _selectedAccessories.Count; ++j) {
				AccessoryData part = _selectedAccessories[j];
				
				// Matching worn pieces are disabled and moved to the parked list, which keeps no
				// duplicates; j-- re-reads the element that slid into the removed slot.
				if(part.accessoryGroup.Equals(category)) {
					part.enable = false;
					_selectedAccessories.RemoveAt(j--);
					if(!_usedAccessories.Contains(part))
					{
						_usedAccessories.Add(part);
					}
				}
			}
		}
	}
	
	public void HideSelectedAccessoriesInDifferentGroups(AccessoryData part)
	{
		if(part == null) return;
		
		// The area index acts as priority: a piece disables pieces of other groups on the same
		// body part whose area comes earlier. With areas A at 0 and B at 1, a B piece hides an A
		// piece but not the other way round.
		int groupIndex = _customizationAreas.IndexOf(part.accessoryGroup);
		
		for(int j = 0, length2 = _selectedAccessories.Count; j < length2; ++j) {
			AccessoryData disable = _selectedAccessories[j];
			int index = _customizationAreas.IndexOf(disable.accessoryGroup);

			if(!disable.accessoryGroup.Equals(part.accessoryGroup) && disable.bodyPart.Equals(part.bodyPart) && groupIndex > index)
			{
				// Pieces are only disabled, not taken off the worn list, so SaveCurrent still
				// saves them and re-enables them.
				disable.enable = false;
			}
		}
	}
	
	public void ShowSelectedAccessories()
	{
		for(int i = 0, length = _selectedAccessories.Count; i < length; ++i) {
			_selectedAccessories[i].enable = true;
		}
	}
	
	// remove and disables overriden gameobjects of our accessories selected
	public void HandleLockedSelection() 
	{	
		//we have a selected piece and it's locked
		if(_selectedGroupPart != null && _selectedGroupPart.isLocked) {
			
			// Runs only when the selected piece is locked; every locked worn piece is taken off,
			// restoring parked geometry from other groups first.
			for(int i = 0; i < _selectedAccessories.Count; ++i) {
				AccessoryData part = _selectedAccessories[i];
				if(part.isLocked) {
					ShowOverrideGeo(part.accessoryGroup);
					part.enable = false;
					_selectedAccessories.RemoveAt(i--);
				}
			}
			
			// select default from string id
			for(int i = 0, length = _savedAccessories.Length; i < length; ++i) {
				AccessoryData savedData = _savedAccessories[i];
				
				if(savedData.accessoryGroup == _selectedGroupPart.accessoryGroup) {
					bool selected = false;
					for(int j = 0, length2 = _selectedAccessories.Count; j < length2; ++j) {
						if(savedData.accessoryGroup == _selectedAccessories[j].accessoryGroup && !_selectedAccessories[j].isLocked && savedData.side == _selectedAccessories[j].side) {
							selected = true;
							break;
						}		
					}
					
					if(!selected) {
						savedData.SelectLastValidMaterial();
						
						if(savedData.selectedID != string.Empty) {
							savedData.enable = true;
							_selectedAccessories.Add(savedData);
						}
					}
				}
			}
		}
		
		// Cleared in every case, so pieces still parked stay disabled and drop out of tracking.
		_usedAccessories.Clear();
	}

	public void LoadCharacterResources(ANIM_STATE thisAnimState)
    {
		bool trueBool = true;
		
		// Hidden again by UpdateClothSettings at the end of this method.
		NativeUtilities.ShowActivityIndicator(string.Empty, "Please wait...");
		_selectedBodyPart = string.Empty;
		_selectedAccessoryGroup = string.Empty;
		_currentGroupIndex = -1;
		_selectedGroupPart = null;
		
		// Resetting both makes the next shotHand and animState assignments count as changes and
		// reach the new models.
		_shotHand = SIDE.SIDE_NONE;
		_animState = -1;

		if(_selectedAccessories == null) {
			_selectedAccessories = new AccessoryList();
		}
		_selectedAccessories.Clear();
		
		if(_defaultAccessories == null) {
			_defaultAccessories = new AccessoryList();
		}
		
		if(_minimumAccessories == null) {
			_minimumAccessories = new AccessoryList();
		}
		_minimumAccessories.Clear();
		
		if(_selectedSet == null) {
			_selectedSet = new AccessoryList();
		}
		_selectedSet.Clear();
		
		if (_accessoryList == null) {
			_accessoryList = new AccessoryList();
		}
		_accessoryList.Clear();
		
		if(_customizationAreas == null) {
			_customizationAreas = new List<string>();
		}
		_customizationAreas.Clear();
		
		// [0] builds the model resource paths "Characters/<name>/<name>_Base" and
		// "_Customization"; [1] names the XML resource under "Characters/".
		string selected = _availableCharacters[_selectedCharIndex][0];
		string characterXML = _availableCharacters[_selectedCharIndex][1];
		
		if(_runtimePlayerPrefab != null) {
			Destroy(_runtimePlayerPrefab);
		}
		// The runtime player is rebuilt by ApplyChanges once customization is done.
		_runtimePlayerPrefab = null;
		_runtimePlayerAnimator = null;
		
		_baseGeoPrefab = (GameObject)Instantiate(Resources.Load("Characters/" + selected + "/" + selected + "_Base"));
		_baseGeoPrefab.transform.parent = this.transform;
		_baseGeoPrefab.transform.localEulerAngles = Vector3.zero;
		_baseGeoPrefab.transform.localPosition = Vector3.zero;
		
		_baseGeoAnimator = _baseGeoPrefab.GetComponent<Animator>();
		_baseGeoAnimator.runtimeAnimatorController = _rac;
		
		_baseGeoRotateControl = _baseGeoPrefab.AddComponent<RotatePlayerControl>();
		
		// Rotation is limited to the customization screens listed here.
		_baseGeoRotateControl.screens = new List<UIFE.SCREEN>();
		_baseGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION);
		_baseGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_ACCESSORY);
		_baseGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT);
		_baseGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT_SHOOTING);
		_baseGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT_TEAM);
		_baseGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT_NAME);
		_baseGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT_NUMBER);
		
		// Eyelids are optional; a missing bone just skips the blink component.
		Transform blinkGO = _baseGeoPrefab.transform.Find("reference/hips/spine_A/spine_B/spine_C/chest/neck_B/head/eyelid_left");
		if (blinkGO != null)
		{
			blinkGO.gameObject.AddComponent<EyeBlink>();
		}
		
		blinkGO = _baseGeoPrefab.transform.Find("reference/hips/spine_A/spine_B/spine_C/chest/neck_B/head/eyelid_right");
		if (blinkGO != null)
		{
			blinkGO.gameObject.AddComponent<EyeBlink>();
		}
		
		SetBallHanded(_handed, _baseGeoPrefab.transform);
		
		//we need to grab the avatar so we can copy it to the accessory prefab
		Avatar avatar = _baseGeoAnimator.avatar;
		
		//load accessory prefab
		_accessoryGeoPrefab = (GameObject)Instantiate(Resources.Load("Characters/" + selected + "/" + selected + "_Customization"));
		_accessoryGeoPrefab.transform.parent = this.transform;
		_accessoryGeoPrefab.transform.localEulerAngles = Vector3.zero;
		_accessoryGeoPrefab.transform.localPosition = Vector3.zero;

		_accessoryGeoAnimator = _accessoryGeoPrefab.GetComponent<Animator>();
		_accessoryGeoAnimator.avatar = avatar;
		_accessoryGeoAnimator.runtimeAnimatorController = _rac;
		
		_accessoryGeoRotateControl = _accessoryGeoPrefab.AddComponent<RotatePlayerControl>();
		_accessoryGeoRotateControl.screens = new List<UIFE.SCREEN>();
		_accessoryGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION);
		_accessoryGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_ACCESSORY);
		_accessoryGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT);
		_accessoryGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT_SHOOTING);
		_accessoryGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT_TEAM);
		_accessoryGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT_NAME);
		_accessoryGeoRotateControl.screens.Add(UIFE.SCREEN.CUSTOMIZATION_EDIT_NUMBER);
		
		// Set after both animators exist so both receive the state; the runtime animator is null
		// at this point.
		this.animState = thisAnimState;
		
		_customizeText = (TextAsset)Resources.Load("Characters/" + characterXML);

		// Base model, customization model and ball all go to the UI3D layer.
		SetLayer(LayerMask.NameToLayer("UI3D"));
		
		// Every accessory mesh starts hidden; entries enable the chosen ones when selected.
		SkinnedMeshRenderer[] renderers = _accessoryGeoPrefab.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		for(int i = 0, length = renderers.Length; i < length; ++i) {
			renderers[i].enabled = false;
		}
		
		// Without an XML the character has no accessories and the label, environment and cloth
		// steps below are skipped.
		if(_customizeText == null) return;
		
		_xmlDoc = new XmlDocument();
		_xmlDoc.LoadXml(_customizeText.text);
		
		//========================
		// Starting at root node -  fill customization path down to material
		_customizeText = null;
		
		XmlNode xNode = _xmlDoc.SelectSingleNode("customization_GEO");
		
		// bool.Parse accepts only "true" or "false" text, in any case, and throws on anything
		// else.
		_characterLocked = xNode.Attributes["locked"] != null && bool.Parse(xNode.Attributes["locked"].InnerText) == trueBool;
		
		// The walk starts at the root with an empty id, so ids are built only from descendant id
		// attributes.
		FillAccessoryData(xNode.ChildNodes, xNode.Name, string.Empty);
		
		_xmlDoc = null;
		
		_labelCustomizer.jerseyPlayerNameMat = _playerNameLabelMaterial;
		_labelCustomizer.jerseyNumberMat = _numberLabelMaterial;
		_labelCustomizer.jerseyTeamNameMat = _teamNameLabelMaterial;
		// The label materials were captured while the XML was walked just above.
		_labelCustomizer.SetTextures();
		
		// The new models need the current environment map, and cloth settings are applied a frame
		// later.
		UpdatePlayerEnvironmentMap();
		StartCoroutine(UpdateClothSettings());
	}
	
	void UnloadCharacterResourcesHelper()
	{
		int size;
		// dispose accessory lists
		if(_selectedAccessories != null) {
			// Each entry is destroyed and the list nulled; an entry held in several lists receives
			// Destroy once per list. LoadCharacterResources recreates the nulled lists.
			size = _selectedAccessories.Count;
			for(int i = 0; i < size; i++) {
				_selectedAccessories[i].Destroy();
				_selectedAccessories[i] = null;
			}
			_selectedAccessories.Clear();
		}
		_selectedAccessories = null;
		
		if(_defaultAccessories != null) {
			size = _defaultAccessories.Count;
			for(int i = 0; i < size; i++) {
				_defaultAccessories[i].Destroy();
				_defaultAccessories[i] = null;			
			}
			
			_defaultAccessories.Clear();
		}
		_defaultAccessories = null;

		if (_accessoryList != null) {
			size = _accessoryList.Count;
			for(int i = 0; i < size; i++) {
				_accessoryList[i].Destroy();
				_accessoryList[i] = null;
			}
			
			_accessoryList.Clear();
		}
		_accessoryList = null;
		
		if(_minimumAccessories != null) {
			size = _minimumAccessories.Count;
			for(int i = 0; i < size; i++) {
				_minimumAccessories[i].Destroy();
				_minimumAccessories[i] = null;
			}
		
			_minimumAccessories.Clear();
		}
		_minimumAccessories = null;
		
		
		_xmlDoc = null;
		
		if(_baseGeoPrefab != null) {
			Destroy(_baseGeoPrefab);
		}
		_baseGeoPrefab = null;
		
		if(_accessoryGeoPrefab != null) {
			Destroy(_accessoryGeoPrefab);
		}
		_accessoryGeoPrefab = null;
	}
	
	/// <summary>
	/// The instant version unloads assets straight away; the delayed one waits to the end of the
	/// frame, after Unity has finished the deferred Destroy calls, so the destroyed models' assets
	/// can be freed.
	/// </summary>
	void UnloadCharacterResourcesInstant(bool unloadUnused)
	{
		UnloadCharacterResourcesHelper();
		
		if(unloadUnused) {
			Resources.UnloadUnusedAssets();
		}
	}
	
	IEnumerator UnloadCharacterResourcesDelayed(bool unloadResources)
	{
		UnloadCharacterResourcesHelper();
		yield return new WaitForEndOfFrame();
		
		if(unloadResources) {
			Resources.UnloadUnusedAssets();
		}
	}
	
	public void SaveCurrent()
	{
		if(_selectedAccessories == null) return;
		
		// Parked pieces are dropped here, so pieces hidden by overrides are not saved.
		_usedAccessories.Clear();
		
		string accessoryList = string.Empty;
		for(int i = 0, length = _selectedAccessories.Count; i < length; ++i) {
			string sideIndicator = string.Empty;
			SIDE side = _selectedAccessories[i].side;
			
			if(side == SIDE.SIDE_LEFT) {
				sideIndicator = "-l";
			} else if(side == SIDE.SIDE_RIGHT) {
				sideIndicator = "-r";
			}
			
			// Each entry is the selected id with "-l" or "-r" for a side; ids "12" left and "40"
			// with no side give "12-l,40". Ids therefore must not contain '-' or ','.
			accessoryList += _selectedAccessories[i].selectedID + sideIndicator + ",";
			_selectedAccessories[i].UpdateSavedMaterialIndex();
			// Re-enables pieces that HideSelectedAccessoriesInDifferentGroups had disabled and
			// records their material index.
			_selectedAccessories[i].enable = true;
		}
		
		if(accessoryList.Length > 0 && accessoryList.LastIndexOf(',') == accessoryList.Length - 1) {
			accessoryList = accessoryList.Remove(accessoryList.Length - 1, 1);
		}
		
		// Saved under the character name, with shotHand stored as a left-handed flag.
		SaveLoadManager.instance.SaveCharacter(_availableCharacters[_selectedCharIndex][0], 
			new CharacterData(playerName, teamName, playerNumber, accessoryList, _shotHand == SIDE.SIDE_LEFT, earnedXP));
	}
	
	//something is changed from the saved data, create a new customization_GEO hierarchy
	public void SelectSaved()
	{
		// Every entry starts disabled, and only restored pieces are turned back on.
		_selectedAccessories.Clear();
		
		// disable all stock
		int numAccessories = _accessoryList.Count;
		for(int i = 0; i < numAccessories; ++i) {
			_accessoryList[i].enable = false;
		}
			
		SaveLoadManager sm = SaveLoadManager.instance;
		CharacterData cd = sm.LoadCharacter(_availableCharacters[_selectedCharIndex][0]);
		
		bool accessoryLocked = false;
		
		if(cd != null) {
			playerName = cd.playerName;
			teamName = cd.teamName;
			playerNumber = cd.playerNumber;
			// Assigning shotHand parents the ball under the base model and sets Side.
			shotHand = cd.leftHanded ? SIDE.SIDE_LEFT : SIDE.SIDE_RIGHT;
			earnedXP = cd.xp;
			
			if(cd.accessoryList.Length > 0) {
				string[] accessories = cd.accessoryList.Split(new char[]{','});
				
				for(int i = 0, length = accessories.Length; i < length; ++i) {
					// "12-l" gives id "12" on the left and "12" on no side; any suffix other than
					// "l" counts as right.
					string[] idSplit = accessories[i].Split(new char[]{'-'});
					
					SIDE side = SIDE.SIDE_NONE;
					if(idSplit.Length > 1) {
						side = idSplit[1] == "l" ? SIDE.SIDE_LEFT : SIDE.SIDE_RIGHT;
					}
					
					for(int j = 0; j < numAccessories; j++) {
						// The first entry with the same side that accepts the id is used; a locked
						// match is skipped and flagged.
						if(side == _accessoryList[j].side && _accessoryList[j].SelectMaterialFromID(idSplit[0])) {
							if(!_accessoryList[j].isLocked) {
								_accessoryList[j].enable = true;
								_accessoryList[j].UpdateSavedMaterialIndex();
								_selectedAccessories.Add(_accessoryList[j]);
							} else {
								accessoryLocked = true;
							}
							
							break;
						}
					}
				}
				
				// An empty saved list wears nothing and leaves both the snapshot and the
				// initialized flag as they were.
				_savedAccessories = _selectedAccessories.ToArray();
				_initialized = true;
			}
		} else {
			// No save for this character: placeholder labels, right hand, no XP and the default
			// pieces.
			playerName = "YOUR NAME";
			teamName = "YOUR TEAM";
			playerNumber = "1";
			shotHand = SIDE.SIDE_RIGHT;
			earnedXP = 0;
			
			SelectDefault();
		}
		
		// Any locked saved piece discards the whole restore in favour of the defaults; the name,
		// team, number, hand and XP already read stay.
		if(accessoryLocked) {
			SelectDefault();
		}
		
		sm.currentCharacter = _availableCharacters[_selectedCharIndex][0];
		
		// The label cameras render for one frame so the jersey labels show the restored text.
		EnableCamerasOneFrame();
	}

	public void SelectDefault()
	{
		_selectedAccessories.Clear();
		
		for(int i = 0, length = _accessoryList.Count; i < length; ++i) {
			_accessoryList[i].enable = false;
		}
		
		for(int i = 0, length = _defaultAccessories.Count; i < length; ++i) {
			// Each default gets its last valid material and becomes the new snapshot; an entry
			// listed twice in the defaults is added twice.
			_defaultAccessories[i].SelectLastValidMaterial();
			_defaultAccessories[i].enable = true;
			_defaultAccessories[i].UpdateSavedMaterialIndex();
			_selectedAccessories.Add(_defaultAccessories[i]);
		}
		
		_savedAccessories = _selectedAccessories.ToArray();
		_initialized = true;
	}
	
	public void ApplyChanges(System.Action callback, bool unloadResources=true)
	{
		// Locked previews are replaced before saving, so locked pieces are not saved.
		HandleLockedSelection();
		SaveCurrent();
		
		if(_ballObj != null) {
			// Detached before the clone so the runtime player does not copy the ball, and before
			// the old runtime player is destroyed.
			_ballObj.transform.parent = null;
		}
		
		if(_runtimePlayerPrefab != null) {
			Destroy(_runtimePlayerPrefab);
		}
        _runtimePlayerPrefab = null;
        _runtimePlayerAnimator = null;
		
		// The clone starts at the base model's pose and is then parented here.
		_runtimePlayerPrefab = (GameObject)Instantiate(_baseGeoPrefab, _baseGeoPrefab.transform.position, _baseGeoPrefab.transform.rotation);
		NGUITools.AddMissingComponent<PlayerAnimationHandler>(_runtimePlayerPrefab);
		_runtimePlayerPrefab.transform.parent = this.transform;
		_runtimePlayerPrefab.name = "playerPrefab";
		
		DontDestroyOnLoad(_runtimePlayerPrefab);
		
		SetBallHanded(_handed, _runtimePlayerPrefab.transform);		
		
		// The runtime player rotates only on the main menu.
		_runtimePlayerRotateControl = NGUITools.AddMissingComponent<RotatePlayerControl>(_runtimePlayerPrefab);
		_runtimePlayerRotateControl.screens = new List<UIFE.SCREEN>();
		_runtimePlayerRotateControl.screens.Add(UIFE.SCREEN.MAIN_MENU);
		
		//move models to one place
		CopyMeshData();
		
		// The worn meshes have already been copied onto the runtime player's bones.
		_runtimePlayerAnimator = _runtimePlayerPrefab.GetComponent<Animator>();
		
		_runtimePlayerAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		_runtimePlayerAnimator.cullingMode = AnimatorCullingMode.BasedOnRenderers;
		
		SetLayer(LayerMask.NameToLayer("UI3D"));
				
		// Completion runs later, so the callback fires at least one frame after this returns.
		StartCoroutine(ApplyChangesComplete(callback, unloadResources));
	}

	private IEnumerator ApplyChangesComplete(System.Action callback, bool unloadResources)
	{
		// The customization models are destroyed first; their stale animator fields then compare
		// equal to null under Unity's overloaded ==, so SetShotHandAnimation only reaches the
		// runtime animator.
		yield return StartCoroutine(UnloadCharacterResourcesDelayed(unloadResources));		
		SetShotHandAnimation();
		StartCoroutine(UpdateClothSettings());
		
		if(callback != null) {
			callback();
		}
	}
	
	void FillAccessoryData(XmlNodeList nodeList, string path, string id)
	{
		if(nodeList == null || nodeList.Count == 0) return;
		
		// Recursive walk: path collects node names from the root, for example
		// "customization_GEO/X/Y", and must match the customization model's child hierarchy; id
		// concatenates ancestors' id attributes.
		for(int i = nodeList.Count, j = 0; j < i; j++) {
			string newPath = path + "/" + nodeList[j].Name;
			
			string newId = string.Empty;
			if(nodeList[j].Attributes != null) {
				if(nodeList[j].Attributes["id"] != null) {
					newId = nodeList[j].Attributes["id"].InnerText;
				}
				
				// we've got an accessory
				if(nodeList[j].Attributes["category"] != null) {
					
					// An accessory's full id is its ancestors' ids plus its own, so group id "3"
					// and accessory id "05" give "305".
					string fullID = id + newId;
					AccessoryXMLData data = GetXMLDataFromID(fullID);
					
					// A missing catalogue entry returns, not continues, so the remaining siblings
					// at this level are skipped too.
					if(data == null) return;

					// The category and area attributes are required on accessory nodes.
					AccessoryData accessData = new AccessoryData(nodeList[j].Attributes["category"].InnerText, 
						nodeList[j].Attributes["area"].InnerText);
					
					if(nodeList[j].Attributes["side"] != null) {
						string side = nodeList[j].Attributes["side"].InnerText.ToLower();
						if(side == "left") {
							accessData.side = SIDE.SIDE_LEFT;
						} else if(side == "right") {
							accessData.side = SIDE.SIDE_RIGHT;
						} else {
							accessData.side = SIDE.SIDE_NONE;
						}
					}
					
					if(nodeList[j].Attributes["overridecategories"] != null) {
						// Override categories are lowercased and comma-split so they compare with
						// the lowercased area names.
						accessData.overrideCategories = nodeList[j].Attributes["overridecategories"].InnerText.ToLower().Split(new char[]{','});
					}
					
					// Missing geometry leaves the entry without a base mesh, but it is still
					// added.
					Transform geoContainer = _accessoryGeoPrefab.transform.FindChild(newPath);
					GeoMaterial geoMaterial = null;
					if(geoContainer != null) {
						geoMaterial = accessData.AddMesh(geoContainer.GetComponent<SkinnedMeshRenderer>(), data);				
					}
					
					if(nodeList[j].Attributes["childmat"] != null && geoMaterial != null) {
						// The child material loads from "AccessoryMaterials/<segment under the
						// root>/<childmat lowercased>".
						string path2 = string.Format("AccessoryMaterials/{0}/{1}", path.Split(new char[]{'/'})[1], 
							nodeList[j].Attributes["childmat"].InnerText.ToLower());
						
						Material childMaterial = Resources.Load(path2) as Material;
						geoMaterial.childMaterial = childMaterial;
					}
					
					if(nodeList[j].ChildNodes.Count > 0) {
						// Children get the ancestors' id and the accessory's own id separately;
						// see FillAccesorySubData for how each is used.
						FillAccesorySubData(accessData, nodeList[j].ChildNodes, newPath, id, newId, data.bundleID);
					}
					
					_accessoryList.Add(accessData);
					
					if(nodeList[j].Attributes["default"] != null && bool.Parse(nodeList[j].Attributes["default"].InnerText)) {
						_defaultAccessories.Add(accessData);
					}
					
					if(nodeList[j].Attributes["minimum"] != null && bool.Parse(nodeList[j].Attributes["minimum"].InnerText)) {
						_minimumAccessories.Add(accessData);
					}
					
					// Areas are added in first-seen XML order, which sets their priority.
					if(!_customizationAreas.Contains(nodeList[j].Attributes["category"].InnerText)) {
						_customizationAreas.Add(nodeList[j].Attributes["category"].InnerText.ToLower());
					}
				} else {
					FillAccessoryData(nodeList[j].ChildNodes, newPath, id + newId);
				}
			} else {
				FillAccessoryData(nodeList[j].ChildNodes, newPath, id + newId);
			}
		}
	}
	
	void FillAccesorySubData(AccessoryData parent, XmlNodeList nodeList, string path, string fullid, string subid, string bundleId)
	{
		for(int i = nodeList.Count, j = 0; j < i; j++) {
			if(nodeList[j].Attributes != null) {
				// Material ids join the ancestors' id with the child's id, leaving out the
				// accessory's own id: with ancestors "3", accessory "05" and material child "2"
				// the material id is "32", while a mesh child looks up "305".
				string newId = nodeList[j].Attributes["id"] != null ? fullid + nodeList[j].Attributes["id"].InnerText : fullid;
				
				if(nodeList[j].Attributes["subtype"] != null) {
					switch(nodeList[j].Attributes["subtype"].InnerText.ToLower()) {
					case "label":
						
						// Label nodes need the labeltype attribute and a matching renderer under
						// the same path; the renderer's shared material is kept for the
						// JerseyCustomizer.
						SkinnedMeshRenderer renderer = _accessoryGeoPrefab.transform.FindChild(path + "/" + nodeList[j].Name).GetComponent<SkinnedMeshRenderer>();
						
						string labelType = nodeList[j].Attributes["labeltype"].InnerText.ToLower();
						if(labelType == "playername") {
							_playerNameLabelMaterial = renderer.sharedMaterial;
							parent.AddPlayerNameLabel(renderer);
						} else if(labelType == "number") {
							_numberLabelMaterial = renderer.sharedMaterial;
							parent.AddNumberLabel(renderer);
						} else if(labelType == "teamname") {
							_teamNameLabelMaterial = renderer.sharedMaterial;
							parent.AddTeamNameLabel(renderer);
						}
						break;
					case "material":
						AccessoryXMLData data = GetXMLDataFromID(newId);
						
						// A missing material entry returns and skips the remaining children of
						// this accessory.
						if(data == null) return;
						
						string path2 = string.Format("AccessoryMaterials/{0}/", path.Split(new char[]{'/'})[1]); 
						
						// The material loads from "AccessoryMaterials/<segment>/<node name>", with
						// the node name used as written and the child material lowercased.
						Material material = Resources.Load(string.Format("{0}{1}", path2, nodeList[j].Name)) as Material;
						
						if(nodeList[j].Attributes["childmat"] != null)  {
							string path3 = string.Format("{0}{1}", path2, nodeList[j].Attributes["childmat"].InnerText.ToLower());
							Material childMat = Resources.Load(path3) as Material;	
							parent.AddMaterial(material, childMat, data);
						} else {
							parent.AddMaterial(material, data);
						}

						// Material flags add the parent entry, so one entry can be listed more
						// than once.
						if(nodeList[j].Attributes["default"] != null && bool.Parse(nodeList[j].Attributes["default"].InnerText)) {
							_defaultAccessories.Add(parent);
						}
						
						if(nodeList[j].Attributes["minimum"] != null && bool.Parse(nodeList[j].Attributes["minimum"].InnerText)) {
							_minimumAccessories.Add(parent);
						}						
						
						break;
					case "mesh":
						AccessoryXMLData data2 = GetXMLDataFromID(fullid + subid);
						SkinnedMeshRenderer renderer2 = _accessoryGeoPrefab.transform.FindChild(path + "/" + nodeList[j].Name).GetComponent<SkinnedMeshRenderer>();
						
						parent.AddMesh(renderer2, data2);
						break;
					}
				}
			}		
		}		
	}	
	
	AccessoryData GetMinimumAccessoryForBodyPart(string bodyPart, AccessoryData removedAccessory)
	{
		AccessoryData minimumAccessory = null;
		
		bool hasBodyPart = false;
		
		for(int i = 0, length = _selectedAccessories.Count; i < length; ++i) {
			// Any worn piece on the same body part and side with a non-empty id means the part is
			// covered, and null is returned.
			if(_selectedAccessories[i].bodyPart != bodyPart) continue;

			if(removedAccessory.side == _selectedAccessories[i].side && _selectedAccessories[i].selectedID != string.Empty) {
				hasBodyPart = true;
				break;
			}
		}
		
		
		if(!hasBodyPart) {
			for(int i = 0, length = _minimumAccessories.Count; i < length; ++i) {
				if(_minimumAccessories[i].bodyPart == bodyPart) {

					// Otherwise the first minimum entry on the body part is returned when its side
					// matches, or whatever its side when the removed piece had none.
					if(_minimumAccessories[i].side == removedAccessory.side || removedAccessory.side == SIDE.SIDE_NONE) {
						minimumAccessory = _minimumAccessories[i];
						break;
					}
				}
			}
		}
		
		return minimumAccessory;
	}
	
	void FillFullAccessoryList()
	{
		if(_accessoryXMLData == null) {
			_accessoryXMLData = new Dictionary<string, AccessoryXMLData>();
		}
		_accessoryXMLData.Clear();
		
		if(_socialRewardAccessories == null) {
			_socialRewardAccessories = new Dictionary<string, AccessoryXMLData>();
		}
		_socialRewardAccessories.Clear();
		
		// Every character's XML is read so the catalogue spans all characters; a missing XML is
		// skipped.
		int numPlayers = this._availableCharacters.Count;
		
		for(int i = 0; i < numPlayers; i++) {
			TextAsset customizeText = (TextAsset)Resources.Load("Characters/" + _availableCharacters[i][1]);
			if(customizeText == null) continue;
			
			_xmlDoc = new XmlDocument();
			_xmlDoc.LoadXml(customizeText.text);
			
			XmlNode xNode = _xmlDoc.SelectSingleNode("customization_GEO");
			
			FillFullAccessoryListHelper(xNode.ChildNodes, xNode.Name, string.Empty);
			
			_xmlDoc = null;
		}
	}
	
	void FillFullAccessoryListHelper(XmlNodeList nodeList, string path, string id)
	{
		// Walks the same way as FillAccessoryData but only registers catalogue entries, so it
		// works before any model is loaded.
		if(nodeList == null || nodeList.Count == 0) return;
		
		for(int i = nodeList.Count, j = 0; j < i; j++) {
			string newPath = path + "/" + nodeList[j].Name;
			
			string newId = string.Empty;
			if(nodeList[j].Attributes != null) {
				if(nodeList[j].Attributes["id"] != null) {
					newId = nodeList[j].Attributes["id"].InnerText;
				}
				
				// we've got an accessory
				if(nodeList[j].Attributes["category"] != null) {
					
					FillAccessoryDataFromXMLNode(nodeList[j], id + newId);
					
					if(nodeList[j].ChildNodes.Count > 0) {
						// Material children are registered under the ancestors' id, matching the
						// ids FillAccesorySubData looks up.
						FillFullAccesoryListSubDataHelper(nodeList[j].ChildNodes, newPath, id);
					}
				} else {
					FillFullAccessoryListHelper(nodeList[j].ChildNodes, newPath, id + newId);
				}
			} else {
				FillFullAccessoryListHelper(nodeList[j].ChildNodes, newPath, id + newId);
			}
		}
	}
	
	void FillFullAccesoryListSubDataHelper(XmlNodeList nodeList, string path, string fullid)
	{
		for(int i = nodeList.Count, j = 0; j < i; j++) {
			if(nodeList[j].Attributes != null) {
				if(nodeList[j].Attributes["subtype"] != null && nodeList[j].Attributes["subtype"].InnerText.ToLower().Equals("material")) {
					string newId = nodeList[j].Attributes["id"] != null ? fullid + nodeList[j].Attributes["id"].InnerText : fullid;
					FillAccessoryDataFromXMLNode(nodeList[j], newId);
				}				
			}		
		}		
	}
	
	AccessoryXMLData FillAccessoryDataFromXMLNode(XmlNode node, string id)
	{
		if(node == null) return null;
		
		SaveLoadManager sm = SaveLoadManager.instance;
		AccessoryXMLData data = new AccessoryXMLData();
		data.id = id;
		data.accessoryName = node.Attributes["name"] != null ? node.Attributes["name"].InnerText : string.Empty;
		data.bundleID = node.Attributes["bundleid"] != null ? node.Attributes["bundleid"].InnerText : string.Empty;
		data.bundleName = node.Attributes["bundlename"] != null ? node.Attributes["bundlename"].InnerText : string.Empty;
		data.storePrice = node.Attributes["storeprice"] != null ? node.Attributes["storeprice"].InnerText : string.Empty;
		
		bool locked = false;
		if(node.Attributes["locked"] != null) {
			bool.TryParse(node.Attributes["locked"].InnerText, out locked);
		}
		// Locked only when the XML says so and the save hasn't unlocked this id.
		data.isLocked = locked && !sm.UnlockedAccessory(data.id);
		
		// -1 when there is no price attribute; int.TryParse writes 0 when the text doesn't parse.
		data.price = -1;
		if(node.Attributes["price"] != null) {
			int.TryParse(node.Attributes["price"].InnerText, out data.price);
		}
		
		data.storeID = StoreKitAppSpecific.STORE_ITEM.None;
		// A parsed store id replaces storePrice with StoreKitAppSpecific.GetPrice, passing the XML
		// price as the fallback.
		if(node.Attributes["storeid"] != null && Utilities.TryParseEnum<StoreKitAppSpecific.STORE_ITEM>(node.Attributes["storeid"].InnerText, out data.storeID, StoreKitAppSpecific.STORE_ITEM.None)) {
			data.storePrice = StoreKitAppSpecific.GetPrice(data.storeID, data.storePrice);
		}
		
		if(node.Attributes["description"] != null) {
			data.description = node.Attributes["description"].InnerText;
		}
		
		int friends = 0;
		if(node.Attributes["friends"] != null) {
			// An unparsable friends value becomes 0.
			int.TryParse(node.Attributes["friends"].InnerText, out friends);
		}
		data.friendRequirement = friends;
		
		if(!_accessoryXMLData.ContainsKey(data.id)) {
			_accessoryXMLData.Add(data.id, data);
		}
		
		if(!_socialRewardAccessories.ContainsKey(data.bundleID) && data.friendRequirement > 0) {
			_socialRewardAccessories.Add(data.bundleID, data);
		}
		
		return data;
	}
	
	public AccessoryXMLData GetSelectedXMLAccessoryData()
	{
		// Needs a selected piece.
		string id = _selectedGroupPart.selectedID;
		
		if(_accessoryXMLData.ContainsKey(id)) {
			return _accessoryXMLData[id];
		}
		
		return null;
	}

	/// <summary>
	/// These lookups return a neutral value for unknown ids: null, unlocked, -1, empty text, empty
	/// bundle or no friend requirement.
	/// </summary>
	AccessoryXMLData GetXMLDataFromID(string id)
	{
		if(_accessoryXMLData.ContainsKey(id)) {
			return _accessoryXMLData[id];
		}
		
		return null;
	}
	
	bool GetXMLLockDataFromID(string id)
	{
		if(_accessoryXMLData.ContainsKey(id)) {
			return _accessoryXMLData[id].isLocked;
		}
		
		return false;
	}	
	
	int GetXMLPriceDataFromID(string id)
	{
		if(_accessoryXMLData.ContainsKey(id)) {
			return _accessoryXMLData[id].price;
		}
		
		return -1;
	}
	
	string GetXMLStorePriceDataFromID(string id)
	{
		if(_accessoryXMLData.ContainsKey(id)) {
			return _accessoryXMLData[id].storePrice;
		}
		
		return string.Empty;
	}
	
	string GetXMLBundleIDFromID(string id)
	{
		if(_accessoryXMLData.ContainsKey(id)) {
			return _accessoryXMLData[id].bundleID;
		}
		
		return string.Empty;
	}
	
	int GetXMLFriendRequirementFromID(string id)
	{
		if(_accessoryXMLData.ContainsKey(id)) {
			return _accessoryXMLData[id].friendRequirement;
		}
		
		return 0;
	}
	
	public AccessoryXMLData[] GetSocialRewardAccessoryDataList()
	{
		// A copied array, in the dictionary's enumeration order.
		AccessoryXMLData[] array = new AccessoryXMLData[_socialRewardAccessories.Count];
		_socialRewardAccessories.Values.CopyTo(array, 0);
		
		return array;
	}
	
	public AccessoryXMLData GetSocialRewardAccessoryDataFromBundleID(string bundleID)
	{
		// Null-checked, so this works before Init and after OnDestroy.
		if(_socialRewardAccessories != null && _socialRewardAccessories.ContainsKey(bundleID)) {
			return _socialRewardAccessories[bundleID];
		}
		
		return null;
	}
	
	public AccessoryData FindAccessoryInList(string accessoryName, List<AccessoryData> list)
	{
		for(int i = 0, length = list.Count; i < length; ++i) {
			// Returns the first entry that has the named geometry, or null.
			if(list[i].HasGeoName(accessoryName)) return list[i];
		}
		
		return null;
	}	
	
	public static void CopySMRenderer(SkinnedMeshRenderer renderer, GameObject target, Transform geoParent)
	{
		// The clone includes children and has "(Clone)" removed from its name, so it keeps the
		// source name under geoParent.
		GameObject accessoryGEO = (GameObject)UnityEngine.Object.Instantiate(renderer.gameObject);
		accessoryGEO.name = accessoryGEO.name.Replace("(Clone)", string.Empty);
		accessoryGEO.transform.parent = geoParent;
		accessoryGEO.transform.localPosition = Vector3.zero;
		accessoryGEO.transform.localEulerAngles = Vector3.zero;
		
		// Both arrays are indexed in step, which relies on the clone's renderers coming back in
		// the same order as the source's.
		SkinnedMeshRenderer[] sourceRendererArray = renderer.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		SkinnedMeshRenderer[] destRendererArray = accessoryGEO.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		
		int numSkinnedMeshRenderers = sourceRendererArray.Length;
		
		for(int i = 0; i < numSkinnedMeshRenderers; i++) {
			SkinnedCloth sc = sourceRendererArray[i].GetComponent<SkinnedCloth>();
			if(sc != null) {
				sc.enabled = false;
			}
		}
		
		for(int i = 0; i < numSkinnedMeshRenderers; i++) {
			CopyBones(target, ref sourceRendererArray[i], ref destRendererArray[i]);
			// sharedMesh is the Mesh the source renderer also uses, so the bounds recalculation
			// affects both.
			destRendererArray[i].sharedMesh.RecalculateBounds();
			destRendererArray[i].updateWhenOffscreen = false;
			destRendererArray[i].gameObject.layer = LayerMask.NameToLayer("Default");
			
			// Cloth on the clone is switched back on after the bones are rebound; the cloth on the
			// source was disabled above.
			SkinnedCloth[] scArray = accessoryGEO.GetComponentsInChildren<SkinnedCloth>(true);
			for(int j = 0; j < scArray.Length; j++) {
				scArray[j].enabled = true;
			}
		}
	}	
	
	public static void CopyBones(GameObject target, ref SkinnedMeshRenderer source, ref SkinnedMeshRenderer dest)
	{
		// The root bone is matched by name among the remapped bones; it stays null when the source
		// has none or it isn't in the bone list.
		string rootBoneName = source.rootBone != null ? source.rootBone.name : null;
		Transform rootBone = null;
		
		Transform[] bones = new Transform[source.bones.Length];
		
		for(int i  = source.bones.Length, j = 0; j < i; j++) {
			Transform childBone = null;

			Transform[] hierarchy = target.GetComponentsInChildren<Transform>(true);
			
			for( int k = 0, length = hierarchy.Length; k < length; ++k) {
				// The first transform in the target with the same name is used, so bone names must
				// be unique in the target.
				if(hierarchy[k].name == source.bones[j].name) {
					childBone = hierarchy[k].transform;
					break;
				}
			}
			
			// Throws on the first source bone missing from the target, and the destination is left
			// unchanged.
			if(childBone == null) {
				throw new Exception("Bone not found: " + source.bones[j].name);
			}
			
			bones[j] = childBone;
			
			if(rootBoneName != null && childBone.name.Equals(rootBoneName)) {
				rootBone = childBone;
			}
		}
		
		dest.bones = bones;
		dest.rootBone = rootBone;
	}		
	
	public void UnlockAccessoryForPurchaseEnum(StoreKitAppSpecific.REQUIREMENT_ENUM requirement)
	{
		SaveLoadManager sm = SaveLoadManager.instance;
		
		int reqInt = (int)requirement;
		List<string> unlockedBundles = new List<string>();
		
		foreach(AccessoryXMLData axd in _accessoryXMLData.Values)
		{
			// Only negative prices are requirement codes, so a non-negative requirement value
			// matches nothing. Matching entries are unlocked in the catalogue and the save, and
			// their bundles on the loaded character.
			if(axd.price < 0 && axd.price == reqInt) {
				axd.isLocked = false;
				sm.UnlockAccessory(axd.id);
				unlockedBundles.Add(axd.bundleID);
			}
		}
		
		if(_accessoryList != null) {
			for(int i = 0, length = _accessoryList.Count; i < length; ++i) {
				for(int j = 0, length2 = unlockedBundles.Count; j < length2; ++j) {
					_accessoryList[i].UnlockAccessoryByBundleID(unlockedBundles[j]);
				}
			}
		}
	}
	
	public void UnlockAccessoryBundle(string bundleID)
	{
		// An empty bundle id does nothing; otherwise every catalogue id in the bundle is saved as
		// unlocked and the loaded character's pieces are unlocked.
		if(bundleID.Length == 0) 
		{
			return;
		}
		
		SaveLoadManager sm = SaveLoadManager.instance;
		
		foreach(AccessoryXMLData axd in _accessoryXMLData.Values)
		{
			if(axd.bundleID.Equals(bundleID)) {
				sm.UnlockAccessory(axd.id);
			}
		}
		
		if(_accessoryList != null) {
			for(int i = 0, length = _accessoryList.Count; i < length; ++i) {
				_accessoryList[i].UnlockAccessoryByBundleID(bundleID);
			}
		}
	}

	public void LockAccessoryBundle(string bundleID)
	{
		// Only the save data changes here; the loaded entries keep their lock state.
		if(bundleID.Length == 0) 
		{
			return;
		}
		
		SaveLoadManager sm = SaveLoadManager.instance;
		
		foreach (AccessoryXMLData axd in _accessoryXMLData.Values) 
		{
			if (axd.bundleID.Equals(bundleID)) {
				sm.LockAccessory(axd.id);
			}
		}
	}
	
	public void UnlockFriendAccessories(int friends)
	{
		SaveLoadManager sm = SaveLoadManager.instance;
		
		foreach(AccessoryXMLData axd in _accessoryXMLData.Values)
		{
			// Every entry whose requirement is at most the friend count is saved as unlocked; with
			// 3 friends, requirements 0 to 3 qualify.
			if(friends >= axd.friendRequirement) {
				sm.UnlockAccessory(axd.id);
			}	
		}
	}
	
	/// <summary>
	/// Enables or disables the label cameras
	/// </summary>
	public void EnableCameras (bool enable)
	{
		_labelCustomizer.enableCameras = enable;
	}	
	
	public void EnableCamerasOneFrame()
	{
		// The cameras are on until the end of the frame, so the labels render once and then stop.
		StartCoroutine(EnableCamerasOneFrameHelper());
	}
	
	IEnumerator EnableCamerasOneFrameHelper()
	{
		EnableCameras(true);
		yield return new WaitForEndOfFrame();
		EnableCameras(false);
	}
	
	void UpdatePlayerEnvironmentMap()
	{
		// Shared materials are set, so every object using those materials gets the map; only
		// materials with a _Cube property are touched.
		if(_runtimePlayerPrefab != null) {
			//if we're loading the final player geo, make sure to update environment map
			Renderer[] renderers = _runtimePlayerPrefab.GetComponentsInChildren<Renderer>(true);
			
			for(int i = 0, length = renderers.Length; i < length; ++i) {
				Material[] materials = renderers[i].sharedMaterials;
				
				for(int j = 0, length2 = materials.Length; j < length2; ++j) {
					if(materials[j].HasProperty("_Cube")) {
						materials[j].SetTexture("_Cube", _environmentMapTexture);
					}
				}
			}
		}
		
		if(_baseGeoPrefab != null) {
			Renderer[] renderers2 = _baseGeoPrefab.GetComponentsInChildren<Renderer>(true);
			
			for(int i = 0, length = renderers2.Length; i < length; ++i) {
				Material[] materials = renderers2[i].sharedMaterials;
				
				for(int j = 0, length2 = materials.Length; j < length2; ++j) {
					if(materials[j].HasProperty("_Cube")) {
						materials[j].SetTexture("_Cube", _environmentMapTexture);
					}
				}				
			}
		}
		
		if(_accessoryGeoPrefab != null) {
			Renderer[] renderers = _accessoryGeoPrefab.GetComponentsInChildren<Renderer>(true);
			
			for(int i = 0, length = renderers.Length; i < length; ++i) {
				Material[] materials = renderers[i].sharedMaterials;
				for(int j = 0, length2 = materials.Length; j < length2; ++j) {
					if(materials[j] != null && materials[j].HasProperty("_Cube")) {
						materials[j].SetTexture("_Cube", _environmentMapTexture);
					}
				}
			}
		}
	}
	
	public IEnumerator UpdateClothSettings ()
	{
		// Hides the indicator shown by LoadCharacterResources, then applies cloth a frame later.
		// An option value of 1 enables cloth; any other value, including the default 0 when unset,
		// disables it.
		NativeUtilities.HideActivityIndicator();
		yield return new WaitForEndOfFrame();
		if(PlayerPrefs.GetInt(GameEngine.OptionsClothKey) == 1) {
			SetClothSettings(true);
		} else {
			SetClothSettings(false);
		}
	}
	
	public void RefreshClothSettings()
	{
		// With cloth on, each SkinnedCloth on the runtime player is switched off and on again.
		if(PlayerPrefs.GetInt(GameEngine.OptionsClothKey) == 1 && _runtimePlayerPrefab != null) {
			Renderer[] renderers = _runtimePlayerPrefab.GetComponentsInChildren<Renderer>(true);
			
			for(int i = 0, length = renderers.Length; i < length; ++i) {
				SkinnedCloth sc = renderers[i].GetComponent<SkinnedCloth>();
				if(sc != null) {
					sc.enabled = false;
					sc.enabled = true;
				}
			}
		}
	}
	
	private void SetClothSettings(bool enable)
	{
		// Applied from this transform, so it covers every model parented under the customizer.
		GraphicsSettings.SetClothSettings(this.transform, enable);
	}
	
	/// <summary>
	/// A named alias for a list of AccessoryData used by the per-character lists.
	/// </summary>
	class AccessoryList : List<AccessoryData> {}
}
