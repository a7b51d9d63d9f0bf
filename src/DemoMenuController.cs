/*
 * Demo menu actions: end the level through LevelManager, or wipe saved preferences and load
 * MainMenu.
 */
using System;
using UnityEngine;

[Serializable]
public class DemoMenuController : MonoBehaviour
{

	public virtual void GoBackToMainMenu ()
	{
		LevelManager.GetInstance().EndLevel();
	}
	
	public virtual void EndDemo ()
	{
		PlayerPrefs.DeleteAll();
		Application.LoadLevel("MainMenu");
	}
}
