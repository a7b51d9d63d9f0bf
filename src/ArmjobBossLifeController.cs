/*
 * Drives a boss life bar: FullyActivation fills and enables it, after which Update copies the
 * AIPatrolController's combat health and maximum into it every frame, and Deactivation disables
 * it.
 */
using UnityEngine;

[System.Serializable]
public partial class ArmjobBossLifeController : MonoBehaviour 
{
	public BossLifeBarController lifeBarController;
	
	bool isShowingLifeBar = false;
	AIPatrolController aiPatrolController;

	public virtual void Awake ()
	{
		aiPatrolController = gameObject.GetComponent(typeof(AIPatrolController)) as AIPatrolController;
	}
	
	public virtual void Update ()
	{
		if (isShowingLifeBar == true)
			lifeBarController.SetParameters(aiPatrolController.combat.health, aiPatrolController.combat.healthMax);
	}
	
	public virtual void FullyActivation ()
	{
		isShowingLifeBar = true;
		lifeBarController.SetParameters(aiPatrolController.combat.health, aiPatrolController.combat.healthMax);
		lifeBarController.SetActive();
	}
	
	public virtual void Deactivation ()
	{
		lifeBarController.Disable();
	}
}
