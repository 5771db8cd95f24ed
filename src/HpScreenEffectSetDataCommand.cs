using UnityEngine;

/// <summary>
/// Sets the HP screen effect from the HP of the player in the payload, if that player is the user's
/// (tag "Player"): one more crack for each quarter of MaxHP lost, the red overlay at a quarter of
/// MaxHP or less, faded in while HP is below MaxHP and out at full HP. The state is kept in the
/// player's hpScreenData.
/// </summary>
public class HpScreenEffectSetDataCommand : BaseCommand
{
	public override void Execute ()
	{
		Player player = eventData.data as Player;
		HpScreenEffectView view = HpScreenEffectView.instance;
		if (view == null || player == null || player.tag != "Player")
			return;

		int maxHP = player.resultParams.MaxHP;
		int hp = Mathf.Clamp (player.resultParams.HP, 0, maxHP);
		// Quarters lost minus one: -1 (no crack) above three quarters of MaxHP.
		player.hpScreenData.glassIndex = (maxHP - hp) * 4 / maxHP - 1;
		player.hpScreenData.redEnable = hp * 4 <= maxHP;
		player.hpScreenData.active = hp < maxHP;

		// SetData only adds cracks, so the ones a heal removes are hidden first.
		view.HideAllGlass ();
		view.SetData (player.hpScreenData);

		if (player.hpScreenData.active && !view.gameObject.activeSelf) {
			view.gameObject.SetActive (true);
			view.FadeShow ();
		} else if (!player.hpScreenData.active && view.gameObject.activeSelf) {
			view.FadeHide (null);
		}
	}
}
