/*
 * Loads tutorial definitions from an XML asset into a table keyed by title id, then shows queued
 * tutorials one at a time through the HUD. Callers queue entries by id with AddTutorial or
 * AddSequence and call StartTutorials. When a panel is hidden, OnHidedTutorial either goes idle
 * and shows the HUD buttons or enters a waiting state, and Update then shows the next entry after
 * 0.1 s. Start builds the queue and the table, so it must run before any entry is added.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Collections;

[System.Serializable]

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// A destroyed instance compares as false in Unity's check, so GetInstance searches again.
    /// </summary>
    private static TutorialManager instance;
	
	public TextAsset XMLFile;
	
	bool showingTutorial;
	
	LocalizationUtility localization;
	
	GameManager gameManager;
	HUDController hudController;
	LocalizationManager localizationManager;

	Queue tutoQueue;
	Tutorial currentTutorial;
	/// <summary>
	/// Keys are the title attribute of each node, not the id attribute.
	/// </summary>
	Hashtable tutorials;
	
	/// <summary>
	/// Used by Update to keep a gap of just over 0.1 s between panels.
	/// </summary>
	float timeLastTutoHidded;
	
	ETutorialManagerState state;
	
	public static TutorialManager GetInstance()
	{
	  if(!instance)
	  {
	    instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
		if (!instance)
		{
			// An instance created here has no XMLFile, so its Start skips parsing.
			GameObject go = new GameObject("LevelTutorials");
			instance = go.AddComponent(typeof(TutorialManager)) as TutorialManager;
		}
	  }
	 
      return instance; 
	}
	
	public void Start ()
	{
		gameManager =  GameManager.GetInstance();
		hudController = HUDController.GetInstance();
		localizationManager = LocalizationManager.GetInstance();
		
		localization = localizationManager.tutorialsLocalization;

        state = ETutorialManagerState.eIDLE;
		
		tutoQueue = new Queue();
		
		if(XMLFile)
			ParseXML();
	}
	
	public void Update() 
	{
		// A panel hidden at time 3.00 lets the next one show on the first frame after 3.10.
		if(state == ETutorialManagerState.eWAITING_FOR_SHOWING_TUTO && ((Time.time - timeLastTutoHidded) > 0.1f))
		  StartTutorials();
	}
	
	public void AddTutorial(string tutorialId, bool startOfSequence, CustomTarget messageAfterSeend) 
	{
		// The queued object is the shared table entry. If the same id is queued twice, the later
		// call's flags apply to both entries. An unknown id gives null, and the next line throws.
		Tutorial tuto = tutorials[tutorialId] as Tutorial;
		tuto.startOfSequence = startOfSequence;
		tuto.messageAfterSeen = messageAfterSeend;
		
		tutoQueue.Enqueue(tuto);
	}
	
	public void AddSequence(string[] tutorialIds, CustomTarget messageAfterSequence )
	{
		for (int i = 0; i < tutorialIds.Length; i++) 
		{
			// Only the first id starts a sequence, and only the last one carries
			// messageAfterSequence; the rest get an empty target. For three ids the flags are
			// true, false, false, and the message goes on index 2. An empty array adds nothing.
			bool itemStartOfSequence = (i==0)? true : false;
			
			CustomTarget itemMessageAfterSequence = new CustomTarget();
			
			if (i == (tutorialIds.Length - 1))
			  itemMessageAfterSequence = messageAfterSequence;
			
			this.AddTutorial(tutorialIds[i], itemStartOfSequence, itemMessageAfterSequence);
		}
	}
	
	public void AddSequence(string[] tutorialIds)
	{   
		this.AddSequence(tutorialIds,new CustomTarget());
	}
	
	
	public void StartTutorials()
	{
		// When the HUD refuses, nothing is dequeued, and the entry waits for a later call.
		if(hudController.CanShowNewTutorialPanel())
		{
            // SI llegamos estando idle, ocultamos el Hud por si acaso no se ha preocupado de ocultarlo
			if (state == ETutorialManagerState.eIDLE)
		      hudController.HideHUDButtons();
			
			// Peek on an empty queue throws, so at least one entry must be queued first.
			currentTutorial = tutoQueue.Peek() as Tutorial;
			tutoQueue.Dequeue();
			
			bool isLastTutorial;
			
			if (tutoQueue.Count > 0)
			{
 			  Tutorial nextTuto = tutoQueue.Peek() as Tutorial;

			  // The panel counts as last when the next entry has a different item or starts a new
			  // sequence. For example, A and B with the same item and B not a start make A not
			  // last.
			  if ((currentTutorial.item != nextTuto.item) || (nextTuto.startOfSequence == true))
			    isLastTutorial = true;
			  else
			    isLastTutorial = false;
				
			}
			else
			  isLastTutorial = true; // Estaba solo y se ha ido de la cola, lo mostramos como el ultimo, para que muestre el tutorial. Es el caso de GranEnemigo, que pulsaba D -> lanza ultimo movimiento -> pulsaba D -> Aparecia movimiento tutorial granEnemigo
			
			
			hudController.OnShowTutorialPanel(currentTutorial, isLastTutorial);
			
		    state = ETutorialManagerState.eSHOWING_TUTO;
		    // Every panel shown starts a cinematic through the game manager.
		    gameManager.BeginCinematic();
		}
	}
	
	public void OnShowTutorial (string tutorialId)
	{
		// The null message is allowed because OnHidedTutorial checks for null before IsValid.
		this.AddTutorial(tutorialId, true, null);
		this.StartTutorials();
	}
	
	public void OnHidedTutorial()
	{
		// The state is set before messageAfterSeen is sent, so the message's handler already sees
		// idle or waiting.
		if(tutoQueue.Count == 0)
		{
		  state = ETutorialManagerState.eIDLE;	
		  hudController.ShowHUDButtons();
		}
		else
		{
		  state = ETutorialManagerState.eWAITING_FOR_SHOWING_TUTO;
		  timeLastTutoHidded = Time.time;
		}
		
		if (currentTutorial.messageAfterSeen != null && currentTutorial.messageAfterSeen.IsValid())
		  currentTutorial.messageAfterSeen.Send();
		
	}

	public void OnHidedDialogue()
	{
		// The null check covers calls made before Start has created the queue.
		if ((tutoQueue != null) && (tutoQueue.Count > 0))
		  this.StartTutorials();
	}
	
	public void  OnDrawGizmos ()
	{
		Gizmos.DrawIcon(transform.position, "tutorial.png");
	}
	
	
	#region parseXML
	public void ParseXML()
	{
		// Each node needs title, id and item attributes. A missing one makes the indexer return
		// null, and reading Value then throws.
		IEnumerator enumerator = XMLParser.Parse(XMLFile);
	    XmlNode child=null;
	
        XmlAttributeCollection collection=null;
		tutorials = new Hashtable();
			
		while(enumerator.MoveNext())
		{
			child = enumerator.Current as XmlNode;
			
			collection = child.Attributes;
			
			Tutorial tutorialItem = new Tutorial();
			tutorialItem.titleid = collection["title"].Value;
			tutorialItem.textid = collection["id"].Value;
		    tutorialItem.item = collection["item"].Value;
			
			// Text is localized once at parse time, using the tutorials localization fetched in
			// Start.
			tutorialItem.captiontext = localization.Get(tutorialItem.textid);
			tutorialItem.titletext = localization.Get(tutorialItem.titleid);

			// Hashtable.Add throws on a duplicate title id, which stops the parse.
			tutorials.Add(tutorialItem.titleid, tutorialItem);
		}
	}
	#endregion
}
