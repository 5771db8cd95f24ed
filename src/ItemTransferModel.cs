/*
 * Carries an item model plus two caller-supplied callbacks, named for free and ecoins upgrades,
 * stored unchanged from the constructor arguments.
 */
using System;
public class ItemTransferModel
{
    public CharacterItemModel itemModel;
    public System.Action freeUpgradeAction;
    public System.Action ecoinsUpgradeAction;
    public ItemTransferModel(CharacterItemModel _itemModel, System.Action _freeUpgradeAction, System.Action _ecoinsUpgradeAction)
    {
        itemModel = _itemModel;
        freeUpgradeAction = _freeUpgradeAction;
        ecoinsUpgradeAction = _ecoinsUpgradeAction;
    }
}
