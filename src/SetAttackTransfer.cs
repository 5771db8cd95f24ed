/*
 * Forwards calls made on this object to the linked Player. Attack and death go straight through,
 * and each of the two sound calls goes to the walker turret component and the flying turret
 * component on that player, to each one present.
 */
using UnityEngine;

public class SetAttackTransfer : MonoBehaviour {
    public Player setAttackReciever;

    public void SetAttack() {
        setAttackReciever.SetAttack();
    }

    public void DeadeAnimation()
    {
        setAttackReciever.DeadeAnimation();
    }

    public void TurretWalkerMoveSound()
    {
        // Both checks run, so an object carrying both turret types plays the sound twice.
        if (setAttackReciever.GetComponent<AIPlayer_Enemy_turret_walker>() != null){
            setAttackReciever.GetComponent<AIPlayer_Enemy_turret_walker>().TurretWalkerMoveSound();
        }

        if (setAttackReciever.GetComponent<AIPlayer_Enemy_turret_flying>() != null)
        {
            setAttackReciever.GetComponent<AIPlayer_Enemy_turret_flying>().TurretWalkerMoveSound();
        }
    }

    public void TurretWalkerFootPlantSound()
    {
        if (setAttackReciever.GetComponent<AIPlayer_Enemy_turret_walker>() != null)
        {
            setAttackReciever.GetComponent<AIPlayer_Enemy_turret_walker>().TurretWalkerFootPlantSound();
        }

        if (setAttackReciever.GetComponent<AIPlayer_Enemy_turret_flying>() != null)
        {
            setAttackReciever.GetComponent<AIPlayer_Enemy_turret_flying>().TurretWalkerFootPlantSound();
        }
    }
}
