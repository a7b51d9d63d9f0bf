/*
 * Fades every toxic water renderer out and every clean one in over materialsFadeTime, and stops
 * all toxic fountains. A TimerUtility added in Awake with the same duration calls WaterClean, so
 * no tween callback is needed. WaterClean hides the toxic water, forces a third-person camera
 * restore and queues dialogues whose target is OnAnimationCompleted. That override triggers
 * nextCinematic instead of the base completion.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThesauroPart2_MainPuzzleSolvedCinematic : SimpleCinematic 
{
	public float materialsFadeTime = 5.0f;
	
	public Renderer[] cleanWaterRenderers;
	private Renderer cleanWaterRenderer;
	
	public Renderer[] toxicWaterRenderers;
	private Renderer toxicWaterRenderer;
		
	public ParticleEmitter[] toxicWaterFountains;
	private ParticleEmitter toxicWaterFountain;
	
	public string[] onWaterCleanDialogues;
	
	public Cinematic nextCinematic;
	
	TimerUtility beginTravellingTimer;
	
	DialogueManager dialogueManager;
	
	
	
	public virtual void Awake ()
	{
	  dialogueManager = DialogueManager.GetInstance();
	  
	  // The duration is read from materialsFadeTime here in Awake, so later changes to that field
	  // do not change the timer.
	  beginTravellingTimer = this.gameObject.AddComponent(typeof(TimerUtility)) as TimerUtility;
	  beginTravellingTimer.AddCallback(this.WaterClean);
	  beginTravellingTimer.SetTimerDuration(materialsFadeTime);
	}
	
	public override void StartCinematic ()
	{
	  Hashtable iTweenHashtable = null;
	  Color temporalColor = new Color();
	  
	  base.StartCinematic();
	  
	  foreach (Renderer toxicWaterRenderer in toxicWaterRenderers)
	  {
		// 1.- Desactivar el material del agua toxica
	    temporalColor = toxicWaterRenderer.material.color;
	    // Only alpha goes to 0, so each toxic renderer keeps its color while it fades.
	    temporalColor.a = 0;
	  
	    iTweenHashtable = iTween.Hash("color", temporalColor, "time", materialsFadeTime, "easetype", iTween.EaseType.easeInQuad);
	  
	    iTween.ColorTo(toxicWaterRenderer.gameObject, iTweenHashtable);
	  }
	  
	   // The timer starts after the toxic fades and before the clean ones, and with the same
	   // length it ends as the fades finish.
	   beginTravellingTimer.StartTimer();
	  
	  // 2.- Activar el material del agua limpia
	  foreach (Renderer cleanWaterRenderer in cleanWaterRenderers )
	  {
	    // Each clean renderer is activated before its color is read, so it can fade in while
	    // visible.
	    cleanWaterRenderer.gameObject.SetActive(true);
		temporalColor = cleanWaterRenderer.material.color;
	    temporalColor.a = 1f;
	  
	    // None of these tweens has a callback; WaterClean is reached through the timer.
	    iTweenHashtable = iTween.Hash("color", temporalColor, "time", materialsFadeTime, "easetype", iTween.EaseType.linear); 
	  
	    iTween.ColorTo(cleanWaterRenderer.gameObject, iTweenHashtable);
	  }
	
	  foreach (ParticleEmitter fountain in toxicWaterFountains)
		fountain.emit = false;
	}
	
	public override void PlayAnimation ()
	{
		
	}

	public virtual void WaterClean ()
	{
		foreach (Renderer toxicWaterRenderer in toxicWaterRenderers)
		  toxicWaterRenderer.gameObject.SetActive(false);
		
		ForceCameraModeToRestore(ECameraMode.eMODE_THIRDPERSON);	
		
		dialogueManager.AddSequence(onWaterCleanDialogues, new CustomTarget(gameObject, "OnAnimationCompleted"));
		dialogueManager.StartDialogues();
	}
	
	
	public override void OnAnimationCompleted ()
	{
		nextCinematic.OnTriggerCinematic();
	}
}
