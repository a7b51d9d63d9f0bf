using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;


// XMLParser to parse data files
[System.Serializable]
public class XMLParser : MonoBehaviour {

	// Call parser and return an xmlNodelist of childs node of the document
	public static IEnumerator Parse(string fileName)
	{
		// Loads from a Resources folder by path with no extension; a missing file gives null and
		// throws on .text.
		TextAsset xmlFile =  ((TextAsset)Resources.Load(fileName));
		XmlDocument xmlDoc = new XmlDocument();
		// No resolver, so external DTDs and entities are not fetched while loading.
		xmlDoc.XmlResolver = null;
		StringReader stringReader = new StringReader(xmlFile.text);
		xmlDoc.Load(stringReader);
		// Enumerates the root element's child nodes, not the root itself.
		return xmlDoc.DocumentElement.GetEnumerator();
	}
	
	// Parse from Text Asset type directly
	public static IEnumerator Parse(TextAsset textAsset)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		StringReader stringReader = new StringReader(textAsset.text);
		xmlDoc.Load(stringReader);
		return xmlDoc.DocumentElement.GetEnumerator();
	}

	public virtual void Main () {}
}
