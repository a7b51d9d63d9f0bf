/*
 * Records found treasures in PlayerPrefs and looks up their localized texts. SaveTreasure shows an
 * info entry under a cinematic, which OnShowGotTreasureInfoEnded ends. It then writes a flag for
 * the id and the last-found id and saves at once. Name and description lookups use the treasures
 * localization set in Awake, so Awake must run before them.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public partial class TreasuresManager : MonoBehaviour
{
    /// <summary>
    /// Scratch key overwritten by each SaveTreasure and HasTreasure call.
    /// </summary>
    string playerPrefsKey;
    LocalizationUtility localization;
    GameManager gameManager;
    TutorialManager tutorialManager;

    [NonSerialized]
    static TreasuresManager instance;

    public TreasuresManager () {
        
        playerPrefsKey = ( string.Empty );
    }

    public static  TreasuresManager GetInstance (){
        if(!instance){
            instance = ((TreasuresManager)(UnityEngine.Object.FindObjectOfType(typeof(TreasuresManager))));
            if(!instance) {
                GameObject container = new GameObject("TreasuresManager");
                instance = ((TreasuresManager)(container.AddComponent(typeof(TreasuresManager))));
            }
        }
        return instance;
    }

    public virtual void  Awake (){
        gameManager = GameManager.GetInstance();
        tutorialManager = TutorialManager.GetInstance();
        localization = LocalizationManager.GetInstance().treasuresLocalization;
    }

    public virtual void  SaveTreasure ( string id  ){
        gameManager.BeginCinematic();
        
        tutorialManager.AddTutorial(id, true, new CustomTarget(gameObject, "OnShowGotTreasureInfoEnded"));
        tutorialManager.StartTutorials();
        
        // The key is "HasTreasure_" plus the id, for example "HasTreasure_Gem" for id "Gem";
        // HasTreasure builds the same key.
        playerPrefsKey = RuntimeServices.op_Addition("HasTreasure_", id);
        PlayerPrefs.SetInt(playerPrefsKey, 1);
        
        PlayerPrefs.SetString("LastTreasureFound", id);        
        
        PlayerPrefs.Save();
    }

    public virtual bool  HasTreasure ( string id  ){
        playerPrefsKey = RuntimeServices.op_Addition("HasTreasure_", id);
        // Only the key's presence counts; the stored value is never read.
        if (PlayerPrefs.HasKey(playerPrefsKey))
            return true;
        else
            return false;
    }

    public virtual string  GetLastTreasureFound (){
        return PlayerPrefs.GetString("LastTreasureFound");
    }

    public virtual string  GetTreasureName ( string id  ){
        // Localization keys append "_Name" or "_Descr" to the id, for example "Gem_Name".
        return localization.Get(RuntimeServices.op_Addition(id, "_Name"));
    }

    public virtual string  GetTreasureDescription ( string id  ){
        return localization.Get(RuntimeServices.op_Addition(id, "_Descr"));
    }

    public virtual void  OnShowGotTreasureInfoEnded (){
        gameManager.EndCinematic();
    }

    public virtual void  Main (){
    }
}
