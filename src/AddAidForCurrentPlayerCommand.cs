/// <summary>
/// Gives the current player one more Aid, so the healing step can be tried straight away.
/// </summary>
public class AddAidForCurrentPlayerCommand : BaseCommand
{
	[Inject]
	public I_ItemManager itemManager { get; private set; }

	public override void Execute()
	{
		if (TurnManager.instance != null)
		{
			Player player = TurnManager.instance.GetCurrPlayer();
			if (player != null)
				player.playerInventory.AddItem(itemManager.GetActiveItem("Aid", player));
		}
	}
}
