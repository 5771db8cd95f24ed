/*
 * An AIPlayer whose behaviour is emptied out. TurnStart, TurnUpdate and DefaultStats are
 * overridden to do nothing, and the other members and fields are hidden rather than overridden.
 * Calls made through an AIPlayer reference therefore still reach the base implementations and
 * fields. Only calls made through AIPlayerFake get false, null or no-op results.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class AIPlayerFake: AIPlayer
{	
	public GameObject owner;	 
	public int freeActionPoints;
	public Player thisPlayer;
	public IngameObject target;	 
	public string summon_name = "ENEMY";
    public States currState = States.AttackingEnemy;

	public float criticalAttackChance = 0.5f;

	// fakes
	// checks if LoS and range to target allow to attack him
	public bool CanAttackTarget(IngameObject target, float hearRange = 0f, float lookingAngle = 180f, float lookingRange = 0f)
	{		
		return false;
	}

    #region TARGETS MANAGMENT
    
    public void AddTarget(Player target)
    {		
    }

    public void RemoveTarget(Player player)
    {
	}

    #endregion
        

    public override void TurnStart()
    {        
    }

    public override void TurnUpdate()
    {     
    }
        
    public override void DefaultStats()
    {
    }

    public void SetVisibility( bool visible )
    {		
    }

    private void OnDestroy()
    {
    }

	public IngameObject GetBestTarget()
	{
		return null;
	}
}
