/*
 * Free item with zero range, used on the player's own tile. Use draws the path to the level's
 * quest mark, lowers the active tile panel and dispatches the parallel-world activation check.
 */
using UnityEngine;

public class PathFindItem : ActiveItem
{
    QuestMark questMark;

    public PathFindItem()
    {
        itemName = "PathFindItem";
    }

    public override void Init(Player player, Tile targetTile)
    {
        itemForTile.Clear();
        base.Init(player, targetTile);
        itemActionPoints = 0;
        useDistance = 0f;
        itemForTile.Add(TileHold.Player);
        cooldownMax = 0;
    }

    public override void Use(Player player, Tile targetTile)
    {
        cooldown = cooldownMax;
        // FindPath looks up the quest mark and draws the path.
        FindPath();
        ActivePanelController.instance.activeTile.Down(true, true);
        MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);
    }

    void FindPath()
    {
        // Needs an object named LevelLogic with a QuestMark component in the scene.
        questMark = GameObject.Find("LevelLogic").GetComponent<QuestMark>();
        questMark.DrawPath();
    }
}
