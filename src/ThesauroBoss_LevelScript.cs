/*
 * Runs the Thesauro boss fight. Timers started in Start play the portal effect at 0.8 s and stop
 * it at 2 s, and BeginCombat starts the boss, the combat music and a 30 s planets-help timer. Help
 * dialogues suspend the boss inside a cinematic and resume it when the planets help ends; that
 * help is shown at most once, and using any switch marks it as shown. Each switch closes the other
 * three spike barriers and deactivates the boss's shield if it is up, while a hit reopens all
 * four. Defeat crossfades to aftermath music and ends the level after the aftermath dialogues.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ThesauroBoss_LevelScript : MonoBehaviour {
	
	// Level assets
	public ParticleSystem	portalParticles;
	public ParticleSystem	portalParticlesFlare;
	public AudioClip 		enterPortalSound;
	
	public MusicSource 		levelMusic;
	public MusicSource 		combatMusic;
	public float			combatMusicVolume = 0.5f;
	public MusicSource 		aftermathMusic;
	public float			aftermathMusicVolume = 0.9f;
	
	TimerUtility			timerToOpenPortal;
	TimerUtility			timerToClosePortal;
	
	TimerUtility			spikesCircleTimer;
	public GameObject		spikes;
	
	public AnimatedGateController armjobSpikesBarrier;
	public AnimatedGateController luhSpikesBarrier;
	public AnimatedGateController metronSpikesBarrier;
	public AnimatedGateController thesauroSpikesBarrier;
	
	public AIThesauroBossController thesauroBoss;
	
	public string[]			failImpactsHelp;
	public string[]			successfulRushesHelp;
	public string[]			dialoguesPlanetsHelp;
	public string[]			aftermathDialogues;
	
	public SimpleCinematic	shieldDeactivation;
	
	TimerUtility			planetsHelpTimer;
	bool					showPlanetsHelp;
	/// <summary>
	/// Once this is true, no help dialogue starts. It is set by the planets help itself and by
	/// DisableDefensiveShield.
	/// </summary>
	bool					showedPlanetsHelp;
	
	bool					bossDefeated;
	
	GameManager				gameManager;
	DialogueManager			dialogueManager;
	
	// UNITY FUNCTIONS
	
	public void Start (){
		
		timerToOpenPortal = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		timerToOpenPortal.AddCallback(new TimerUtility.Callback(this.OpenPortal));
		timerToOpenPortal.SetTimerDuration(0.8f);
		timerToOpenPortal.StartTimer();
		
		timerToClosePortal = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		timerToClosePortal.AddCallback(new TimerUtility.Callback(this.ClosePortal));
		timerToClosePortal.SetTimerDuration(2.0f);
		timerToClosePortal.StartTimer();
		
		planetsHelpTimer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		planetsHelpTimer.SetGameplayTimer();
		planetsHelpTimer.AddCallback(new TimerUtility.Callback(this.ShowPlanetsHelp));
		// This timer is not started here; BeginCombat starts it, so the help appears 30 s into
		// combat unless it has already been shown.
		planetsHelpTimer.SetTimerDuration(30.0f);
		
		spikesCircleTimer = (TimerUtility)gameObject.AddComponent(typeof(TimerUtility));
		spikesCircleTimer.AddCallback(new TimerUtility.Callback(this.OnPlaySpikesAudio));
		// OnSpikesButtonPressed starts this timer, so the spikes sound plays 1 s after the press.
		spikesCircleTimer.SetTimerDuration(1f);
		
		gameManager = GameManager.GetInstance();
		dialogueManager = DialogueManager.GetInstance();
	}
	
	// PUBLIC FUNCTIONS
	
	public void OpenPortal() {
		portalParticles.Play();
		portalParticlesFlare.Play();
		AudioController.PlayAtPosition(enterPortalSound, portalParticles.transform.position);
	}
	
	public void ClosePortal() {
		portalParticles.Stop();
		portalParticlesFlare.Stop();
		
		levelMusic.PlayOnPause();
	}
	
	public void BeginCombat() {
		planetsHelpTimer.StartTimer();
		thesauroBoss.BeginCombat();
		MusicManager.Crossfade(combatMusic, combatMusicVolume, levelMusic, 0, 0.5f);
	}
	
	/// <summary>
	/// Begins a cinematic and suspends the boss, then chains to ReadyToShowPlanetsHelp, which stays
	/// inside the same cinematic.
	/// </summary>
	public void ShowFailImpactsHelp() {
		if (!showedPlanetsHelp) {
			gameManager.BeginCinematic();
			thesauroBoss.Suspend();
			dialogueManager.AddSequence(failImpactsHelp, new CustomTarget(gameObject, "ReadyToShowPlanetsHelp"));
			dialogueManager.StartDialogues();
		}
	}
	
	public void ShowSuccessfulRushesHelp() {
		if (!showedPlanetsHelp) {
			gameManager.BeginCinematic();
			thesauroBoss.Suspend();
			dialogueManager.AddSequence(successfulRushesHelp, new CustomTarget(gameObject, "ReadyToShowPlanetsHelp"));
			dialogueManager.StartDialogues();
		}
	}
	
	/// <summary>
	/// This is called when the fail or rush help ends, so it begins no cinematic of its own because
	/// those methods already did.
	/// </summary>
	public void ReadyToShowPlanetsHelp() {
		if (!showedPlanetsHelp) {
			showedPlanetsHelp = true;
			dialogueManager.AddSequence(dialoguesPlanetsHelp, new CustomTarget(gameObject, "OnShowPlanetsHelpDialoguesEnded"));
			dialogueManager.StartDialogues();
		}
	}
	
	/// <summary>
	/// On the timer path, this begins its own cinematic before the same planets dialogues;
	/// OnShowPlanetsHelpDialoguesEnded closes it on both paths.
	/// </summary>
	public void ShowPlanetsHelp() {
		if (!showedPlanetsHelp) {
			showedPlanetsHelp = true;
			gameManager.BeginCinematic();
			thesauroBoss.Suspend();
			dialogueManager.AddSequence(dialoguesPlanetsHelp, new CustomTarget(gameObject, "OnShowPlanetsHelpDialoguesEnded"));
			dialogueManager.StartDialogues();
		}
	}
	
	public void OnShowPlanetsHelpDialoguesEnded() {
		thesauroBoss.ResumeSuspended();
		gameManager.EndCinematic();
	}
	
	// Spikes
	
	public void OnSpikesButtonPressed() {
		// The spikes drop 1.75 units below their current height after a 0.2 s delay, over 1 s,
		// while the 1 s timer times their sound.
		Hashtable parameters = iTween.Hash("delay", 0.2f, "y", spikes.transform.position.y - 1.75f, "easetype", iTween.EaseType.easeInSine,
	  		"time", 1.0f);
		
		iTween.MoveTo(spikes, parameters);
		spikesCircleTimer.StartTimer();
	}
	
	public void OnPlaySpikesAudio() {
		((AudioSourceController)spikes.GetComponent(typeof(AudioSourceController))).Play();
	}
	
	// Control barriers
	
	public void OnUsedArmjobSwitch() {
		// Each switch closes the barriers of the three other switches and leaves its own open.
		luhSpikesBarrier.OnClose();
		metronSpikesBarrier.OnClose();
		thesauroSpikesBarrier.OnClose();
		
		DisableDefensiveShield();
	}
	
	public void OnUsedLuhSwitch() {
		armjobSpikesBarrier.OnClose();
		metronSpikesBarrier.OnClose();
		thesauroSpikesBarrier.OnClose();
		
		DisableDefensiveShield();
	}
	
	public void OnUsedMetronSwitch() {
		armjobSpikesBarrier.OnClose();
		luhSpikesBarrier.OnClose();
		thesauroSpikesBarrier.OnClose();
		
		DisableDefensiveShield();
	}
	
	public void OnUsedThesauroSwitch () {
		armjobSpikesBarrier.OnClose();
		luhSpikesBarrier.OnClose();
		metronSpikesBarrier.OnClose();
		
		DisableDefensiveShield();
	}
	
	public void DisableDefensiveShield() {
		// From here on, every help dialogue is suppressed.
		showedPlanetsHelp = true;
		
		// The chase is stopped and the deactivation cinematic is played only while the shield is
		// up.
		if (thesauroBoss.shieldOn) {
			thesauroBoss.StopChase();
			shieldDeactivation.OnTriggerCinematic();
		}
	}
	
	// Thesauro boss
	
	public void BossReceivedHit() {
		// All four barriers reopen after a hit.
		armjobSpikesBarrier.OnOpen();
		luhSpikesBarrier.OnOpen();
		metronSpikesBarrier.OnOpen();
		thesauroSpikesBarrier.OnOpen();
	}
	
	public void BossDefeated() {
		
		if (!bossDefeated) {
			MusicManager.Crossfade(aftermathMusic, aftermathMusicVolume, combatMusic, 0, 0.5f);
			gameManager.BeginCinematic();
			// When the aftermath dialogues finish they call LoadCreditsLevel, which ends the level
			// through LevelManager.
			dialogueManager.AddSequence(aftermathDialogues, new CustomTarget(gameObject, "LoadCreditsLevel"));
			dialogueManager.StartDialogues();
		}
	}
	
	public void LoadCreditsLevel() {
		LevelManager.GetInstance().EndLevel();
	}
}
