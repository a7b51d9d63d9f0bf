/*
 * Backs the debug menu buttons. Through ItemsManager, the item commands make the 3D glasses or the
 * grabber available, and the Learn variants also make them ready to equip. The remaining commands
 * forward to the DebugManager fetched in Awake, and ShowDebugMenu toggles the menu panel.
 */
using System;
using UnityEngine;

[Serializable]
public class DebugMenuController : MonoBehaviour
{
	public GameObject debugMenu;
	
	private bool isShowingDebugMenu;
	
	private DebugManager debugManager;

	public virtual void Awake ()
	{
		// GetInstance finds the manager by object name, so the two Awake calls can run in either
		// order.
		debugManager = DebugManager.GetInstance();
		
		// The flag is private and starts false, so the panel is always hidden at Awake.
		if (!isShowingDebugMenu)
		{
			debugMenu.SetActive(false);
		}
	}
	
	public virtual void MakeAuto3DAvailable ()
	{
		ItemsManager.GetInstance().SetItemAvailable(EItemType.eITEM_3DGLASSES);
		
		Debug.Log("Made eITEM_3DGLASSES available");
	}
	
	public virtual void LearnToUseAuto3D ()
	{
		ItemsManager.GetInstance().SetItemAvailable(EItemType.eITEM_3DGLASSES);
		ItemsManager.GetInstance().SetItemReadyToBeEquiped(EItemType.eITEM_3DGLASSES);
		
		Debug.Log("Now we can equip eITEM_3DGLASSES");
	}
	
	public virtual void MakeGrabberAvailable ()
	{
		ItemsManager.GetInstance().SetItemAvailable(EItemType.eITEM_GRABBER);
		
		Debug.Log("Made eITEM_GRABBER available");
	}
	
	public virtual void LearnToUseGrabber ()
	{
		ItemsManager.GetInstance().SetItemAvailable(EItemType.eITEM_GRABBER);
		ItemsManager.GetInstance().SetItemReadyToBeEquiped(EItemType.eITEM_GRABBER);
		
		Debug.Log("Now we can equip eITEM_GRABBER");
	}

	public virtual void SwitchSlowMotion ()
	{
		debugManager.SwitchSlowMotion();
	}

	public virtual void SwitchGUI ()
	{
		debugManager.SwitchGUI();
	}

	public virtual void RestartLevel ()
	{
		debugManager.RestartLevel();
	}

	public virtual void SwitchEnabledEnemies ()
	{
		debugManager.SwitchEnabledEnemies();
	}
	
	public virtual void PrintPlayerPosition ()
	{
		debugManager.PrintPlayerPosition();
	}
	
	public virtual void ShowDebugMenu ()
	{
		// The flag and the panel's active state stay in step as long as only this method changes
		// them.
		isShowingDebugMenu = !isShowingDebugMenu;
		if (!isShowingDebugMenu)
		{
			debugMenu.SetActive(false);
		}
		else
		{
			debugMenu.SetActive(true);
		}
	}
}
