/*
 * Loads powerup and powerup-slot pricing from an XML resource into two dictionaries on a lazily
 * created singleton, merges each item's lock state with SaveLoadManager data, and answers price,
 * lookup and affordability queries. Init must run before any query, since the dictionaries stay
 * null until then; Destroy drops the data and the singleton, so the next instance access creates a
 * fresh object that needs Init again. A powerup's lock state is worked out at read time from a
 * stored flag, its unlock requirements and a purchase check. A slot's lock state is whatever
 * SaveLoadManager returns when it is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;

public class PowerupEconomy : ScriptableObject {

	/// <summary>
	/// Per-powerup record; a -1 price or unlock price means the XML gave none or gave a value that
	/// did not parse.
	/// </summary>
	public class PowerupVO {
		UIPowerup.POWERUP _id;
		int _price = -1;
		int _unlockPrice = -1;
		StoreKitAppSpecific.STORE_ITEM _storeID = StoreKitAppSpecific.STORE_ITEM.None;
		string _storePrice = string.Empty;
		bool _locked = true;
		string _description = string.Empty;
		string _title = string.Empty;

		public UIPowerup.POWERUP id {
			get { return _id; }
			set { _id = value; }
		}

		public int price {
			get { return _price; }
			set { _price = value; }
		}

		public int unlockPrice {
			get { return _unlockPrice; }
			set { _unlockPrice = value; }
		}

		public StoreKitAppSpecific.STORE_ITEM storeID {
			get { return _storeID; }
			set { _storeID = value; }
		}

		public string storePrice {
			get { return _storePrice; }
			set { _storePrice = value; }
		}

		public string description {
			get { return _description; }
			set { _description = value; }
		}

		public string title {
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>
		/// Maps each requirement type to its list of values; it stays null until
		/// AddUnlockRequirement runs, and that switches locked to the requirement-based rule.
		/// </summary>
		private Dictionary<StoreKitAppSpecific.UNLOCK_REQUIREMENT, List<string>> _unlockRequirements;

		public bool locked {
			get {
				// With requirements, meeting any one group unlocks: a stored flag of true with one
				// of two groups met reads false. Without requirements, a true UnlockedPurchase
				// result for the TimeSaver item clears the lock of every such powerup.
				bool tmpUnlockValue = true;
				if (_unlockRequirements != null) {
					tmpUnlockValue = false;
					foreach (KeyValuePair<StoreKitAppSpecific.UNLOCK_REQUIREMENT, List<string>> pair in _unlockRequirements) {
						tmpUnlockValue |= StoreKitAppSpecific.RequirementMet(pair.Key, pair.Value.ToArray());
					}
					return _locked && !tmpUnlockValue;
				} else {
					return _locked && !SaveLoadManager.instance.UnlockedPurchase(StoreKitAppSpecific.STORE_ITEM.TimeSaver.ToString());
				}
			}
			// Stores only the raw flag; every read recomputes the result from it.
			set { _locked = value; }
		}

		public void SetPowerupLocked(bool isLocked) {
			locked = isLocked;
			// Saves the value read back through the getter, not the argument, so a met requirement
			// saves false even when isLocked is true.
			SaveLoadManager.instance.SetPowerupLock(_id, locked);
		}

		public void AddUnlockRequirement(StoreKitAppSpecific.UNLOCK_REQUIREMENT requirement, string requirementValue) {
			if (_unlockRequirements == null) {
				_unlockRequirements = new Dictionary<StoreKitAppSpecific.UNLOCK_REQUIREMENT, List<string>>();
			}

			// Repeated requirement types append to one list, and duplicate values are kept.
			if (!_unlockRequirements.ContainsKey(requirement)) {
				List<string> tmpUnlockRequirement = new List<string>();
				tmpUnlockRequirement.Add(requirementValue);
				_unlockRequirements.Add(requirement, tmpUnlockRequirement);
			} else {
				_unlockRequirements[requirement].Add(requirementValue);
			}
		}

		public override string ToString() {
			string tmpUnlockRequirementString = string.Empty;
			if (_unlockRequirements != null) {
				foreach (KeyValuePair<StoreKitAppSpecific.UNLOCK_REQUIREMENT, List<string>> pair in _unlockRequirements) {
					// Each group renders as TYPE|value|value followed by a comma.
					tmpUnlockRequirementString += pair.Key;
					for (int i = 0, loop = pair.Value.Count; i < loop; ++i) {
						tmpUnlockRequirementString += string.Format("|{0}", pair.Value[i]);
					}
					tmpUnlockRequirementString += ",";
				}
			}

			return "ID: " + _id.ToString() + " Price: " + _price + " StoreID: " + _storeID.ToString() + " StorePrice: " + _storePrice + " UnlockPrice: " + _unlockPrice + " UnlockReqs: " + tmpUnlockRequirementString;
		}
	}

	public class PowerupSlotVO {
		int _id;
		int _price = -1;
		StoreKitAppSpecific.STORE_ITEM _storeID = StoreKitAppSpecific.STORE_ITEM.None;
		string _storePrice = string.Empty;
		bool _locked = true;

		public int id {
			get { return _id; }
			set { _id = value; }
		}

		public int price {
			get { return _price; }
			set { _price = value; }
		}

		public StoreKitAppSpecific.STORE_ITEM storeID {
			get { return _storeID; }
			set { _storeID = value; }
		}

		public string storePrice {
			get { return _storePrice; }
			set { _storePrice = value; }
		}

		public bool locked {
			get { return _locked; }
			// Passes _id and the value to SaveLoadManager and keeps what it returns, so id must be
			// set before locked.
			set { _locked = SaveLoadManager.instance.SetPowerupSlotLockState(_id, value); }
		}

		public override string ToString() {
			return "ID: " + _id + " Price: " + _price + " StoreID: " + _storeID.ToString() + " StorePrice: " + _storePrice + " Locked: " + locked;
		}
	}

	private static PowerupEconomy _instance;
	public static PowerupEconomy instance {
		get {
			if (_instance == null) {
                // Created in code rather than loaded as an asset, and kept across scene loads by
                // DontDestroyOnLoad.
                _instance = ScriptableObject.CreateInstance<PowerupEconomy>();
                DontDestroyOnLoad(_instance);
			}
			return _instance;
		}
	}

    private Dictionary<UIPowerup.POWERUP, PowerupVO> _powerupData;
    private Dictionary<int, PowerupSlotVO> _powerupSlotData;

    public void Destroy() {
       if (_powerupData != null) {
            _powerupData.Clear();
        }
        _powerupData = null;

        if (_powerupSlotData != null) {
            _powerupSlotData.Clear();
        }
        _powerupSlotData = null;

        _instance = null;
        UnityEngine.Object.Destroy(this);
    }

	public void Init() {
		if (_powerupData == null) {
			_powerupData = new Dictionary<UIPowerup.POWERUP, PowerupVO>();
		}
		// Emptying both maps lets Init run again; otherwise Dictionary.Add would throw on the
		// first id already loaded.
		_powerupData.Clear();
		
		if (_powerupSlotData == null) {
			_powerupSlotData = new Dictionary<int, PowerupSlotVO>();
		}
		_powerupSlotData.Clear();

		// Reads the GameData/powerups text asset from Resources; it is unloaded again once parsing
		// ends.
		TextAsset tmpText = (TextAsset)Resources.Load("GameData/powerups");
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(tmpText.text);

		SaveLoadManager tmpSaveDataInstance = SaveLoadManager.instance;

		// Each Data/Powerup element becomes one PowerupVO; a missing or unparsable numeric
		// attribute leaves -1.
		XmlNodeList xmlNodeList = xmlDoc.SelectNodes("Data/Powerup");
		for (int i = 0; i < xmlNodeList.Count; i++) {
			PowerupVO tmpPowerupVO = new PowerupVO();

			XmlAttributeCollection xmlAttributeList = xmlNodeList[i].Attributes;
			if (xmlAttributeList["id"] != null) {
				UIPowerup.POWERUP poweruptTmpValue;
				Utilities.TryParseEnum<UIPowerup.POWERUP>(xmlAttributeList["id"].Value, out poweruptTmpValue, UIPowerup.POWERUP.NONE);
				tmpPowerupVO.id = poweruptTmpValue;
			}

			tmpPowerupVO.price = -1;
			int tmpIntValue = 0;
			if (xmlAttributeList["price"] != null && int.TryParse(xmlAttributeList["price"].Value, out tmpIntValue)) {
				tmpPowerupVO.price = tmpIntValue;
			}

			tmpPowerupVO.unlockPrice = -1;
			if (xmlAttributeList["unlockprice"] != null && int.TryParse(xmlAttributeList["unlockprice"].Value, out tmpIntValue)) {
				tmpPowerupVO.unlockPrice = tmpIntValue;
			}

			if (xmlAttributeList["storeprice"] != null) {
				tmpPowerupVO.storePrice = xmlAttributeList["storeprice"].InnerText;
			}

			if (xmlAttributeList["description"] != null) {
				tmpPowerupVO.description = xmlAttributeList["description"].InnerText;
			}

			if (xmlAttributeList["title"] != null) {
				tmpPowerupVO.title = xmlAttributeList["title"].InnerText;
			}

			if (xmlAttributeList["unlockrequirement"] != null) {
				// Entries are joined by '|' and each has the form TYPE:value, so X:1|Y:2 adds two
				// entries. Every entry needs a ':' for tmpSplit[1] to exist, and any text after a
				// second ':' is dropped.
				string[] tmpUnlockRequirementSplit = xmlAttributeList["unlockrequirement"].InnerText.Split('|');
				for (int j = 0, loop = tmpUnlockRequirementSplit.Length; j < loop; ++j) {
					string[] tmpSplit = tmpUnlockRequirementSplit[j].Split(':');
					StoreKitAppSpecific.UNLOCK_REQUIREMENT unlockReqTmpValue;
					Utilities.TryParseEnum<StoreKitAppSpecific.UNLOCK_REQUIREMENT>(tmpSplit[0], out unlockReqTmpValue, StoreKitAppSpecific.UNLOCK_REQUIREMENT.NONE);
					tmpPowerupVO.AddUnlockRequirement(unlockReqTmpValue, tmpSplit[1]);
				}
			}

			bool tmpBoolValue = true;
			// Requirements were added above, so the getter in the &= below already applies them: a
			// saved lock of true with a met requirement reads false, and false is what gets
			// stored. An XML locked="false" forces the item unlocked.
			tmpPowerupVO.locked = tmpSaveDataInstance.PowerupLocked(tmpPowerupVO.id);
			if (xmlAttributeList["locked"] != null && bool.TryParse(xmlAttributeList["locked"].Value, out tmpBoolValue)) {
				tmpPowerupVO.locked &= tmpBoolValue;
			}

			tmpPowerupVO.storeID = StoreKitAppSpecific.STORE_ITEM.None;
			// storeprice is read first so GetPrice can receive it. The price lookup runs only when
			// parsing succeeds, but storeID is assigned whatever TryParseEnum produced either way.
			if (xmlAttributeList["storeid"] != null) {
				StoreKitAppSpecific.STORE_ITEM tmpStoreType;
				if (Utilities.TryParseEnum<StoreKitAppSpecific.STORE_ITEM>(xmlAttributeList["storeid"].InnerText, out tmpStoreType, StoreKitAppSpecific.STORE_ITEM.None)) {
					tmpPowerupVO.storePrice = StoreKitAppSpecific.GetPrice(tmpStoreType, tmpPowerupVO.storePrice);
				}
				tmpPowerupVO.storeID = tmpStoreType;
			}

			// Dictionary.Add throws on a repeated key, so two elements that share an id, or that
			// fall back to the same id, stop loading.
			_powerupData.Add(tmpPowerupVO.id, tmpPowerupVO);
		}

		xmlNodeList = xmlDoc.SelectNodes("Data/Slot");
		for (int i = 0; i < xmlNodeList.Count; i++) {
			PowerupSlotVO tmpPowerupSlotVO = new PowerupSlotVO();

			XmlAttributeCollection xmlAttributeList = xmlNodeList[i].Attributes;
			// id is set before locked because the locked setter hands _id to SaveLoadManager; a
			// missing or bad id gives -1.
			tmpPowerupSlotVO.id = -1;
			int tmpIntValue = 0;
			if (xmlAttributeList["id"] != null && int.TryParse(xmlAttributeList["id"].Value, out tmpIntValue)) {
				tmpPowerupSlotVO.id = tmpIntValue;
			}

			tmpPowerupSlotVO.price = -1;
			if (xmlAttributeList["price"] != null && int.TryParse(xmlAttributeList["price"].Value, out tmpIntValue)) {
				tmpPowerupSlotVO.price = tmpIntValue;
			}

			bool tmpBoolValue = true;
			// Both assignments go through the setter, so SaveLoadManager receives the saved state
			// first and then the state combined with the XML.
			tmpPowerupSlotVO.locked = tmpSaveDataInstance.GetPowerupSlotLockState(tmpPowerupSlotVO.id);
			if (xmlAttributeList["locked"] != null && bool.TryParse(xmlAttributeList["locked"].Value, out tmpBoolValue)) {
				tmpPowerupSlotVO.locked &= tmpBoolValue;
			}

			if (xmlAttributeList["storeprice"] != null) {
				tmpPowerupSlotVO.storePrice = xmlAttributeList["storeprice"].InnerText;
			}

			tmpPowerupSlotVO.storeID = StoreKitAppSpecific.STORE_ITEM.None;
			if (xmlAttributeList["storeid"] != null) {
				StoreKitAppSpecific.STORE_ITEM tmpStoreType;
				if (Utilities.TryParseEnum<StoreKitAppSpecific.STORE_ITEM>(xmlAttributeList["storeid"].InnerText, out tmpStoreType, StoreKitAppSpecific.STORE_ITEM.None)) {
					tmpPowerupSlotVO.storePrice = StoreKitAppSpecific.GetPrice(tmpStoreType, tmpPowerupSlotVO.storePrice);
				}
				tmpPowerupSlotVO.storeID = tmpStoreType;
			}
			
			_powerupSlotData.Add(tmpPowerupSlotVO.id, tmpPowerupSlotVO);
		}

		xmlDoc = null;
		Resources.UnloadAsset(tmpText);
		tmpText = null;
	}

	public int GetAvailablePurchases(long availableCurrency) {
		int tmpPurchasesAvailable = 0;
		// Counts affordable items: locked powerups at their unlock price, unlocked powerups at
		// their price, and locked slots only. A -1 price is below any non-negative balance, so an
		// item with no price counts as affordable.
		foreach(var powerupData in _powerupData.Values) {
			if (powerupData.locked) {
				if (powerupData.unlockPrice <= availableCurrency) {
					tmpPurchasesAvailable++;
				}
			} else {
				if (powerupData.price <= availableCurrency) {
					tmpPurchasesAvailable++;
				}
			}
		}
		foreach(var slotData in _powerupSlotData.Values) {
			if (slotData.locked && slotData.price <= availableCurrency) {
				tmpPurchasesAvailable++;
			}
		}

		return tmpPurchasesAvailable;
	}

	public int GetPowerupPriceFromEnum(UIPowerup.POWERUP powerup) {
		if (_powerupData.ContainsKey(powerup)) {
			PowerupVO tmpPowerupVO = _powerupData[powerup];
			// Locked powerups cost their unlock price and others their regular price; unknown ids
			// give -1, as in the lookups below.
			return tmpPowerupVO.locked ? tmpPowerupVO.unlockPrice : tmpPowerupVO.price;
		} else {
			return -1;
		}
	}

	public int GetPowerupUnlockPriceFromEnum(UIPowerup.POWERUP powerup) {
		if (_powerupData.ContainsKey(powerup)) {
			return _powerupData[powerup].unlockPrice;
		} else {
			return -1;
		}
	}

	public PowerupVO GetPowerupDataFromEnum(UIPowerup.POWERUP powerup) {
		if (_powerupData.ContainsKey(powerup)) {
			return _powerupData[powerup];
		} else {
			return null;
		}
	}

	public int GetPowerupSlotPriceFromIndexID(int index) {
		if (_powerupSlotData.ContainsKey(index)) {
			return _powerupSlotData[index].price;
		} else {
			return -1;
		}
	}

	public PowerupSlotVO GetPowerupSlotDataFromIndexID(int index) {
		if (_powerupSlotData.ContainsKey(index)) {
			return _powerupSlotData[index];
		} else {
			return null;
		}
	}

	public void SetPowerupSlotStateFromIndexID(int index, bool locked) {
		// Unknown indices are ignored; known ones save through the slot's locked setter.
		if (_powerupSlotData.ContainsKey(index)) {
			_powerupSlotData[index].locked = locked;
		}
	}
}
