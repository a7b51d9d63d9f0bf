/*
 * Keeps only the map pieces the level type uses. Planet levels destroy the camera, keys and
 * symbols objects, while other levels destroy the planet map. SetActive then toggles whichever set
 * survived.
 */
using UnityEngine;

[System.Serializable]
public class MapPanelController : MonoBehaviour {
	public GameObject mapCamera;
	public GameObject mapKeys;
	public GameObject mapSymbols;
	public GameObject planetMap;
	
	private LevelManager levelManager;
	
	public virtual void Awake()
	{
		levelManager = LevelManager.GetInstance();
		
		if (levelManager.levelType == ELevelType.ePLANET)
		{
			Destroy(mapCamera);
			Destroy(mapKeys);
			Destroy(mapSymbols);
		}
		else
		{
			Destroy(planetMap);
		}	
	}
	
	public virtual void SetActive(bool active)
	{
		if (levelManager.levelType == ELevelType.ePLANET)
			planetMap.SetActive(active);
		else
		{
			mapCamera.SetActive(active);
			mapKeys.SetActive(active);
			mapSymbols.SetActive(active);
		}
	}
}
