/*
 * Singleton that builds the item set from an XML resource in Awake and answers queries about it.
 * Each XML entry becomes a child GameObject carrying an ItemController and, for two known names, a
 * type-specific controller. Queries walk itemsList matching ItemController.type against a
 * requested type or the equipped one, and activation goes out by SendMessage so the controller
 * receives it by method name.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ItemsManager : MonoBehaviour
{
	public AudioClip auto3DBeginSlowMotion;
	public AudioClip auto3DEndSlowMotion;
	public AudioClip auto3DEnterVRBox;
	public AudioClip auto3DExitVRBox;
	public AudioClip auto3DSuccessfullAlign;
	public AudioClip auto3DSuccessfullHit;
	public AudioClip auto3DAmbientLoop;
	
	public AudioClip grabberPlayUseLoop;
	
	[NonSerialized]
	public bool activated = false;

	[NonSerialized]
	private static string XMLFile = "XML/items";

	private GameObject[] itemsList;
	private EItemType equipedItem = EItemType.eITEM_NONE;
	
	[NonSerialized]
	private static ItemsManager instance;

	public static ItemsManager GetInstance()
	{
		// Reuses the cached instance, else any ItemsManager in the scene, else creates one;
		// AddComponent runs Awake at once, so a new manager parses the XML before it is returned.
		if (!instance)
		{
			instance = ((ItemsManager)FindObjectOfType(typeof(ItemsManager)));
			
			if (!instance)
			{
				GameObject singletonObject = new GameObject("ItemsManager");
				instance = (ItemsManager)singletonObject.AddComponent(typeof(ItemsManager));
			}
		}

		return instance;
	}

	public virtual void Awake()
	{
		itemsList = (GameObject[])ParseXML();
	}

	public virtual void SetItemAvailable(EItemType itemType)
	{
		ItemController item = null;
		
		// Marks every entry of that type, not just the first.
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			if (item.type == itemType)
				item.available = true;
		}
	}

	public virtual bool IsItemAvailable(EItemType itemType)
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			// Returns the first match's flag; an unlisted type reads as unavailable.
			if (item.type == itemType)
				return item.available;
		}

		return false;
	}
	
	public virtual void SetItemReadyToBeEquiped(EItemType itemType)
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			// Only an available item can be learned, so SetItemAvailable must come first.
			if (item.type == itemType && item.available)
				item.knowHowToUseIt = true;
		}
	}

	public virtual bool CanEquipItem(EItemType itemType)
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			// Equipping needs both flags; unavailable entries of the type are skipped.
			if (item.type == itemType && item.available)
				return item.knowHowToUseIt;
		}
		
		return false;
	}
	
	public virtual void EquipItem(EItemType itemType)
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			// An unavailable or unlisted type leaves the current selection unchanged.
			if (item.type == itemType && item.available)
				equipedItem = itemType;
		}
	}

	public virtual EItemType GetEquipedItem()
	{
		return equipedItem;
	}

	public virtual bool IsEquipedItemInUse()
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			// With nothing equipped, equipedItem is eITEM_NONE, which also matches any entry whose
			// XML name ParseXML did not recognize.
			if (item.type == equipedItem)
				return item.IsInUse();
		}
		
		return false;
	}

	public virtual float GetEquipedItemUnitsRemaining()
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			if (item.type == equipedItem)
				return item.units;
		}

		return 0;
	}

	public virtual float GetEquipedItemMaxUnits()
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			if (item.type == equipedItem)
				return ItemController.MAX_UNITS;
		}
		
		return 0;
	}

	public virtual void UnequipItem()
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			// Clears the selection only if at least one listed item is available; otherwise
			// equipedItem is left as it is.
			if (item.available)
				equipedItem = EItemType.eITEM_NONE;
		}
	}

	public virtual void ActivateEquipedItem()
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			if (item.type == equipedItem)
				item.SendMessage("Activate");
		}
	}

	public virtual void DeactivateEquipedItem()
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			if (item.type == equipedItem)
				item.SendMessage("Deactivate");
		}
	}
	
	public virtual void ActivateItemDebugMode()
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			
			if (item.type == equipedItem)
			{
				item.reachDistance = 1000;
				// A consumSpeed of 0 stops ItemController from draining units, so the item stays
				// on.
				item.consumSpeed = 0;
				item.SendMessage("Activate");
			}
		}
	}

	public virtual void DeactivateItemDebugMode()
	{
		ItemController item = null;
		
		foreach (GameObject itemObject in itemsList)
		{
			item = (ItemController)itemObject.GetComponent(typeof(ItemController));
			
			// Resets fixed values on every available item, not only the equipped one, replacing
			// those read from XML.
			if (item.available)
			{
				item.reachDistance = 25;
				item.consumSpeed = 10;
				item.SendMessage("Deactivate");
			}
		}
	}
	
	public virtual System.Array ParseXML()
	{
		GameObject item = null;
		ItemController itemAttrib = null;
		
		UnityScript.Lang.Array itemsArray = new UnityScript.Lang.Array();
 
		// Each node must carry name, reach_distance, consum_speed and cooldown_speed attributes; a
		// missing one is null, and reading its Value throws.
		IEnumerator xmlItems = XMLParser.Parse(XMLFile);

		while (xmlItems.MoveNext())
		{
		    System.Xml.XmlNode xmlItem = (System.Xml.XmlNode) xmlItems.Current;
		    System.Xml.XmlAttributeCollection itemAttribs = xmlItem.Attributes;

			item = new GameObject(itemAttribs["name"].Value);
			
			item.transform.parent = gameObject.transform;
			
		    itemAttrib = (ItemController)item.AddComponent(typeof(ItemController));

			itemAttrib.reachDistance = UnityBuiltins.parseFloat(itemAttribs["reach_distance"].Value);
			itemAttrib.consumSpeed = UnityBuiltins.parseFloat(itemAttribs["consum_speed"].Value);
			itemAttrib.cooldownSpeed = UnityBuiltins.parseFloat(itemAttribs["cooldown_speed"].Value);
			
			// Only 3DGlasses and Grabber get a type and controller; any other name keeps
			// eITEM_NONE and a null controller.
			switch (item.name)
			{
				case "3DGlasses":
					itemAttrib.type = EItemType.eITEM_3DGLASSES;
					itemAttrib.controller = (Auto3DController) itemAttrib.gameObject.AddComponent(typeof(Auto3DController));
					break;

				case "Grabber":
					itemAttrib.type = EItemType.eITEM_GRABBER;
					itemAttrib.controller = (GrabberController) itemAttrib.gameObject.AddComponent(typeof(GrabberController));
					break;
			}

			itemsArray.Push(item);
		}
		
		return itemsArray.ToBuiltin(typeof(GameObject));
	}
}
