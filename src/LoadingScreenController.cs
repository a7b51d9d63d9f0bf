using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// Loading screen controller.
/// </summary>
[Serializable]
public class LoadingScreenController : MonoBehaviour {
	private string levelToLoad = string.Empty;
	// Use this for initialization
	public virtual IEnumerator Start()
	{
		// Undoes any pause or freeze left from the previous scene, since the wait below uses
		// scaled time.
		Time.timeScale = 1.0f;
		// Read before cleaning the scene, from the persistent GameManager.
		levelToLoad = GameManager.GetInstance().levelToLoad;

		// Clean
		GameUtils.CleanScene();
		
		// Wait for 1 second
		yield return new WaitForSeconds(1);
		
		// Load
		Application.LoadLevel(levelToLoad);
	}
}
