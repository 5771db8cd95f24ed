/*
 * Initialises the purchase manager and then requests its product data, in that order.
 */
using strange.extensions.command.impl;
using SimpleJSON;

public class InitPurchaseCommand : BaseCommand
{
	public override void Execute()
	{
		PurchasesManager.Init();
		PurchasesManager.RequestProduct();
	}
}
