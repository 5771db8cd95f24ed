/*
 * Starts the HP screen effect's fade-out only when the view exists and is itself active, so an
 * effect that is already hidden is left alone.
 */
using strange.extensions.command.impl;

public class HideHpScreenEffectCommand : BaseCommand
{
	public HideHpScreenEffectCommand ()
    {
    }

	public override void Execute ()
    {
		if (HpScreenEffectView.instance != null && HpScreenEffectView.instance.gameObject.activeSelf == true) {
			HpScreenEffectView.instance.FadeHide (null);
		}
    }
}
