/*
 * Marks a mine spot. At start it registers with the room that contains it; when the room raises
 * its event, it places a pointer on the tile below and makes that tile impassible. It also points
 * this object's Dialog at that tile, the shared terminal panel and dialog 1.
 */
using UnityEngine;

public class Daily2Mine : MonoBehaviour, IEventListener
{
    public GameObject circlePointer;
    [HideInInspector]
    public GameObject circlePointerInstance = null;

    private GameRoom curr_room;
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position, new Vector3(0.6f, 1.7f, 0.6f));
    }

    // Use this for initialization
    void Start()
    {
        curr_room = GameRoom.GetRoomForPoint(transform.position);
        ((IEventObservable)curr_room).AddObserver(this);
    }

    public void OnEvent()
    {
        Dialog dialog = GetComponent<Dialog>();

        Tile tileToPutEffect = MapManager.instance.Vector3ToTile(transform.position);
        // The 90-degree X rotation lays the pointer flat on the tile; the instance is kept so
        // Daily2MinePlanting can destroy it.
        circlePointerInstance = Instantiate(circlePointer, tileToPutEffect.transform.position, Quaternion.Euler(90, 0, 0)) as GameObject;

        dialog.indexPositionList = new System.Collections.Generic.List<Vector2>();
        dialog.indexPositionList.Add(tileToPutEffect.indexList);
        tileToPutEffect.impassible = true;

        dialog.DialogMenu = GameObject.Find("MainCanvas").transform.FindChild("TerminalDialog").gameObject;

        dialog.Dialog_ID = 1;
    }
}
