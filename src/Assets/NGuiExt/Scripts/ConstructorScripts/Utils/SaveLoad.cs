/// <summary>
/// Keeps a game-data XML document in memory. It loads the document from an encrypted file in the
/// persistent data folder, or from a bundled text resource if that fails, and saves it encrypted to
/// the file and to a cloud save. Callers read and change nodes by XPath, so LoadData must run
/// before any of them because every accessor uses the shared document. A node can carry a hash
/// attribute, an MD5 of its name, text, a key string and its other attributes; reads that check the
/// hash return an empty result when it does not match.
/// </summary>
public static class SaveLoad
{
	private static System.Xml.XmlDocument xmlDoc;

	public static string saveLoadFilename = "data.xml";

	/// <summary>
	/// Appended after the node's name and text in every hash input.
	/// </summary>
	private static string hashKey = "HASH_KEY_PLACEHOLDER";

	public static void LoadData()
	{
		string value = string.Empty;
		try
		{
			System.IO.FileStream stream = System.IO.File.OpenRead(UnityEngine.Application.persistentDataPath + "/" + SaveLoad.saveLoadFilename);
			System.IO.StreamReader streamReader = new System.IO.StreamReader(stream, System.Text.Encoding.UTF8);
			value = streamReader.ReadToEnd();
			streamReader.Close();
			streamReader = null;
			value = DecryptEncrypt.Decrypt(value);
		}
		catch
		{
			// Any exception while opening, reading or decrypting the file falls back to the
			// bundled "GameData/data" resource.
			value = ((UnityEngine.Resources.Load("GameData/data") as UnityEngine.TextAsset).text as string);
		}
		SaveLoad.xmlDoc = new System.Xml.XmlDocument();
		// With no resolver, parsing does not fetch external DTDs or entities.
		SaveLoad.xmlDoc.XmlResolver = null;
		SaveLoad.xmlDoc.LoadXml(value);
	}

	public static void SaveData()
	{
		string xMLStringData = SaveLoad.GetXMLStringData();
		// The XML is serialized and encrypted once, and the same ciphertext goes to the local file
		// and to the cloud save.
		xMLStringData = DecryptEncrypt.Encrypt(xMLStringData);
		SaveLoad.SaveEncryptedData(xMLStringData);
		GooglePlayCloud.SaveState(xMLStringData);
	}

	public static void SaveEncryptedData(string data)
	{
		string value = data;
		// FileMode.Create overwrites any existing save file.
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(System.IO.File.Open(UnityEngine.Application.persistentDataPath + "/" + SaveLoad.saveLoadFilename, System.IO.FileMode.Create), System.Text.Encoding.UTF8);
		streamWriter.Write(value);
		streamWriter.Flush();
		streamWriter.Close();
		streamWriter = null;
	}

