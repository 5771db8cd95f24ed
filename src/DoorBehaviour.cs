/*
 * Controls a grid door, keeping its materials, tile passability, navmesh blocking and the two
 * adjoining rooms in step. InitDoor must run first: it caches components, collects the tiles whose
 * door field points here, applies the serialized state and finds the rooms on both sides.
 * ChangeStatus maps a DoorStatus onto materials, tiles and the NavMeshObstacle, then refreshes
 * move highlights. Open and Close are coroutines that animate the door and update the rooms only
 * once the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum DoorStatus : int { opened, closed, broken };

public class DoorBehaviour : MonoBehaviour
{
    /// <summary>
    /// ToArray returns a new array, so callers cannot change the door's own tile list.
    /// </summary>
    public Tile[] OnTiles { get { return onTiles.ToArray(); } }

    public DoorStatus                 state;
    public bool                       isopen;
    public bool                       alwaysWaitForDoor = false;

    public Material                   opened;
    public Material                   closed;
    public Material                   blocked;

    [SerializeField] private GameObject quad_1;
    [SerializeField] private GameObject quad_2;

    [SerializeField] private AnimationClip doorOpenAnim;
    [SerializeField] private AnimationClip doorCloseAnim;

    private GameRoom          room1;
    private GameRoom          room2;

    [Header("DoorSound: ")]
    private AudioSource       audioSource;

    private Animation         anim;

    /// <summary>
    /// False while Open or Close is animating; also set back to true when either exits early
    /// because a player stands on the door.
    /// </summary>
    public bool               animationFinished = true;
    /// <summary>
    /// True once the open animation has completed; Open returns at once while it is true, and Close
    /// returns at once while it is false.
    /// </summary>
    private bool              doorGatesOpened = false;

    private List<Tile>        onTiles = new List<Tile>();

    public void InitDoor()
    {
        anim = GetComponent<Animation>();
        doorOpenAnim.legacy = true;
        doorCloseAnim.legacy = true;
        isopen = false;
        animationFinished = true;
        gameObject.layer = LayerMask.NameToLayer("Door");
        audioSource = GetComponent<AudioSource>();

        // The ray starts 4 units above the door and points down; SphereCastAll with radius 4 and
        // length 8 on the Ground layer gathers nearby tiles, and only those whose door field is
        // this object are kept.
        Ray      r = new Ray(new Vector3(transform.position.x, transform.position.y + 4, transform.position.z), new Vector3(0.0f, -8.0f, 0.0f));
        RaycastHit[] hits;
        int      layerMask = 1 << LayerMask.NameToLayer("Ground");

        hits = Physics.SphereCastAll(r, 4, 8, layerMask);
        if (hits.Length > 0)
        {
            foreach (var item in hits)
            {
                if (item.transform.GetComponent<Tile>().door != null && item.transform.GetComponent<Tile>().door == gameObject)
                    onTiles.Add(item.transform.GetComponent<Tile>());
            }
        }
        // Applied only after onTiles is filled, so the state's passability reaches the door's
        // tiles.
        ChangeStatus(this.state);

        // Sampling one unit in front of and one behind the door gives the two rooms it joins.
        room1 = GameRoom.GetRoomForPoint(transform.position + transform.forward);
        room2 = GameRoom.GetRoomForPoint(transform.position - transform.forward);
    }

    public void ChangeStatus(DoorStatus newStatus)
    {
        this.state = newStatus;
        switch (state)
        {
            case DoorStatus.broken:
                if (quad_1!=null)
                    quad_1.GetComponent<MeshRenderer>().material = blocked;
                if(quad_2!=null)
                    quad_2.GetComponent<MeshRenderer>().material = blocked;

                foreach (Tile t in onTiles)
                    t.impassible = true;
                GetComponent<NavMeshObstacle>().enabled = true;
                isopen = false;
                break;
            case DoorStatus.closed:
                if (quad_1 != null)
                    quad_1.GetComponent<MeshRenderer>().material = closed;
                if (quad_2 != null)
                    quad_2.GetComponent<MeshRenderer>().material = closed;

                foreach (Tile t in onTiles)
                    t.impassible = true;
                GetComponent<NavMeshObstacle>().enabled = true;
                isopen = false;
                break;
            case DoorStatus.opened:
                if (quad_1 != null)
                    quad_1.GetComponent<MeshRenderer>().material = opened;
                if (quad_2 != null)
                    quad_2.GetComponent<MeshRenderer>().material = opened;

                foreach (Tile t in onTiles)
                    t.impassible = false;
                GetComponent<NavMeshObstacle>().enabled = false;
                isopen = true;
                break;
        }
        // After any status change the current player's highlights are rebuilt, since door tiles
        // may have become passable or blocked.
        if(TurnManager.instance.GetCurrPlayer()!=null)
        {
            MapManager.instance.removeTileHighlights();
            MapManager.instance.highlightTilesAt(TurnManager.instance.GetCurrPlayer().onTile.indexList, TurnManager.instance.GetCurrPlayer().resultParams.MovementRange);
        }
    }

    public IEnumerator Open()
    {

        if (doorGatesOpened)
            yield break;

        // If any player stands on a door tile the coroutine ends without animating and leaves
        // every flag but animationFinished unchanged.
        foreach (Player humanoid in TurnManager.instance.GetPlayersList())
        {
            if (humanoid.onTile.door != null && humanoid.onTile.door.GetComponent<DoorBehaviour>() == this)
            {
                animationFinished = true;
                yield break;
            }
        }

        animationFinished = false;

        SFXManager.PlaySFX("Open_Door");

        if (!isopen)
        {
            isopen = true;
        }

        anim.clip = doorOpenAnim;
        anim.Play(PlayMode.StopAll);

        // The fixed half-second wait comes before polling anim.isPlaying, so the coroutine always
        // lasts at least 0.5 seconds.
        yield return new WaitForSeconds(0.5f);

        while (anim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        Log.Warning("Animation ended in door behaviour!");

        // The door joins both rooms' lists only after the animation ends; Close removes it at the
        // same point.
        room1.AddToList(this.gameObject);
        room2.AddToList(this.gameObject);

        animationFinished = true;
        doorGatesOpened = true;
    }

    public IEnumerator Close()
    {
        if (!doorGatesOpened)
            yield break;

        foreach (Player humanoid in TurnManager.instance.GetPlayersList())
        {
            if (humanoid.onTile != null && humanoid.onTile.door != null && humanoid.onTile.door.GetComponent<DoorBehaviour>() == this)
            {
                animationFinished = true;
                yield break;
            }
        }

        animationFinished = false;

        SFXManager.PlaySFX("Open_Door");

        anim.clip = doorCloseAnim;
        anim.Play(PlayMode.StopAll);

        yield return new WaitForSeconds(0.5f);
        while (anim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        room1.RemoveFromList(this.gameObject);
        room2.RemoveFromList(this.gameObject);

        animationFinished = true;
        doorGatesOpened = false;
    }

    /// <summary>
    /// Sets ActivePanelController.CanPathDoor to match its result. A closed door with isopen set
    /// switches to opened and returns true; without isopen it stays closed, shows the locked
    /// message and returns false; a broken door shows the broken message; an opened door matches no
    /// case and returns false.
    /// </summary>
    public bool CanPathDoor()
    {
        Player mainPlayer = TurnManager.instance.GetCurrPlayer();
        switch (state)
        {
            case DoorStatus.closed:
                if (isopen)
                {
                    ChangeStatus(DoorStatus.opened);
                    ActivePanelController.CanPathDoor = isopen;
                    return isopen;
                }
                else
                {
                    ActivePanelController.CanPathDoor = isopen;
                    ChangeStatus(DoorStatus.closed);
                    Log.Write("You dont have key for this door");
                    MenuView.instance.OpenDoorLoacked();
                    ActivePanelController.CanPathDoor = isopen;
                    return false;
                }

            case DoorStatus.broken:
                ChangeStatus(DoorStatus.broken);
                Log.Write("DoorBroken");
                MenuView.instance.OpenDoorBroken();
                ActivePanelController.CanPathDoor = false;
                return false;

        }
        return false;
    }
}
