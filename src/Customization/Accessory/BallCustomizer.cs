/*
 * Reads the ball list once from an XML text resource and keeps one selected index into it, loading
 * that ball's prefab each time the index moves. A ball's lock comes from its XML 'locked'
 * attribute, cleared when SaveLoadManager has recorded the ball as unlocked, and later cleared in
 * memory by purchase, bundle or requirement unlocks. The selection starts at the saved current
 * ball and SaveCurrent writes it back. Each newly loaded prefab gets the last environment map
 * passed to UpdateBallEnvironmentMap.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Ball counterpart of AccessoryCustomizer: the list of balls from GameData/balldata, the selected ball
/// (its prefab, lock, price and data), unlocking by purchase, bundle or purchase requirement, and the saved current ball.
/// </summary>
public class BallCustomizer : MonoBehaviour
{
	const string BALL_DATA_PATH = "GameData/balldata";

	List<BallXMLData> _balls = new List<BallXMLData>();
	/// <summary>
	/// Keyed by bundle ID, so each bundle keeps only its first ball with a friend requirement above
	/// 0.
	/// </summary>
	Dictionary<string, BallXMLData> _socialRewardBalls = new Dictionary<string, BallXMLData>();
	int _selectedIndex = 0;
	Object _selectedBallPrefab;
	/// <summary>
	/// Stays null until UpdateBallEnvironmentMap is first called.
	/// </summary>
	Texture _environmentMapTexture;

	static BallCustomizer _instance = null;

	public static BallCustomizer instance {
		get {
			// only create a BallCustomizer if one doesn't already exist
			if (_instance == null) {
				// AddComponent runs Awake at once, which sets _instance, so the line below returns
				// the new component.
				new GameObject("BallCustomizer").AddComponent<BallCustomizer>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Requires at least one Ball node, because an empty list makes every selected-ball accessor
	/// throw.
	/// </summary>
	public BallXMLData selectedBallData	{ get { return _balls[_selectedIndex]; } }
	public bool selectedBallLocked		{ get { return selectedBallData.isLocked; } }
	public int selectedBallPrice		{ get { return selectedBallData.price; } }
	public Object selectedBallPrefab	{ get { return _selectedBallPrefab; } }

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);

		// Order matters: SelectSaved indexes the list that FillBallList builds.
		FillBallList();
		SelectSaved();
	}

	void OnDestroy()
	{
		_balls.Clear();
		_socialRewardBalls.Clear();
		_instance = null;
	}

	void FillBallList()
	{
		SaveLoadManager sm = SaveLoadManager.instance;
		TextAsset text = (TextAsset)Resources.Load(BALL_DATA_PATH);
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(text.text);

		foreach (XmlNode node in xmlDoc.SelectNodes("Data/Ball")) {
			BallXMLData data = new BallXMLData();
			data.id = Attribute(node, "id", string.Empty);
			data.accessoryName = Attribute(node, "name", string.Empty);
			data.prefabPath = Attribute(node, "prefab", string.Empty);
			data.bundleID = Attribute(node, "bundleid", string.Empty);
			data.bundleName = Attribute(node, "bundlename", string.Empty);
			data.storePrice = Attribute(node, "storeprice", string.Empty);
			data.description = Attribute(node, "description", string.Empty);

			bool locked = false;
			bool.TryParse(Attribute(node, "locked", "false"), out locked);
			// The save record overrides the XML, so a ball locked in XML but unlocked in the save
			// starts unlocked.
			data.isLocked = locked && !sm.UnlockedBall(data.id);

			// A missing price gives -1, but an empty or unparsable one gives 0 because TryParse
			// writes 0 on failure; negative prices are the requirement codes that
			// UnlockBallForPurchaseEnum matches.
			int.TryParse(Attribute(node, "price", "-1"), out data.price);
			int.TryParse(Attribute(node, "friends", "0"), out data.friendRequirement);

			// When storeid names a store item, storePrice becomes what GetPrice returns for that
			// item, given the attribute text.
			if (Utilities.TryParseEnum<StoreKitAppSpecific.STORE_ITEM>(Attribute(node, "storeid", string.Empty), out data.storeID, StoreKitAppSpecific.STORE_ITEM.None)) {
				data.storePrice = StoreKitAppSpecific.GetPrice(data.storeID, data.storePrice);
			}

			_balls.Add(data);

			if (data.friendRequirement > 0 && !_socialRewardBalls.ContainsKey(data.bundleID)) {
				_socialRewardBalls.Add(data.bundleID, data);
			}
		}
	}

	static string Attribute(XmlNode node, string name, string fallback)
	{
		XmlAttribute attribute = node.Attributes[name];
		// Only a missing attribute takes the fallback; a present but empty one returns an empty
		// string.
		return attribute != null ? attribute.InnerText : fallback;
	}

	// the saved current ball, or the first one when it is unknown or locked
	void SelectSaved()
	{
		_selectedIndex = 0;
		string current = SaveLoadManager.instance.currentBall;
		for (int i = 0; i < _balls.Count; ++i) {
			// A locked saved ball is skipped, which leaves index 0 even if that ball is locked
			// too.
			if (_balls[i].id == current && !_balls[i].isLocked) {
				_selectedIndex = i;
				break;
			}
		}
		LoadSelectedPrefab();
	}

	void LoadSelectedPrefab()
	{
		_selectedBallPrefab = Resources.Load(selectedBallData.prefabPath);
		UpdateBallEnvironmentMap(_environmentMapTexture);
	}

	public Object SelectNextBallPrefab()
	{
		// Wraps in both directions: with 5 balls, Next takes index 4 to 0 and Previous takes 0 to
		// 4.
		_selectedIndex = _selectedIndex + 1 >= _balls.Count ? 0 : _selectedIndex + 1;
		LoadSelectedPrefab();
		return _selectedBallPrefab;
	}

	public Object SelectPreviousBallPrefab()
	{
		_selectedIndex = _selectedIndex - 1 < 0 ? _balls.Count - 1 : _selectedIndex - 1;
		LoadSelectedPrefab();
		return _selectedBallPrefab;
	}

	// leaving the ball selection: a locked ball falls back to the saved one (and is shown again), an unlocked one is kept
	public void HandleLockedSelection(bool inCustomizer)
	{
		if (selectedBallLocked) {
			SelectSaved();
			// Instantiates the restored prefab through AccessoryCustomizer so the shown ball
			// matches the selection.
			AccessoryCustomizer.instance.InstantiateBallObject(_selectedBallPrefab, inCustomizer);
		} else {
			SaveCurrent();
		}
	}

	public void SaveCurrent()
	{
		SaveLoadManager.instance.currentBall = selectedBallData.id;
	}

	public string GetSelectedBallAccessoryName()
	{
		return selectedBallData.accessoryName;
	}

	public void UnlockSelectedBall()
	{
		BallXMLData data = selectedBallData;
		// A bundled ball unlocks every ball that shares its bundle ID; these flags change only in
		// memory here.
		if (data.bundleID.Length > 0) {
			UnlockBallBundle(data.bundleID);
		} else {
			data.isLocked = false;
		}
	}

	public void UnlockBallBundle(string bundleID)
	{
		if (bundleID.Length == 0) return;

		for (int i = 0; i < _balls.Count; ++i) {
			if (_balls[i].bundleID.Equals(bundleID)) {
				_balls[i].isLocked = false;
			}
		}
	}

	public void UnlockBallForPurchaseEnum(StoreKitAppSpecific.REQUIREMENT_ENUM requirement)
	{
		int reqInt = (int)requirement;
		for (int i = 0; i < _balls.Count; ++i) {
			// Only negative prices are requirement codes, so a requirement valued 0 or above never
			// matches.
			if (_balls[i].price < 0 && _balls[i].price == reqInt) {
				_balls[i].isLocked = false;
			}
		}
	}

	public BallXMLData[] GetSocialRewardBallDataList()
	{
		BallXMLData[] array = new BallXMLData[_socialRewardBalls.Count];
		_socialRewardBalls.Values.CopyTo(array, 0);
		return array;
	}

	// the venue's reflection map on the selected ball's materials
	public void UpdateBallEnvironmentMap(Texture environmentMap)
	{
		_environmentMapTexture = environmentMap;
		// Writes into the prefab's shared materials, so every instance using them gets the map;
		// materials without a _Cube property are left alone.
		Renderer[] renderers = ((GameObject)_selectedBallPrefab).GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; ++i) {
			Material[] materials = renderers[i].sharedMaterials;
			for (int j = 0; j < materials.Length; ++j) {
				if (materials[j] != null && materials[j].HasProperty("_Cube")) {
					materials[j].SetTexture("_Cube", environmentMap);
				}
			}
		}
	}
}