	private static string GetXMLStringData()
	{
		string result;
		using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
		{
			using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringWriter))
			{
				SaveLoad.xmlDoc.WriteTo(xmlWriter);
				xmlWriter.Flush();
				result = stringWriter.GetStringBuilder().ToString();
			}
		}
		return result;
	}

	/// <summary>
	/// The element path's last '/' separates the parent path from the element name, and it must
	/// contain one. varAttributes is read as name/value pairs, so it must hold an even number of
	/// strings. Every node the XPath matches is updated; if none match, one element is created.
	/// </summary>
	public static void UpdateNode(string element, string elementValue, bool createHash, bool autoCreateNode, bool overrideAttributes, params string[] varAttributes)
	{
		System.Xml.XmlNodeList xmlNodeList = SaveLoad.xmlDoc.SelectNodes(element);
		if (xmlNodeList.Count > 0)
		{
			for (int i = 0; i < xmlNodeList.Count; i++)
			{
				if (overrideAttributes)
				{
					// This also removes any existing hash, which createHash can rebuild below.
					xmlNodeList[i].Attributes.RemoveAll();
				}
				xmlNodeList[i].InnerText = elementValue;
				for (int j = 0; j < varAttributes.Length; j += 2)
				{
					if (!string.IsNullOrEmpty(varAttributes[j]))
					{
						System.Xml.XmlAttribute xmlAttribute = SaveLoad.xmlDoc.CreateAttribute(string.Empty, varAttributes[j], string.Empty);
						if (!string.IsNullOrEmpty(varAttributes[j + 1]))
						{
							xmlAttribute.InnerText = varAttributes[j + 1];
						}
						// Append replaces an existing attribute of the same name, so repeated
						// updates do not duplicate it. Here, unlike when a new element is created,
						// an empty value still adds the attribute.
						xmlNodeList[i].Attributes.Append(xmlAttribute);
					}
				}
			}
		}
		else
		{
			bool flag = true;
			// For example, "Data/Coins" gives the parent path "Data" and the new element name
			// "Coins".
			int num = element.LastIndexOf("/");
			string xpath = element.Substring(0, num);
			System.Xml.XmlNode xmlNode = SaveLoad.xmlDoc.SelectSingleNode(xpath);
			if (xmlNode == null)
			{
				if (autoCreateNode)
				{
					xmlNode = SaveLoad.CreateNode(xpath);
				}
				else
				{
					// Nothing is created in this case; the hash step below then finds no node and
					// does nothing.
					flag = false;
				}
			}
			if (flag)
			{
				string name = element.Substring(num + 1, element.Length - num - 1);
				System.Xml.XmlElement xmlElement = SaveLoad.xmlDoc.CreateElement(string.Empty, name, string.Empty);
				xmlElement.InnerText = elementValue;
				for (int k = 0; k < varAttributes.Length; k += 2)
				{
					if (!string.IsNullOrEmpty(varAttributes[k]))
					{
						// On a fresh element this is only true when a name repeats earlier in
						// varAttributes; the later value then overwrites, even if it is empty.
						if (xmlElement.HasAttribute(varAttributes[k]))
						{
							xmlElement.SetAttribute(varAttributes[k], varAttributes[k + 1]);
						}
						else if (!string.IsNullOrEmpty(varAttributes[k + 1]))
						{
							System.Xml.XmlAttribute xmlAttribute2 = SaveLoad.xmlDoc.CreateAttribute(string.Empty, varAttributes[k], string.Empty);
							xmlAttribute2.InnerText = varAttributes[k + 1];
							xmlElement.SetAttributeNode(xmlAttribute2);
						}
					}
				}
				xmlNode.AppendChild(xmlElement);
			}
		}
		if (createHash)
		{
			// Only the first match gets a hash. It is computed after all attributes are set, and
			// Append replaces any older hash.
			System.Xml.XmlNode xmlNode2 = SaveLoad.xmlDoc.SelectSingleNode(element);
			if (xmlNode2 != null)
			{
				string inputString = SaveLoad.GenerateHashValue(xmlNode2);
				System.Xml.XmlAttribute xmlAttribute3 = SaveLoad.xmlDoc.CreateAttribute(string.Empty, "hash", string.Empty);
				xmlAttribute3.InnerText = MD5.Md5Sum(inputString);
				xmlNode2.Attributes.Append(xmlAttribute3);
			}
		}
	}

	/// <summary>
	/// Returns empty when the node is missing or its hash does not match. A node with no hash gets
	/// one built from its current content and is trusted.
	/// </summary>
	public static string GetNodeValue(string key, bool useHash)
	{
		System.Xml.XmlNode xmlNode = SaveLoad.xmlDoc.SelectSingleNode(key);
		string result = string.Empty;
		if (xmlNode != null)
		{
			if (useHash)
			{
				string value = SaveLoad.GenerateHashValue(xmlNode);
				if (xmlNode.Attributes["hash"] != null)
				{
					if (xmlNode.Attributes["hash"].Value == MD5.Md5Sum(value))
					{
						result = xmlNode.InnerText;
					}
				}
				else
				{
					// Changing attributes here alters only the in-memory document until SaveData
					// runs.
					System.Xml.XmlAttribute xmlAttribute = SaveLoad.xmlDoc.CreateAttribute(string.Empty, "hash", string.Empty);
					xmlAttribute.InnerText = MD5.Md5Sum(value);
					xmlNode.Attributes.Append(xmlAttribute);
					result = xmlNode.InnerText;
				}
			}
			else
			{
				result = xmlNode.InnerText;
			}
		}
		return result;
	}

	public static string[] GetChildNodeNames(string key)
	{
		System.Xml.XmlNode xmlNode = SaveLoad.xmlDoc.SelectSingleNode(key);
		// Returns null rather than an empty array when the key is missing. ChildNodes also
		// includes text nodes, which are named "#text".
		string[] array = null;
		if (xmlNode != null)
		{
			array = new string[xmlNode.ChildNodes.Count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = xmlNode.ChildNodes[i].Name;
			}
		}
		return array;
	}

	public static long GetNodeValueLong(string key)
	{
		string nodeValue = SaveLoad.GetNodeValue(key, true);
		if (string.IsNullOrEmpty(nodeValue))
		{
			return 0L;
		}
		// The hash is always checked. Text that is not numeric makes Convert throw.
		return System.Convert.ToInt64(nodeValue);
	}

	public static System.DateTime GetNodeValueDateTime(string key)
	{
		string nodeValue = SaveLoad.GetNodeValue(key, true);
		if (string.IsNullOrEmpty(nodeValue))
		{
			return System.DateTime.MinValue;
		}
		// The value is stored as a DateTime.ToBinary long, so the node is read and verified a
		// second time through GetNodeValueLong.
		return System.DateTime.FromBinary(SaveLoad.GetNodeValueLong(key));
	}

	public static int GetNodeValueInt(string key)
	{
		string nodeValue = SaveLoad.GetNodeValue(key, true);
		if (string.IsNullOrEmpty(nodeValue))
		{
			return 0;
		}
		return System.Convert.ToInt32(nodeValue);
	}

	public static string GetNodeAttribute(string key, string attribute, bool useHash)
	{
		System.Xml.XmlNode xmlNode = SaveLoad.xmlDoc.SelectSingleNode(key);
		if (xmlNode != null && xmlNode.Attributes[attribute] != null)
		{
			string value = SaveLoad.GenerateHashValue(xmlNode);
			// With useHash, a node that has no hash yields empty, unlike GetNodeValue, which adds
			// one.
			if (!useHash || (xmlNode.Attributes["hash"] != null && xmlNode.Attributes["hash"].Value == MD5.Md5Sum(value)))
			{
				return xmlNode.Attributes[attribute].Value;
			}
		}
		return string.Empty;
	}

	public static void SetNodeAttribute(string key, string attribute, string attribValue, bool needHash)
	{
		System.Xml.XmlNode xmlNode = SaveLoad.xmlDoc.SelectSingleNode(key);
		if (xmlNode != null)
		{
			if (xmlNode.Attributes[attribute] != null)
			{
				xmlNode.Attributes[attribute].InnerText = attribValue;
			}
			else
			{
				System.Xml.XmlAttribute xmlAttribute = SaveLoad.xmlDoc.CreateAttribute(string.Empty, attribute, string.Empty);
				xmlAttribute.InnerText = attribValue;
				xmlNode.Attributes.Append(xmlAttribute);
			}
			// The attribute is set before hashing so that the new value is covered.
			if (needHash)
			{
				string inputString = SaveLoad.GenerateHashValue(xmlNode);
				System.Xml.XmlAttribute xmlAttribute2 = SaveLoad.xmlDoc.CreateAttribute(string.Empty, "hash", string.Empty);
				xmlAttribute2.InnerText = MD5.Md5Sum(inputString);
				xmlNode.Attributes.Append(xmlAttribute2);
			}
		}
	}

	private static string GenerateHashValue(System.Xml.XmlNode node)
	{
		// For example, <Coins a="1">50</Coins> hashes "Coins50" + key + "a1". Attribute order
		// matters, and the hash attribute is skipped so the hash does not depend on itself.
		string text = node.Name + node.InnerText + SaveLoad.hashKey;
		for (int i = 0; i < node.Attributes.Count; i++)
		{
			if (node.Attributes[i].Name != "hash")
			{
				text = text + node.Attributes[i].Name + node.Attributes[i].Value;
			}
		}
		return text;
	}

	/// <summary>
	/// Builds any missing ancestors recursively, then appends an empty element for the last
	/// segment. For example, "Data/Shop/Items" with only Data present creates Shop, then Items. The
	/// recursion must reach an existing ancestor before the '/' separators run out, because
	/// Substring throws on index -1.
	/// </summary>
	private static System.Xml.XmlNode CreateNode(string newElement)
	{
		int num = newElement.LastIndexOf("/");
		string xpath = newElement.Substring(0, num);
		System.Xml.XmlNode xmlNode = SaveLoad.xmlDoc.SelectSingleNode(xpath);
		if (xmlNode == null)
		{
			xmlNode = SaveLoad.CreateNode(xpath);
		}
		string name = newElement.Substring(num + 1, newElement.Length - num - 1);
		System.Xml.XmlElement newChild = SaveLoad.xmlDoc.CreateElement(string.Empty, name, string.Empty);
		return xmlNode.AppendChild(newChild);
	}
}
