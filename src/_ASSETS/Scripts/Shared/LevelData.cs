using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>The data container for the levels/courts and game modes</summary>
public class LevelData : ScriptableObject
{
    /// <summary>
    /// Created lazily by the instance getter below and cleared by Destroy, so the next access after
    /// Destroy builds a fresh object.
    /// </summary>
    private static LevelData _instance;

    /// <summary>An array of the levels/courts</summary>
    private Dictionary<LoadManager.ENVIRONMENT, EnvironmentData> _environmentData;		// array of environments

    /// <summary>An array of the game modes</summary>
    private Dictionary<LoadManager.GAME_MODE, GameModeData> _gameModeData;				// array of game modes

    /// <summary>Gets the instance.</summary>
    /// <value>The instance.</value>
    public static LevelData instance
    {
        get
        {
            // The dictionaries stay null until Init runs, so every lookup method throws if it is
            // called before Init.
            if (_instance == null)
            {
                _instance = ScriptableObject.CreateInstance<LevelData>();
                // Survives scene loads, so the parsed data is shared by every scene until Destroy
                // is called.
                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    /// <summary>Destroys this instance.</summary>
    public void Destroy()
    {
        if (_environmentData != null)
        {
            _environmentData.Clear();
        }
        _environmentData = null;

        if (_gameModeData != null)
        {
            _gameModeData.Clear();
        }
        _gameModeData = null;

        // Clearing the static first lets the instance getter create a new object instead of
        // returning the destroyed one.
        _instance = null;
        Destroy(this);
    }

    /// <summary>Initializes this instance.</summary>
    public void Init()
    {
        // clear those caches!

        if (_environmentData == null)
        {
            // Init can be called again. The existing dictionaries are emptied and the XML is
            // reparsed, otherwise the Add calls below would hit duplicate keys.
            _environmentData = new Dictionary<LoadManager.ENVIRONMENT, EnvironmentData>();
        }
        _environmentData.Clear();

        if (_gameModeData == null)
        {
            _gameModeData = new Dictionary<LoadManager.GAME_MODE, GameModeData>();
        }
        _gameModeData.Clear();

        // load in and parse level and game mode xml 
        TextAsset xmlData = (TextAsset)Resources.Load("GameData/modes");
        XmlDocument doc = new XmlDocument();
        // Throws if GameData/modes is missing, because the loaded asset would be null.
        doc.LoadXml(xmlData.text);

        SaveLoadManager slManager = SaveLoadManager.instance;

        // parse out all the levels/environments
        XmlNodeList environmentNodeList = doc.SelectNodes("Data/Level");
        for (int i = 0; i < environmentNodeList.Count; i++)
        {
            EnvironmentData envData = new EnvironmentData();

            XmlAttributeCollection attributes = environmentNodeList[i].Attributes;
            if (attributes["id"] != null)
            {
                // With no id attribute the entry keeps ENVIRONMENT.NONE, so a second such entry
                // makes the Add below throw.
                envData.environment = Utilities.ParseEnum<LoadManager.ENVIRONMENT>(attributes["id"].Value);
            }
            if (attributes["price"] != null)
            {
                // A missing price keeps -1, which makes the entry money-only. An unparsable price
                // becomes 0, since TryParse writes 0 on failure, so the entry counts as affordable
                // with any currency.
                int.TryParse(attributes["price"].Value, out envData.price);
            }

            bool locked = false;
            if (attributes["locked"] != null)
            {
                // bool.TryParse only accepts "true" or "false" (any case). Any other text leaves
                // the entry unlocked.
                bool.TryParse(attributes["locked"].Value, out locked);
            }
            // This goes through the locked setter, so parsing also writes to save data: LockLevel
            // when still locked, UnlockLevel otherwise.
            envData.locked = locked && !slManager.UnlockedLevel(envData.environment.ToString());

            if (attributes["storeprice"] != null)
            {
                envData.storePrice = attributes["storeprice"].InnerText;
            }

            envData.storeID = StoreKitAppSpecific.STORE_ITEM.None;
            if (attributes["storeid"] != null)
            {
                // Only a recognised store id replaces the XML storeprice, and the XML value is
                // passed to GetPrice. An unknown id leaves storeID at None and keeps the XML text.
                if (Utilities.TryParseEnum<StoreKitAppSpecific.STORE_ITEM>(attributes["storeid"].InnerText, out envData.storeID, StoreKitAppSpecific.STORE_ITEM.None))
                {
                    envData.storePrice = StoreKitAppSpecific.GetPrice(envData.storeID, envData.storePrice);
                }
            }
            if (attributes["displaystring"] != null)
            {
                envData.displayString = attributes["displaystring"].InnerText;
            }

            // StoreDescription is a child element, not an attribute.
            XmlNode storeDescNode = environmentNodeList[i]["StoreDescription"];
            if (storeDescNode != null)
            {
                envData.storeDescription = storeDescNode.InnerText;
            }
            // Throws ArgumentException on a duplicate environment id.
            _environmentData.Add(envData.environment, envData);
        }

        // parse out all the game modes
        environmentNodeList = doc.SelectNodes("Data/GameMode");
        for (int i = 0; i < environmentNodeList.Count; i++)
        {
            GameModeData gamemodeData = new GameModeData();

            XmlAttributeCollection attributes = environmentNodeList[i].Attributes;
            if (attributes["id"] != null)
            {
                gamemodeData.mode = Utilities.ParseEnum<LoadManager.GAME_MODE>(attributes["id"].Value);
            }
            if (attributes["price"] != null)
            {
                int.TryParse(attributes["price"].Value, out gamemodeData.price);
            }

            bool locked = false;
            if (attributes["locked"] != null)
            {
                bool.TryParse(attributes["locked"].Value, out locked);
            }
            // As with environments, this assignment persists the lock state through LockGameMode
            // or UnlockGameMode.
            gamemodeData.locked = locked && !slManager.UnlockedGameMode(gamemodeData.mode.ToString());

            if (attributes["storeprice"] != null)
            {
                gamemodeData.storePrice = attributes["storeprice"].InnerText;
            }
            gamemodeData.storeID = StoreKitAppSpecific.STORE_ITEM.None;
            if (attributes["storeid"] != null)
            {
                if (Utilities.TryParseEnum<StoreKitAppSpecific.STORE_ITEM>(attributes["storeid"].InnerText, out gamemodeData.storeID, StoreKitAppSpecific.STORE_ITEM.None))
                {
                    gamemodeData.storePrice = StoreKitAppSpecific.GetPrice(gamemodeData.storeID, gamemodeData.storePrice);
                }
            }
            if (attributes["displaystring"] != null)
            {
                gamemodeData.displayString = attributes["displaystring"].InnerText;
            }

            XmlNode storeDescNode = environmentNodeList[i]["StoreDescription"];
            if (storeDescNode != null)
            {
                gamemodeData.storeDescription = storeDescNode.InnerText;
            }
            // Throws ArgumentException on a duplicate game mode id.
            _gameModeData.Add(gamemodeData.mode, gamemodeData);
        }

        // clean up
        doc = null;
        // Safe to unload here because the text has already been parsed into doc.
        Resources.UnloadAsset(xmlData);
        xmlData = null;
    }

    /// <summary>Gets the number of available purchases with the given amount of currency.</summary>
    /// <returns>The available purchases.</returns>
    /// <param name="availableCurrency">Available currency.</param>
    public int GetAvailablePurchases(long availableCurrency)
    {
        int availablePurchases = 0;

        // Counts locked items whose price is within the currency. Money-only items (price -1)
        // never count. Example: currency 500 and locked prices 300, 600 and -1 give 1.
        foreach (GameModeData gameModeData in _gameModeData.Values)
        {
            if (gameModeData.locked && !gameModeData.moneyPurchaseOnly)
            {
                // check to see if it's something we can purchase with currency
                if (gameModeData.price <= availableCurrency)
                    availablePurchases++;
            }
        }

        foreach (EnvironmentData envData in _environmentData.Values)
        {
            if (envData.locked && !envData.moneyPurchaseOnly)
            {
                // check to see if it's something we can purchase with currency
                if (envData.price <= availableCurrency)
                    availablePurchases++;
            }
        }

        return availablePurchases;
    }

    /// <summary>Gets the price from the environment data that matches the environment name.</summary>
    /// <returns>The environment price from enum.</returns>
    /// <param name="environment">Environment.</param>
    public int GetEnvironmentPriceFromEnum(LoadManager.ENVIRONMENT environment)
    {
        // An unknown environment returns 0, the same value as a free one.
        if (_environmentData.ContainsKey(environment))
        {
            return _environmentData[environment].price;
        }
        return 0;
    }

    /// <summary>Gets the environment data from enum.</summary>
    /// <returns>The environment data from enum.</returns>
    /// <param name="environment">Environment.</param>
    public EnvironmentData GetEnvironmentDataFromEnum(LoadManager.ENVIRONMENT environment)
    {
        // Returns null for an unknown environment, so callers must check.
        if (_environmentData.ContainsKey(environment))
        {
            return _environmentData[environment];
        }
        return null;
    }

    /// <summary>Gets the price from the game mode data that matches the game mode name.</summary>
    /// <returns>The game mode price from enum.</returns>
    /// <param name="gameMode">Game mode.</param>
    public int GetGameModePriceFromEnum(LoadManager.GAME_MODE gameMode)
    {
        // An unknown game mode returns 0, the same value as a free one.
        if (_gameModeData.ContainsKey(gameMode))
        {
            return _gameModeData[gameMode].price;
        }
        return 0;
    }

    /// <summary>Gets the game mode data from enum.</summary>
    /// <returns>The game mode data from enum.</returns>
    /// <param name="gameMode">Game mode.</param>
    public GameModeData GetGameModeDataFromEnum(LoadManager.GAME_MODE gameMode)
    {
        // Returns null for an unknown game mode, so callers must check.
        if (_gameModeData.ContainsKey(gameMode))
        {
            return _gameModeData[gameMode];
        }
        return null;
    }

    /// <summary>EnvironmentData</summary>
    public class EnvironmentData
    {
        //--------------------------------------
        // PRIVATE MEMBERS
        //--------------------------------------

        private bool _locked = false;									// is the environment locked

        //--------------------------------------
        // PUBLIC MEMBERS
        //--------------------------------------

        /// <summary>The name of the environment</summary>
        public LoadManager.ENVIRONMENT environment = LoadManager.ENVIRONMENT.NONE;

        /// <summary>The price of the environment if it is locked</summary>
        public int price = -1;

        /// <summary>The in-app store based price string</summary>
        public StoreKitAppSpecific.STORE_ITEM storeID = StoreKitAppSpecific.STORE_ITEM.None;
        public string storePrice = string.Empty;
        public string displayString = string.Empty;
        public string storeDescription = string.Empty;

        //--------------------------------------
        // GETTERS / SETTERS
        //--------------------------------------

        /// <summary>Gets or sets a value indicating whether this environment is locked.</summary>
        /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
        public bool locked
        {
            get
            {
                // Owning the TimeSaver purchase reports every environment as unlocked, whatever
                // _locked holds.
                return _locked && !SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString());
            }
            set
            {
                // The assigned value is not stored directly. It is written to save data, and
                // _locked is then reread from the save.
                SaveLoadManager slManager = SaveLoadManager.instance;
                if (!value)
                {
                    slManager.UnlockLevel(environment.ToString());
                }
                else
                {
                    slManager.LockLevel(environment.ToString());
                }
                _locked = !slManager.UnlockedLevel(environment.ToString());
            }
        }

        /// <summary>Gets a value indicating whether this environment is a money-only purchase.</summary>
        /// <value><c>true</c> if money purchase only; otherwise, <c>false</c>.</value>
        public bool moneyPurchaseOnly
        {
            // -1 is the default and the value kept when the XML has no price attribute. It marks
            // items that cannot be bought with in-game currency.
            get { return price == -1; }
        }

        /// <summary>Tos the string.</summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // Reading locked here queries SaveLoadManager.
            return "Environment: " + environment.ToString() + " Price: " + price + " Locked: " + locked + "DisplayString: " + displayString;
        }
    }

    /// <summary>GameModeData</summary>
    public class GameModeData
    {
        //--------------------------------------
        // PRIVATE MEMBERS
        //--------------------------------------

        private bool _locked = false;									// is the game mode locked

        //--------------------------------------
        // PUBLIC MEMBERS
        //--------------------------------------

        /// <summary>The name of the game mode</summary>
        public LoadManager.GAME_MODE mode = LoadManager.GAME_MODE.NONE;

        /// <summary>The price of the environment if it is locked</summary>
        public int price = -1;
        public StoreKitAppSpecific.STORE_ITEM storeID = StoreKitAppSpecific.STORE_ITEM.None;
        public string storePrice = string.Empty;
        public string displayString = string.Empty;
        public string storeDescription = string.Empty;

        //--------------------------------------
        // GETTERS / SETTERS
        //--------------------------------------

        /// <summary>Gets or sets a value indicating whether this mode is locked.</summary>
        /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
        public bool locked
        {
            get
            {
                // Owning the TimeSaver purchase reports every game mode as unlocked.
                return _locked && !SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString());
            }
            set
            {
                SaveLoadManager slManager = SaveLoadManager.instance;
                if (!value)
                {
                    slManager.UnlockGameMode(mode.ToString());
                }
                else
                {
                    slManager.LockGameMode(mode.ToString());
                }
                // Unlike environments, the unlockAll tuning flag also forces game modes to
                // unlocked.
                _locked = !slManager.UnlockedGameMode(mode.ToString()) && !GameTuningCommon.instance.unlockAll;
            }
        }

        /// <summary>Gets a value indicating whether this mode is a money-only purchase.</summary>
        /// <value><c>true</c> if money purchase only; otherwise, <c>false</c>.</value>
        public bool moneyPurchaseOnly
        {
            // -1 marks a game mode that cannot be bought with in-game currency.
            get { return price == -1; }
        }

        /// <summary>Tos the string.</summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // Reading locked here queries SaveLoadManager and GameTuningCommon.
            return "Mode: " + mode.ToString() + " Price: " + price + " Locked: " + locked + " DisplayString: " + displayString;
        }
    }
}
