/*
 * Loads dialogue lines from an XML asset into a table keyed by Animator.StringToHash of each id,
 * taking the text from localization. It plays queued lines one at a time through the HUD. Callers
 * queue single lines or sequences, then call StartDialogues, which takes the next line off the
 * queue and hands it to the HUD. When the HUD reports the line hidden, OnHidedDialogue either goes
 * idle or waits at least 0.1 s before Update shows the next line. Each line's messageAfterSeen is
 * sent after it is hidden; this is how sequences report that they have ended. GetInstance finds or
 * creates one manager.
 */
using System;
using System.Collections;
using System.Xml;
using Boo.Lang.Runtime;
using UnityEngine;
[Serializable]
public class Dialogue
{
    public int id;
    public string actor;
    public string name;
    public string attitude;
    public string align;
    public string text;
    /// <summary>
    /// Set per queued copy; StartDialogues uses it to decide whether the panel hides between lines.
    /// </summary>
    public bool startOfSequence;
    public CustomTarget messageAfterSeen;
    /// <summary>
    /// MemberwiseClone is shallow, so a copy shares its messageAfterSeen reference until
    /// AddDialogue replaces it.
    /// </summary>
    public Dialogue Copy() { return (Dialogue)MemberwiseClone(); }
}
[Serializable]
public class DialogueManager : MonoBehaviour
{
    [NonSerialized]
    private static DialogueManager instance;
    public TextAsset XMLFile;
    private bool showingDialogue;
    private LocalizationUtility localization;
    private HUDController hudController;
    private GameManager gameManager;
    private LocalizationManager localizationManager;
    private PauseMenuController pauseMenuController;
    private Queue dialogQueue;
    private Dialogue currentDialogue;
    private Hashtable dialogues;
    /// <summary>
    /// Time at which a line was hidden while more lines were queued; Update measures the 0.1 s gap
    /// from it.
    /// </summary>
    private float timeLastDialogHidded;
    private EDialogueManagerState state;
    public static DialogueManager GetInstance()
    {
        // Unity's object test also treats a destroyed instance as missing, so the scene is
        // searched again in that case.
        if (!instance)
        {
            instance = (DialogueManager)UnityEngine.Object.FindObjectOfType(typeof(DialogueManager));
            if (!instance)
            {
                // A manager created here has no XMLFile, so its Start loads no table.
                GameObject dialoguesObject = new GameObject("LevelDialogues");
                instance = (DialogueManager)dialoguesObject.AddComponent(typeof(DialogueManager));
            }
        }
        return instance;
    }
    public virtual void Start()
    {
        hudController = HUDController.GetInstance();
        gameManager = GameManager.GetInstance();
        localizationManager = LocalizationManager.GetInstance();
        pauseMenuController = (PauseMenuController)UnityEngine.Object.FindObjectOfType(typeof(PauseMenuController));
        localization = localizationManager.dialoguesLocalization;
        state = EDialogueManagerState.eIDLE;
        dialogQueue = new Queue();
        // Without an XML asset, dialogues stays null.
        if (XMLFile)
        {
            ParseXML();
        }
    }
    public virtual void Update()
    {
        // For example, a line hidden at 10.00 s keeps waiting at 10.05 s and the next line is
        // shown at 10.11 s.
        if (state == EDialogueManagerState.eWAITING_FOR_SHOWING_DIALOG && !(Time.time - timeLastDialogHidded <= 0.1f))
        {
            StartDialogues();
        }
    }
    public virtual bool IsShowingDialogue()
    {
        // The waiting state counts as showing, so the gap between two lines does not report idle.
        return state != EDialogueManagerState.eIDLE;
    }
    public virtual void AddDialogue(int dialogueId, bool startOfSequence, CustomTarget messageAfterSeend)
    {
        object entry = dialogues[dialogueId];
        if (!(entry is Dialogue))
        {
            entry = RuntimeServices.Coerce(entry, typeof(Dialogue));
        }
        // Each queueing gets its own copy of the table entry, so its flags are its own.
        Dialogue dialogue = ((Dialogue)entry).Copy();
        dialogue.startOfSequence = startOfSequence;
        dialogue.messageAfterSeen = messageAfterSeend;
        dialogQueue.Enqueue(dialogue);
    }
    public virtual void AddDialogue(string dialogueId, bool startOfSequence, CustomTarget messageAfterSeend)
    {
        // Hashing the name the same way as ParseXML makes it match the table's keys.
        AddDialogue(Animator.StringToHash(dialogueId), startOfSequence, messageAfterSeend);
    }
    public virtual void AddSequence(int[] dialogueIds, CustomTarget messageAfterSequence)
    {
        for (int i = 0; i < dialogueIds.Length; i++)
        {
            // With three ids, only the first is marked as a sequence start, and only the third
            // carries messageAfterSequence; the others get an empty CustomTarget. An empty array
            // queues nothing.
            bool startOfSequence = i == 0;
            CustomTarget customTarget = new CustomTarget();
            if (i == dialogueIds.Length - 1)
            {
                customTarget = messageAfterSequence;
            }
            AddDialogue(dialogueIds[i], startOfSequence, customTarget);
        }
    }
    public virtual void AddSequence(string[] dialogueIds, CustomTarget messageAfterSequence)
    {
        int[] dialogueHashes = (int[])GameUtils.ConvertStringArrayToIntArray(dialogueIds);
        AddSequence(dialogueHashes, messageAfterSequence);
    }
    public virtual void AddSequence(int[] dialogueIds)
    {
        AddSequence(dialogueIds, new CustomTarget());
    }
    public virtual void AddSequence(string[] dialogueIds)
    {
        int[] dialogueHashes = (int[])GameUtils.ConvertStringArrayToIntArray(dialogueIds);
        AddSequence(dialogueHashes);
    }
    public virtual void StartDialogues()
    {
        // Returning early leaves the queue and state unchanged, so a later call, such as from
        // OnHidedTutorial or OnHidedPauseMenu, can still show the line.
        if (!hudController.CanShowNewDialoguePanel())
        {
            return;
        }
        // Lines are only shown during a cinematic, or during play with a living player.
        if ((gameManager.currentGameState == EGameState.eSTATE_CINEMATIC || gameManager.currentGameState == EGameState.eSTATE_PLAYING) && GameUtils.playerController.IsAlive())
        {
            if (gameManager.currentGameState == EGameState.eSTATE_PLAYING)
            {
                // Starting a line during play also switches the game into cinematic state.
                gameManager.BeginCinematic();
            }
            // The pause menu closes and the HUD buttons hide only for the first line after idle,
            // not between lines.
            if (state == EDialogueManagerState.eIDLE)
            {
                if (pauseMenuController.isShowing)
                {
                    pauseMenuController.HideMenu();
                }
                hudController.HideHUDButtons();
            }
            // Queue.Peek throws on an empty queue, so something must be queued before this is
            // called.
            object first = dialogQueue.Peek();
            if (!(first is Dialogue))
            {
                first = RuntimeServices.Coerce(first, typeof(Dialogue));
            }
            currentDialogue = (Dialogue)first;
            dialogQueue.Dequeue();
            bool hideOnEnding;
            // The panel hides after this line when there is no next line, when the next line has
            // another actor, or when it starts a new sequence. For example, two lines by the same
            // actor in one sequence keep the panel open.
            if (dialogQueue.Count > 0)
            {
                object next = dialogQueue.Peek();
                if (!(next is Dialogue))
                {
                    next = RuntimeServices.Coerce(next, typeof(Dialogue));
                }
                Dialogue nextDialogue = (Dialogue)next;
                if (currentDialogue.actor != nextDialogue.actor)
                {
                    hideOnEnding = true;
                }
                else
                {
                    hideOnEnding = nextDialogue.startOfSequence;
                }
            }
            else
            {
                hideOnEnding = true;
            }
            hudController.OnShowDialoguePanel(currentDialogue, hideOnEnding);
            state = EDialogueManagerState.eSHOWING_DIALOG;
        }
        else
        {
            // When lines cannot be shown during a cinematic, the cinematic is ended; the queued
            // line stays in the queue.
            if (gameManager.currentGameState == EGameState.eSTATE_CINEMATIC)
            {
                gameManager.EndCinematic();
            }
        }
    }
    public virtual void OnShowDialogue(int dialogueId)
    {
        // A null message is allowed because OnHidedDialogue checks for null before sending.
        AddDialogue(dialogueId, true, null);
        StartDialogues();
    }
    public virtual void OnHidedDialogue()
    {
        if (dialogQueue.Count == 0)
        {
            state = EDialogueManagerState.eIDLE;
            hudController.ShowHUDButtons();
        }
        else
        {
            // The state is updated before messageAfterSeen is sent, so a handler that queues more
            // lines sees the new state.
            state = EDialogueManagerState.eWAITING_FOR_SHOWING_DIALOG;
            timeLastDialogHidded = Time.time;
        }
        if (currentDialogue.messageAfterSeen != null && currentDialogue.messageAfterSeen.IsValid())
        {
            currentDialogue.messageAfterSeen.Send();
        }
    }
    public virtual void OnHidedTutorial()
    {
        // dialogQueue is null until Start runs, hence the check.
        if (dialogQueue != null)
        {
            if (dialogQueue.Count != 0)
            {
                StartDialogues();
            }
        }
    }
    public virtual void OnHidedPauseMenu()
    {
        if (dialogQueue != null)
        {
            if (dialogQueue.Count != 0)
            {
                StartDialogues();
            }
        }
    }
    public virtual void OnDrawGizmos()
    {
        Gizmos.DrawIcon(this.transform.position, "dialogue.png");
    }
    public virtual void ParseXML()
    {
        // Each node the parser yields becomes one dialogue line.
        IEnumerator enumerator = XMLParser.Parse(XMLFile);
        XmlNode xmlNode = null;
        XmlAttributeCollection attributes = null;
        dialogues = new Hashtable();
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is XmlNode))
            {
                current = RuntimeServices.Coerce(current, typeof(XmlNode));
            }
            xmlNode = (XmlNode)current;
            attributes = xmlNode.Attributes;
            Dialogue dialogue = new Dialogue();
            // Every node needs the id, actor, name, attitude and position attributes; position is
            // stored as align.
            string id = attributes["id"].Value;
            dialogue.id = Animator.StringToHash(id);
            dialogue.actor = attributes["actor"].Value;
            dialogue.name = attributes["name"].Value;
            dialogue.attitude = attributes["attitude"].Value;
            dialogue.align = attributes["position"].Value;
            // The text is looked up with the raw id string, while the table is keyed by its hash.
            dialogue.text = localization.Get(id);
            // Hashtable.Add throws on a key that is already present, so two nodes whose ids hash
            // alike stop the parse.
            dialogues.Add(dialogue.id, dialogue);
        }
    }
}
