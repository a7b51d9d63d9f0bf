/*
 * Tags a menu icon with the item type it stands for, read by ItemsPanelController.OnSelectedItem.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemIconIdentifier : MonoBehaviour
{
	public EItemType itemType;

	private EItemIconStates itemIconState;

	public ItemIconIdentifier()
	{
		itemIconState = EItemIconStates.eUNAVAILABLE;
	}

	public virtual void Start()
	{
	}

	public virtual void Main()
	{
	}
}
