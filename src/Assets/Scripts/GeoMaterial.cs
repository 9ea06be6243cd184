using UnityEngine;

/// <summary>
/// One material option of an AccessoryData: the material (and the jersey label material for it)
/// with the id, name, price and lock state of its entry in the character's customization xml.
/// </summary>
public class GeoMaterial
{
	AccessoryXMLData _xmlData;

	public Material material { get; set; }
	public Material childMaterial { get; set; }
	public string id { get; set; }
	public string name { get; set; }
	public int price { get; set; }

	// kept by the xml data, which saves unlocks through SaveLoadManager
	public bool isLocked
	{
		get { return _xmlData.isLocked; }
		set { _xmlData.isLocked = value; }
	}

	public GeoMaterial(Material material, Material childMaterial, AccessoryXMLData xmlData)
	{
		_xmlData = xmlData;
		this.material = material;
		this.childMaterial = childMaterial;
		id = xmlData.id;
		name = xmlData.accessoryName;
		price = xmlData.price;
	}

	public void UnlockAccessoryByBundleID(string bundleId)
	{
		if (InBundle(bundleId)) {
			isLocked = false;
		}
	}

	public void LockAccessoryByBundleID(string bundleId)
	{
		if (InBundle(bundleId)) {
			isLocked = true;
		}
	}

	// an entry without a bundle is in no bundle
	bool InBundle(string bundleId)
	{
		return bundleId.Length > 0 && _xmlData.bundleID.Equals(bundleId);
	}
}
