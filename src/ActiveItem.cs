/*
 * Abstract base for items a player uses on a tile: subclasses implement Use, may override the
 * empty Init, and carry a name, per-tile data, AP cost, cooldowns and use distance.
 */
using System.Collections.Generic;
public abstract class ActiveItem
{
    public string itemName = string.Empty;
    public List<TileHold> itemForTile = new List<TileHold>();
    public int itemActionPoints; 
    public int cooldown;
    public int cooldownMax;
    public float useDistance;

    public string descriptionLocalizationKey { get; protected set; }

    public abstract void Use(Player player, Tile targetTile);

    public virtual void Init(Player player, Tile targetTile)
    {
    }

    protected ActiveItem()
    {
    }


}
