using System;
/// <summary>
/// Passes an item along with its free and ecoins upgrade callbacks; the constructor stores them
/// unchecked.
/// </summary>
public class ItemTransferModel
{
    public CharacterItemModel itemModel;
    public Action freeUpgradeAction;
    public Action ecoinsUpgradeAction;
    public ItemTransferModel(CharacterItemModel _itemModel, Action _freeUpgradeAction, Action _ecoinsUpgradeAction)
    {
        itemModel = _itemModel;
        freeUpgradeAction = _freeUpgradeAction;
        ecoinsUpgradeAction = _ecoinsUpgradeAction;
    }
}
