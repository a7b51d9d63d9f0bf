/*
 * Runs one puzzle terminal. TurnOn lights its bulb, enables its puzzle trigger and plays a sound;
 * BeginDeactivation makes Update blink the bulb as a warning; TurnOff ends the blinking, hides the
 * trigger and detaches the puzzle from the shared Auto3DController. The bulb is the third material
 * slot, and the first two slots are copied over unchanged.
 */
using UnityEngine;

[System.Serializable]
public class MetronBossTerminalController : MonoBehaviour
{
	public bool isInDeactivation;

	public MeshRenderer bulbMeshRenderer;
	public Material materialOn;
	public Material materialOff;

	public Light bulbLight;

	public AudioClip activatedSound;
	public AudioClip deactivatingSound;

	
	private float timer;
	private float switchingInterval = 0.3f;

	private AudioSource audioSource;
	private GameObject auto3DPuzzleTrigger;
	private Auto3DController auto3DController;

	public virtual void Awake()
	{
		audioSource = (AudioSource)gameObject.GetComponent(typeof(AudioSource));
		auto3DPuzzleTrigger = ((Auto3DPuzzleTrigger)gameObject.GetComponentInChildren(typeof(Auto3DPuzzleTrigger))).gameObject;
		// Found once by type, so one Auto3DController is assumed in the scene.
		auto3DController = (Auto3DController)FindObjectOfType(typeof(Auto3DController));
	}

	public virtual void Update()
	{
		if (isInDeactivation)
		{
			timer += Time.deltaTime;
			// The blink phase flips every switchingInterval seconds. With 0.3, timer 0.45 gives
			// counter 1 (off) and 0.65 gives 2 (on), so each blink sequence starts lit.
			int counter = (int)(timer / switchingInterval);
			if (counter % 2 == 0)
			{
				bulbMeshRenderer.materials = new Material[] { bulbMeshRenderer.materials[0], bulbMeshRenderer.materials[1], materialOn };
				bulbLight.enabled = true;
			}
			else
			{
				bulbMeshRenderer.materials = new Material[] { bulbMeshRenderer.materials[0], bulbMeshRenderer.materials[1], materialOff };
				bulbLight.enabled = false;
			}
		}
	}
	
	public virtual void TurnOn()
	{
		bulbMeshRenderer.materials = new Material[] { bulbMeshRenderer.materials[0], bulbMeshRenderer.materials[1], materialOn };
		bulbLight.enabled = true;
		auto3DPuzzleTrigger.SetActive(true);
		AudioController.Play(audioSource, activatedSound);
	}

	public virtual void TurnOff()
	{
		isInDeactivation = false;
		bulbMeshRenderer.materials = new Material[] { bulbMeshRenderer.materials[0], bulbMeshRenderer.materials[1], materialOff };
		bulbLight.enabled = false;
		auto3DPuzzleTrigger.SetActive(false);
		auto3DController.objectivePuzzleController = null;
		AudioController.Stop(audioSource);
	}

	public virtual void BeginDeactivation()
	{
		isInDeactivation = true;
		timer = 0;
		AudioController.Play(audioSource, deactivatingSound);
	}
}
