/*
 * Fades the toxic water out and the clean water in, stops four fountains and fades out two
 * fountain sounds, then runs the base start. The clean-water fade's callback, WaterClean, hides
 * the toxic water, forces the camera mode to restore to third person and queues dialogues whose
 * target is OnAnimationCompleted. PlayAnimation is empty, so completion waits for both the fade
 * and the dialogues. EndCinematic opens the exit gate before the base ending.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThesauroPart1_Room3PuzzleSolvedCinematic : SimpleCinematic 
{
	/// <summary>
	/// Length in seconds of both fades. The end of the clean-water fade triggers WaterClean.
	/// </summary>
	public float materialsFadeTime = 5.0f;
	
	public Renderer cleanWaterRenderer;
	public Renderer toxicWaterRenderer;
	
	public ParticleEmitter toxicWaterFountain1;
	public ParticleEmitter toxicWaterFountain2;
	public ParticleEmitter toxicWaterFountain3;
	public ParticleEmitter toxicWaterFountain4;
	
	public AudioSource toxicWaterFountain1Audio;
	public AudioSource toxicWaterFountain2Audio;
	
	public string[] onWaterCleanDialogues;
	
	public AnimatedGateController exitGate;
	
	DialogueManager dialogueManager;
	
	
	public virtual void Awake ()
	{
	  dialogueManager = DialogueManager.GetInstance();
	}
	
	public override void StartCinematic ()
	{
	  Hashtable iTweenHashtable = null;
	  Color temporalColor = new Color();
	  
	  // 0.- Active el agua limpia para poder ir haciendola aparecer poco a poco
	  cleanWaterRenderer.gameObject.SetActive(true);
	  
	  // 1.- Desactivar el material del agua toxica
	  temporalColor = toxicWaterRenderer.material.color;
	  // Only alpha goes to 0, so the toxic water keeps its color while it fades out.
	  temporalColor.a = 0;
	  
	  iTweenHashtable = iTween.Hash("color", temporalColor, "time", materialsFadeTime, "easetype", iTween.EaseType.easeInQuad);
	
	  iTween.ColorTo(toxicWaterRenderer.gameObject, iTweenHashtable);
	  
	  
	  // 2.- Activar el material del agua limpia
	   
	  temporalColor = cleanWaterRenderer.material.color;
	  // The alpha target is 1. If the material is already opaque, the tween still runs its full
	  // time before calling WaterClean.
	  temporalColor.a = 1f;
	  
	  iTweenHashtable = iTween.Hash("color", temporalColor, "time", materialsFadeTime, "easetype", iTween.EaseType.linear, 
			            "oncompletetarget", gameObject, "oncomplete", "WaterClean");
	  
	  iTween.ColorTo(cleanWaterRenderer.gameObject, iTweenHashtable);
	  
	
	  toxicWaterFountain1.emit = false;
	  toxicWaterFountain2.emit = false;
	  toxicWaterFountain3.emit = false;
	  toxicWaterFountain4.emit = false;

	  AudioController.FadeOut(toxicWaterFountain1Audio, 0.8f);
	  AudioController.FadeOut(toxicWaterFountain2Audio, 0.8f);
	  
	  // The tweens, emitters and audio fades are already running when the base start runs.
	  base.StartCinematic();
	}
	
	public override void PlayAnimation ()
	{
		
	}

	public virtual void WaterClean ()
	{
		toxicWaterRenderer.gameObject.SetActive(false);
		
		ForceCameraModeToRestore(ECameraMode.eMODE_THIRDPERSON);	
		
		// The last dialogue's target calls OnAnimationCompleted, so the animation completes only
		// after these lines.
		dialogueManager.AddSequence(onWaterCleanDialogues, new CustomTarget(gameObject, "OnAnimationCompleted"));
		dialogueManager.StartDialogues();
	}


	public override void EndCinematic ()
	{
	  exitGate.OnOpen();
		
	  base.EndCinematic ();
	}
};
