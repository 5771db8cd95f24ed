/*
 * Clears the foot-planting aim target of the Player passed as payload, ending its IK aim. Any
 * other payload, or a player without that component, is ignored.
 */
using strange.extensions.command.impl;

public class PlayerIKAimEnd : BaseCommand
{
	public PlayerIKAimEnd ()
    {
    }

	public override void Execute ()
    {
        if (eventData.data == null)
            return;

        Player player = eventData.data as Player;
        if (player != null)
        {
            FootPlantingPlayer footPlantingPlayer = player.GetComponent<FootPlantingPlayer>();
            if (footPlantingPlayer != null)
            {
                footPlantingPlayer.aimTarget = null;
            }
        }
    }
}
