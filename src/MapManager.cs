/*
 * Holds the level's tile grid, answers spatial queries on it, draws movement highlights and the
 * path line, and picks tiles for AI moves. InitOnLevel must run first: it loads the prefabs,
 * builds map (tiles grouped by column) and tilesArray (indexed by gridPosition), then initialises
 * tiles and doors. The highlight methods set each reachable tile's constraint flag and collect the
 * tile in highlitedTiles. getPath requires such tiles and FindClosestTileTowardsTile prefers them,
 * while removeTileHighlights resets the tiles and tears down the border objects. The tile searches
 * mix TileHighlight range scans, NavMesh paths and sphere casts against tile colliders on layer
 * 10, and read the acting player from TurnManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

/// <summary>
/// A plain C# class with no base type: it creates scene objects through
/// UnityEngine.Object.Instantiate and runs its coroutines through the injected executor.
/// </summary>
public class MapManager
{
    /// <summary>
    /// Control points of a quadratic Bezier curve; ShowLine evaluates (1-t)²·P0 + 2t(1-t)·P1 +
    /// t²·P2, with P1 as the corner the curve bends towards.
    /// </summary>
    public struct Bezier
    {
        public Vector3 P0;
        public Vector3 P1;
        public Vector3 P2;

        public Bezier(Vector3 p0, Vector3 p1, Vector3 p2)
        {
            P0 = p0;
            P1 = p1;
            P2 = p2;
        }
    }

    /// <summary>
    /// Pair of points compared through the Equals overload below; that overload takes a Vector and
    /// does not override object.Equals.
    /// </summary>
    public struct Vector
    {
        public Vector3 x;
        public Vector3 y;

        public Vector(Vector3 _x, Vector3 _y)
        {
            x = _x;
            y = _y;
        }

        public bool Equals(Vector vec)
        {
            // True only when both points match; Unity's Vector3 == treats components that differ
            // by a tiny tolerance as equal.
            if (vec.x == this.x && vec.y == this.y)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Set by the constructor, so it refers to the most recently constructed MapManager.
    /// </summary>
    public static MapManager instance;
    /// <summary>
    /// When no executor is injected, border pieces are deactivated but never destroyed, because
    /// both removal paths hand destruction to this executor.
    /// </summary>
    [Inject]
    public IExecutor coroutineExecutor { get; private set; }

    /// <summary>
    /// One list per run of equal indexList.x, in MapGrid child order; highlight and edge code index
    /// it as map[column][position in column].
    /// </summary>
    public List<List<Tile>> map = new List<List<Tile>>();

	/// <summary>
	/// Indexed by each tile's gridPosition; coordinates must lie in 0..149 or InitOnLevel throws,
	/// and slots with no tile stay null.
	/// </summary>
	public Tile[,] tilesArray = new Tile[150, 150];
    /// <summary>
    /// Every tile marked by the highlight methods; entries accumulate across calls until
    /// removeTileHighlights resets and empties the list.
    /// </summary>
    public List<Tile> highlitedTiles = new List<Tile>();

    /// <summary>
    /// End-of-path marker moved by ShowLine and hidden by HideLine.
    /// </summary>
    private GameObject _pointPath;
    public GameObject _pointPathImposible;

    public LineRenderer linePath;
    public LineRenderer linePathImposible;
    public TileCursor tileCursor;

    /// <summary>
    /// Search radius given to NavMesh.SamplePosition when snapping player and tile positions onto
    /// the navmesh.
    /// </summary>
    public float navMeshAproximateDistance = 1;
    /// <summary>
    /// Multiplier on the destination sample radius in FindClosestTileTowardsTile; that method sets
    /// it to 2 for a networked bot, and nothing here sets it back.
    /// </summary>
    public float navMeshDeltaDistancePVPBot = 1;

    /// <summary>
    /// Lifts the drawn line and end marker above the tiles; InitOnLevel sets it to 0.1 on the y
    /// axis.
    /// </summary>
    private Vector3 linePathOffset;
    /// <summary>
    /// Border prefabs kept as templates rather than scene instances.
    /// </summary>
    private GameObject borderSt;
    private GameObject borderCornerSt;

    /// <summary>
    /// Step in t between Bezier samples at a sharp turn: 0.2 gives t = 0, 0.2, 0.4, 0.6, 0.8, five
    /// points per turn; smaller values give smoother curves with more vertices.
    /// </summary>
    [SerializeField]
    [Range(0.1f, 1f)]
    private float bezierFactorVal = 0.2f;
    /// <summary>
    /// Copy of bezierFactorVal taken in InitOnLevel; ShowLine reads only this copy, so later
    /// changes to bezierFactorVal take effect on the next InitOnLevel.
    /// </summary>
    private float bezierFactor;

    //weapon ray
    [Header("Weapon Ray:")]
    public GameObject _DrawRay;
    /// <summary>
    /// Created in InitOnLevel along with _DrawRay and _RayCanvas.
    /// </summary>
    public GameObject _LineWeapponRay;
    public GameObject _RayCanvas;

    public MapManager() { instance = this; }

    /// <summary>
    /// Must run once per level before any other member: it fills every scene reference the other
    /// methods read, rebuilds both tile stores, initialises tiles then doors, and ends hidden.
    /// </summary>
    public void InitOnLevel()
    {
        // Each Resources path must resolve to a prefab, otherwise Instantiate receives null and
        // throws.
        linePath = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/LinePath") as GameObject).GetComponent<LineRenderer>();
        linePathImposible = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/linePathImposible") as GameObject).GetComponent<LineRenderer>();
        linePathOffset = new Vector3(0, 0.1f, 0);
        bezierFactor = bezierFactorVal;

        highlitedTiles.Clear();

        _pointPath = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Point_path") as GameObject);

        _pointPathImposible = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Point_path_Imposible") as GameObject);

        // Both markers are shifted by (-2, -2, -2) from their prefab position; HideLine at the end
        // deactivates them anyway.
        _pointPath.transform.position += -Vector3.one * 2;
        _pointPathImposible.transform.position += -Vector3.one * 2;

        tileCursor = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Cursore") as GameObject).GetComponent<TileCursor>();

        _DrawRay = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/DrawRay") as GameObject);
        _LineWeapponRay = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/LineWeapponRay") as GameObject);
        _RayCanvas = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/RayCanvas") as GameObject);

        // Loaded but not instantiated: DrawEdge and DrawOuterCorners clone them per tile, and
        // BorderInOneMesh copies the material from borderSt.
        borderSt = (Resources.Load("Prefabs/Border") as GameObject);
        borderCornerSt = (Resources.Load("Prefabs/angle") as GameObject);

        // Clearing lets a second call on a new level start from an empty column list.
        map.Clear();
        //Collect every tile under the map grid object, grouped by column, and add them to map
        GameObject Grid = GameObject.Find("MapGrid");
        // Grouping example: children with indexList.x of 0, 0, 1, 1 give two lists; the change to
        // 1 pushes the first list, and the final Add pushes the second.
        int XCheck = 0;
        List<Tile> YMinitesWala = new List<Tile>();
        for (int themainIterator = 0; themainIterator < Grid.transform.childCount; themainIterator++)
        {
            Tile tileScript = Grid.transform.GetChild(themainIterator).GetComponent<Tile>();

            // A tile whose x differs from the previous one closes the current column; children
            // must keep each column consecutive, because a column split by another one becomes two
            // separate lists and shifts map's indices.
            if (XCheck != (int)tileScript.indexList.x)
            {
                // Guards the first child: when it has an x other than 0 the still-empty starting
                // list is dropped rather than added as a column.
                if (YMinitesWala.Count != 0)
                {
                    map.Add(YMinitesWala);
                }
                YMinitesWala = new List<Tile>();
                XCheck = (int)tileScript.indexList.x;
            }

            YMinitesWala.Add(tileScript);
        }
        // Pushes the last open column, which the loop never closes; with no children this adds one
        // empty list.
        map.Add(YMinitesWala);

        foreach (List<Tile> xWalaTiles in map)
        {
            foreach (Tile tile in xWalaTiles)
            {
                // Each tile is stored at its gridPosition and initialised in the same pass.
                tilesArray[(int)tile.gridPosition.x, (int)tile.gridPosition.y] = tile;
                tile.InitTile();
            }
        }

        // Doors are initialised after all tiles, so they can find the tile stores already filled.
        DoorBehaviour[] doors = UnityEngine.Object.FindObjectsOfType<DoorBehaviour>();
        foreach (DoorBehaviour door in doors)
        {
            door.InitDoor();
        }

        Log.Write("Map init end!");

        //Hide the path line until it is needed.
        HideLine();
    }

	/// <summary>
	/// Returns null for negative coordinates, for slots with no tile, and for coordinates of 150 or
	/// more, where the array throws and the catch turns the exception into null.
	/// </summary>
	public Tile GetTileByGridPos(int x, int y) {
		try{
            if(x < 0 || y < 0)
            {
                return null;
            }
			return tilesArray[x,y];
		}catch(Exception e){
			return null;
		}

	}
    public Tile IngameObjectToTile(IngameObject obj)
    {
        return obj.onTile;
    }
    /// <summary>
    /// Linear scan of every Dialog in the scene; the first whose indexPositionList contains the
    /// tile's indexList wins, null when none does.
    /// </summary>
    public Dialog TileToDialog(Tile tile)
    {
        foreach (Dialog dialog in UnityEngine.Object.FindObjectsOfType<Dialog>())
        {
            if(dialog.indexPositionList.Contains(tile.indexList))
            {
                return dialog;
            }
        }
        return null;
    }
	/// <summary>
	/// Checks objects tagged Enemy, then Player, then DestroyableObject, and returns the first
	/// standing on the tile, so on a shared tile an enemy wins over a player.
	/// </summary>
	public IngameObject TileToIngameObject(Tile tile)
	{
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Enemy"))
		{
			IngameObject obj = go.GetComponent<IngameObject>();
			if (obj != null && obj.onTile != null && obj.onTile == tile)
			{
                return obj;
			}
		}
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player"))
		{
            IngameObject obj = go.GetComponent<IngameObject>();
			if (obj != null && obj.onTile != null && obj.onTile == tile)
			{
				return obj;
			}
		}

        // Destroyable objects can cover several tiles, so membership is tested against onTiles
        // rather than onTile.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("DestroyableObject"))
        {
            IngameObject obj = go.GetComponent<IngameObject>();
            if(obj.onTiles.Contains(tile))
            {
                return obj;
            }
        }

		return null;
	}
	// Highlights the tiles that the charachter can move to (only on client side)
    public void highlightTilesAt(Vector2 originLocation, int distanceRange)
	{
		// map is indexed by column list and position inside it, not by gridPosition, so
		// originLocation must use that order.
		Tile startTile = map[(int)originLocation.x][(int)originLocation.y];
		//Use the TileHighlight to find the highlighted tiles that we want to highlight
		// in a scan within distanceRange.
		List<Tile> highlightedTiles = TileHighlight.FindHighlight(startTile, distanceRange);
		for (int i = 0; i < highlightedTiles.Count; i++)
		{
            // constraint marks a tile as reachable; getPath and the path searches below read it.
            highlightedTiles[i].constraint = true;
			// Appended without clearing, so tiles from earlier calls stay in the list until
			// removeTileHighlights.
			this.highlitedTiles.Add(highlightedTiles[i]);
		}

		//Only show the highlighted range when the current player is not an enemy.
		if (TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetCurrPlayer().tag != "Enemy")
		{
            for (int i = 0; i < highlightedTiles.Count; i++)
            {
                highlightedTiles[i].SetView(TileView.Range);
            }
            // Iterates the whole list, including tiles kept from earlier calls, not just this
            // call's range.
            foreach (Tile tile in highlitedTiles)
            {
                DrawOuterCorners(tile);
            }
		}

        // Runs on every call, including enemy turns, merging all active Border-tagged pieces into
        // one mesh.
        BorderInOneMesh();
	}

	/// <summary>
	/// Casts a sphere of radius 1 straight down from 4 units above the point over a distance of 8,
	/// so it finds tile colliders within about 4 units vertically; among the hits it keeps the one
	/// whose centre is nearest the point, or null when nothing is hit.
	/// </summary>
	public Tile Vector3ToTile(Vector3 position, bool includeImposible = true)
    {
        Tile result = null;

        Ray ray = new Ray(new Vector3(position.x, position.y + 4, position.z), new Vector3(0, -8, 0));
        RaycastHit[] hits;
        // Only colliders on layer 10 are hit; each hit must carry a Tile component, since its
        // fields are read directly.
        int layerMask = 1 << 10;
        hits = Physics.SphereCastAll(ray, 1, 8, layerMask);
        if (hits.Length > 0)
        {
            float nearestDist = Mathf.Infinity;
            foreach (RaycastHit hit in hits)
            {
                // With includeImposible false, impassible tiles are skipped, so the nearest
                // passable tile may be returned instead.
                if (!includeImposible && hit.transform.GetComponent<Tile>().impassible)
                {
                    continue;
                }
                // Squared distance is enough for comparing, and avoids a square root per hit.
                float dist = Vector3.SqrMagnitude(position - hit.transform.position);
                if (dist < nearestDist)
                {
                    nearestDist = dist;
                    result = hit.transform.GetComponent<Tile>();
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Length of the polyline through the points; e.g. (0,0,0), (3,0,0), (3,4,0) gives 3 + 4 = 7,
    /// and fewer than two points give 0.
    /// </summary>
    public float GetComplexDistance(Vector3[] positions)
    {
        if (positions.Length < 2)
        {
            return 0;
        }

        float dist = 0;

        for (int i = 1; i < positions.Length; i++)
        {
            dist += Vector3.Distance(positions[i - 1], positions[i]);
        }

        return dist;
    }

    /// <summary>
    /// Same polyline length measured between tile transform positions.
    /// </summary>
    public float GetComplexDistance(List<Tile> positions)
    {
        if (positions.Count < 2)
        {
            return 0;
        }

        float dist = 0;

        for (int i = 1; i < positions.Count; i++)
        {
            dist += Vector3.Distance(positions[i - 1].transform.position, positions[i].transform.position);
        }

        return dist;
    }

    /// <summary>
    /// Samples each corner-to-corner segment at roughly one point per unit and converts each sample
    /// to a tile, keeping tiles in first-seen order without duplicates; a path with fewer than two
    /// corners yields an empty list.
    /// </summary>
    public List<Tile> NavMeshPathToTilePath(NavMeshPath path, Boolean includeImposible = false)
    {
        List<Tile> result = new List<Tile>();

        if (path.corners.Length < 2)
        {
            return result;
        }

        for (int i = 1; i < path.corners.Length; i++)
        {
            float lenght = 0;

            while (lenght <= 1)
            {
                Tile tile = Vector3ToTile(Vector3.Lerp(path.corners[i - 1], path.corners[i], lenght), includeImposible);
                if (tile != null && !result.Contains(tile))
                {
                    result.Add(tile);
                }

                // The step is 1/(length + 1): a segment of length 3 steps by 0.25 and samples t =
                // 0, 0.25, 0.5, 0.75, 1.
                lenght += 1.0f / (Vector3.Distance(path.corners[i - 1], path.corners[i]) + 1);
            }
        }

        return result;
    }

    /// <summary>
    /// Rotates point about pivot by the Euler angles, leaving the pivot fixed.
    /// </summary>
    private Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point; // return it
    }

	/// <summary>
	/// Returns three tiles around the target's last known tile for a chaser to check: one in the
	/// direction the target has moved since, and two at 240 and 120 degrees around the vertical
	/// axis from it.
	/// </summary>
	public List<Tile> FindChaisingPatrolTiles(Player player, Player target, Tile lastTargetPosition)
    {
        // The search radius is half of actionPointsMax, truncated: actionPointsMax 7 gives 3
        // steps.
        List<Tile> nodesWithinRange = TileHighlight.FindHighlight(lastTargetPosition, (int)(player.resultParams.actionPointsMax/2f));

        Tile tileTowardsLastTargetPosition = lastTargetPosition;
        Tile tileTowardsLastTargetPosition_Right = lastTargetPosition;
        Tile tileTowardsLastTargetPosition_Left = lastTargetPosition;

        // Aim point: actionPointsMax 6 puts it 3 units from the last known tile towards the
        // target's current position; if the target has not moved, the normalised direction is zero
        // and the aim point is the last tile itself.
        Vector3 posTowardsLastTargetPosition = lastTargetPosition.transform.position + (target.transform.position - lastTargetPosition.transform.position).normalized*(player.resultParams.actionPointsMax/2f);
        float distTowardsLastTargetPosition = Mathf.Infinity;

        // When the range scan returns no tiles, each choice stays at lastTargetPosition.
        foreach (Tile tile in nodesWithinRange)
        {
            float dist = Vector3.SqrMagnitude(tile.transform.position - posTowardsLastTargetPosition);
            if (dist < distTowardsLastTargetPosition)
            {
                distTowardsLastTargetPosition = dist;
                tileTowardsLastTargetPosition = tile;
            }
        }


        // The aim point rotated 120 degrees about the last tile fills the _Right slot, the
        // 240-degree one below fills _Left.
        Vector3 posTowardsLastTargetPositionRight = RotatePointAroundPivot(posTowardsLastTargetPosition, lastTargetPosition.transform.position, new Vector3(0, 120, 0));
        float distTowardsLastTargetPositionRight = Mathf.Infinity;

        foreach (Tile tile in nodesWithinRange)
        {
            float dist = Vector3.SqrMagnitude(tile.transform.position - posTowardsLastTargetPositionRight);
            if (dist < distTowardsLastTargetPositionRight)
            {
                distTowardsLastTargetPositionRight = dist;
                tileTowardsLastTargetPosition_Right = tile;
            }
        }


        Vector3 posTowardsLastTargetPositionLeft = RotatePointAroundPivot(posTowardsLastTargetPosition, lastTargetPosition.transform.position, new Vector3(0, 240, 0));
        float distTowardsLastTargetPositionLeft = Mathf.Infinity;

        foreach (Tile tile in nodesWithinRange)
        {
            float dist = Vector3.SqrMagnitude(tile.transform.position - posTowardsLastTargetPositionLeft);
            if (dist < distTowardsLastTargetPositionLeft)
            {
                distTowardsLastTargetPositionLeft = dist;
                tileTowardsLastTargetPosition_Left = tile;
            }
        }

        // Order is forward, then _Left (240 degrees), then _Right (120 degrees); the same tile can
        // appear more than once.
        return new List<Tile>() { tileTowardsLastTargetPosition, tileTowardsLastTargetPosition_Left, tileTowardsLastTargetPosition_Right };
    }

    // Highlights the tiles that the charachter can move to (only on client side)
    public void highlightTilesAtForSummon(Vector2 originLocation, int distanceRange, Player owner)
    {
        // Marks only tiles within distanceRange of the origin that also lie within twice the
        // owner's actionPointsMax of the owner; e.g. actionPointsMax 4 limits summons to tiles
        // within 8 steps of the owner.
        Tile startTile = map[(int)originLocation.x][(int)originLocation.y];
        //Use the TileHighlight to find the highlighted tiles that we want to highlight
        // in a scan within distanceRange.
        List<Tile> highlightedTiles = TileHighlight.FindHighlight(startTile, distanceRange);

        Tile startPlayerTile = owner.onTile;
        // The owner must stand on a tile, as the scan starts from onTile.
        List<Tile> highlightedPlayerTiles = TileHighlight.FindHighlight(startPlayerTile, owner.resultParams.actionPointsMax * 2);

        for (int i = 0; i < highlightedTiles.Count; i++)
        {
            if(highlightedPlayerTiles.Contains(highlightedTiles[i]))
            {
                highlightedTiles[i].constraint = true;
                this.highlitedTiles.Add(highlightedTiles[i]);
            }
        }

        //Only show the highlighted range when the current player is not an enemy.
        if (TurnManager.instance.GetCurrPlayer()!= null && TurnManager.instance.GetCurrPlayer().tag != "Enemy")
        {
            // Shows every tile in highlitedTiles, including tiles kept from earlier highlight
            // calls.
            foreach (Tile tile in highlitedTiles)
            {
                tile.SetView(TileView.Range);
            }

            foreach (Tile tile in highlitedTiles)
            {
                DrawOuterCorners(tile);
            }
        }

        
    }

	/// <summary>
	/// Resets each highlighted tile with Ressset, empties the list, then removes every active
	/// object named Border, including the merged mesh that BorderInOneMesh names Border.
	/// </summary>
	public void removeTileHighlights()
	{
		foreach (Tile tile in highlitedTiles)
		{
            tile.Ressset();
		}
		highlitedTiles.Clear();

        List<GameObject> listDestroy = new List<GameObject>();
        // GameObject.Find only returns active objects, so deactivating each one lets the next Find
        // return a different object; without SetActive(false) this loop would return the same
        // object forever.
        for (GameObject go = GameObject.Find("Border");go != null;go = GameObject.Find("Border"))
        {
            listDestroy.Add(go);
            go.SetActive(false);
        }

		// Destruction waits until the end of the frame; with no executor the objects only stay
		// inactive.
		if(coroutineExecutor != null)
		{
			coroutineExecutor.Execute(removeTileHighlightsCoroutine(listDestroy));
		}
	}

    /// <summary>
    /// First neighbour, in neighbors order, that is passable and has no enemy, player or
    /// destroyable object on it; null when all are blocked.
    /// </summary>
    public Tile FindTileForSummon(Player player)
    {
        foreach (Tile tile in player.onTile.neighbors)
        {
            if (!tile.impassible && TileToIngameObject(tile) == null)
            {
                return tile;
            }
        }

        return null;
    }

	/// <summary>
	/// Finds the tile on the current player's navmesh path to destTile that lies closest to
	/// destTile and is passable and highlighted, or any passable tile when includeNonConstraint is
	/// set. An impassible destination is first swapped for a nearby reachable tile.
	/// </summary>
	public Tile FindClosestTileTowardsTile(Tile destTile, bool includeNonConstraint = false)
	{
        Log.Write("Satrt FindClosestTileTowardsTile  with tile");
        Player currPlayer = TurnManager.instance.GetCurrPlayer();
        // reset movementrange
        currPlayer.RecalculateMoveRange();

        Tile onTile = currPlayer.onTile;
        Tile destination = destTile;

        if (destination == null)
        {
            Log.Write("a tayl to pystui");
            return null;
        }

		// An impassible destination is replaced by the passable tile within 4 units that is
		// nearest to it and has a complete navmesh path from the player; if none qualifies,
		// destination stays destTile.
		if(destTile.impassible)
		{
			List<GameObject> findedConstrrainTile = new List<GameObject>();
			RaycastHit[] hits;
            int layerMask = 1 << 10;

			// Distance 0 makes this cast an overlap test at the tile position, so the direction
			// Vector3.one has no effect.
			hits = Physics.SphereCastAll(destTile.transform.position, 4f, Vector3.one,0f, layerMask);

			if (hits.Length > 0)
			{
				
				foreach (RaycastHit hit in hits)
				{
					if(!hit.transform.GetComponent<Tile>().impassible)
					{
						findedConstrrainTile.Add(hit.transform.gameObject);
					}
				}

				// Holds the smallest squared distance to destTile among candidates accepted so
				// far.
				float nearestDistFromDestTile = Mathf.Infinity;

				foreach(GameObject itlem in findedConstrrainTile)
				{
					NavMeshPath navPath = new NavMeshPath();
					NavMeshHit navPosFrom = new NavMeshHit();
					NavMeshHit navPosTo = new NavMeshHit();
					// Both the player and the candidate must lie within navMeshAproximateDistance
					// of the navmesh for this first attempt.
					if(NavMesh.SamplePosition(currPlayer.transform.position,out navPosFrom,navMeshAproximateDistance,NavMesh.AllAreas) && 
						NavMesh.SamplePosition(itlem.transform.position,out navPosTo,navMeshAproximateDistance,NavMesh.AllAreas))
					{
                        NavMesh.CalculatePath(navPosFrom.position, navPosTo.position, -1, navPath);
                        float dist = Vector3.SqrMagnitude(itlem.transform.position - destTile.transform.position);
                        if (dist<nearestDistFromDestTile && navPath.status == NavMeshPathStatus.PathComplete)
						{
							nearestDistFromDestTile = dist;
							destination = itlem.GetComponent<Tile>();
						}
					}
                    else if (!NavMesh.SamplePosition(itlem.transform.position, out navPosTo, navMeshAproximateDistance * 2, NavMesh.AllAreas))
                    {
                        // Reached when the candidate is not within twice the sample radius: beyond
                        // four times (4 units when the radius is 1) the whole method returns null;
                        // within it, the path is tried from the sampled points.
                        if (!NavMesh.SamplePosition(itlem.transform.position, out navPosTo, navMeshAproximateDistance * 4, NavMesh.AllAreas))
                        {
                            return null;
                        }
                        else if (NavMesh.SamplePosition(currPlayer.transform.position, out navPosFrom, navMeshAproximateDistance, NavMesh.AllAreas))
                        {
                            NavMesh.CalculatePath(navPosFrom.position, navPosTo.position, -1, navPath);
                            float dist = Vector3.SqrMagnitude(itlem.transform.position - destTile.transform.position);
                            if (dist < nearestDistFromDestTile && navPath.status == NavMeshPathStatus.PathComplete)
                            {
                                nearestDistFromDestTile = dist;
                                destination = itlem.GetComponent<Tile>();
                            }
                        }
                    }
                    else if (NavMesh.SamplePosition(currPlayer.transform.position, out navPosFrom, navMeshAproximateDistance, NavMesh.AllAreas))
                    {
                        // Reached when the candidate lies within twice the radius, using that
                        // wider sample as the path end.
                        NavMesh.CalculatePath(navPosFrom.position, navPosTo.position, -1, navPath);
                        float dist = Vector3.SqrMagnitude(itlem.transform.position - destTile.transform.position);
                        if (dist < nearestDistFromDestTile && navPath.status == NavMeshPathStatus.PathComplete)
                        {
                            nearestDistFromDestTile = dist;
                            destination = itlem.GetComponent<Tile>();
                        }
                    }
				}
			}

		}

        NavMeshPath path = new NavMeshPath();
        NavMeshHit navPos = new NavMeshHit();
        NavMeshHit navPos2 = new NavMeshHit();


        // For a networked bot the destination sample radius doubles; the value stays 2 on later
        // calls.
        if (NetworkingDataCacheModel.instance != null &&
            NetworkingDataCacheModel.instance.isNetworking &&
            NetworkingDataCacheModel.instance.isBot)
        {
            navMeshDeltaDistancePVPBot = 2;
        }

        // Snaps the destination onto the navmesh, retrying with ten times the radius (1 becomes
        // 10, or 2 becomes 20 for a bot); if every sample fails, path keeps no corners and the
        // result is null.
        if (!NavMesh.SamplePosition(destination.transform.position, out navPos2, navMeshAproximateDistance * navMeshDeltaDistancePVPBot, NavMesh.AllAreas))
        {
            if (NavMesh.SamplePosition(destination.transform.position, out navPos2, navMeshAproximateDistance * navMeshDeltaDistancePVPBot  * 10, NavMesh.AllAreas))
            {
                if (NavMesh.SamplePosition(onTile.transform.position, out navPos, navMeshAproximateDistance, NavMesh.AllAreas))
                {
                    NavMesh.CalculatePath(navPos.position, navPos2.position, -1, path);
                }
            }
        }
        else if (NavMesh.SamplePosition(onTile.transform.position, out navPos, navMeshAproximateDistance, NavMesh.AllAreas))
        {
            NavMesh.CalculatePath(navPos.position, navPos2.position, -1, path);
        }

        Tile result = null;

        // Walks the path backwards from its end corner, so the first acceptable tile found is the
        // one nearest the destination along the path.
        for (int i = path.corners.Length - 1; i > 0; i--)
        {
            if (result != null)
            {
                break;
            }

            Tile previousStep = null;
            // Steps of 0.03 sample about 34 points per segment; t stops short of 1 because the
            // next corner is sampled as t = 0 of the following segment.
            for (float j = 0; j < 1.0f; j += 0.03f)
            {
                if (result != null)
                {
                    break;
                }

                Tile step = Vector3ToTile(Vector3.Lerp(path.corners[i], path.corners[i - 1], j));
                if (step == null)
                {
                    continue;
                }
                // Consecutive samples that land on the same tile are skipped, saving the neighbour
                // scan below.
                if (previousStep != null && step == previousStep)
                {
                    continue;
                }

                // An acceptable sample tile wins; the continue reaches the top of the loop, where
                // the set result ends both loops.
                if (!step.impassible)
                {
                    if (step.constraint || includeNonConstraint)
                    {
                        result = step;
                        continue;
                    }
                }

                // Otherwise the first passable, highlighted neighbour of the sampled tile is
                // taken, even when the sampled tile itself is impassible.
                foreach (Tile neighbor in step.neighbors)
                {
                    if(! neighbor.impassible)
                    {
                        if(neighbor.constraint || includeNonConstraint)
                        {
                            result = neighbor;
                            break;
                        }
                    }
                }

                previousStep = step;


            }
            
        }

        if (result == null)
        {
            Log.Write("WTF");
        }

        return result;
	}

    /// <summary>
    /// Returns the tile within distance steps of the current player that is farthest from fromTile,
    /// counting only tiles farther than the player's own tile; when none is, the player's tile is
    /// returned.
    /// </summary>
    public Tile FindFarestTileFromTile(Tile fromTile,int distance)
    {
        Player currPlayer = TurnManager.instance.GetCurrPlayer();
        // reset movementrange
        currPlayer.RecalculateMoveRange();

        Tile onTile = currPlayer.onTile;

        List<Tile> nodesWithinRange = TileHighlight.FindHighlight(onTile, distance);

        float distToOnTile = Vector3.SqrMagnitude(onTile.transform.position - fromTile.transform.position);
        // Holds the largest squared distance found so far, starting from the player's own tile.
        float nearestDist = distToOnTile;

        Tile result = onTile;

        foreach (Tile tile in nodesWithinRange)
        {
            float distToTile = Vector3.SqrMagnitude(tile.transform.position - fromTile.transform.position);
            if (distToTile <= distToOnTile)
            {
                continue;
            }

            float dist = Vector3.SqrMagnitude(tile.transform.position - fromTile.transform.position);

            if (dist > nearestDist)
            {
                nearestDist = dist;
                result = tile;
            }
        }

        return result;
    }

    /// <summary>
    /// Among tiles within the player's MovementRange that lie closer to the target, picks the one
    /// with the highest evasion against the target; null when no candidate has evasion above 0.
    /// </summary>
    public Tile FindDefenceSpotTileTowardsTarget(Player targetPlayer)
    {
        Player currPlayer = TurnManager.instance.GetCurrPlayer();
        // reset movementrange
        currPlayer.RecalculateMoveRange();

        float distToTarget = Vector3.Distance(currPlayer.transform.position, targetPlayer.transform.position);

        Tile onTile = currPlayer.onTile;
        Tile targetTile = targetPlayer.onTile;

        int range = currPlayer.resultParams.MovementRange;


        List<Tile> nodesWithinRange = TileHighlight.FindHighlight(onTile, range);

        Tile defenceSpotTile = null;

        // Starts at 0, so only a strictly positive evasion selects a tile.
        float maxEvasion = 0;

        foreach (Tile node in nodesWithinRange)
        {
            // distToTarget is a plain distance, and the limit subtracts half of freeActionPoints
            // from it before squaring.
            if(Vector3.SqrMagnitude(node.transform.position - targetPlayer.transform.position) > (distToTarget - currPlayer.thisAI.freeActionPoints * 0.5f)* (distToTarget - currPlayer.thisAI.freeActionPoints * 0.5f))
            {
                continue;
            }

            float evasion = Shield.GetEvasion(node.transform, targetPlayer.transform);
            if (evasion > maxEvasion)
            {
                maxEvasion = evasion;
                defenceSpotTile = node;
            }
        }

        return defenceSpotTile;
    }

    /// <summary>
    /// Picks the tile nearest the current player, within actionPointsForMove steps, from which the
    /// player can see the target and whose evasion against it exceeds 90% of
    /// Shield.half_shield_def; null when none qualifies.
    /// </summary>
    public Tile FindDefenceSpotToAttack(Player targetPlayer, int actionPointsForMove = 0)
    {
        Player currPlayer = TurnManager.instance.GetCurrPlayer();

        // An argument of 0 means use the AI's remaining free action points.
        if(actionPointsForMove == 0)
        {
            actionPointsForMove = currPlayer.GetComponent<AIPlayer>().freeActionPoints;
        }
        Tile defenceSpotTile = null;
        
        currPlayer.RecalculateMoveRange();

        Tile onTile = currPlayer.onTile;

        List<Tile> nodesWithinRange = TileHighlight.FindHighlight(onTile, actionPointsForMove);

        List<Tile> nodesCanAttack = new List<Tile>();

        foreach (Tile node in nodesWithinRange)
        {
            if (currPlayer.CanSeeTargetFromTile(node, targetPlayer,180,currPlayer.resultParams.attackRange) &&
                Vector3.SqrMagnitude(currPlayer.transform.position - targetPlayer.transform.position) <=
                ((float)currPlayer.resultParams.attackRange * currPlayer.resultParams.attackRange))
            {
                float e = Shield.GetEvasion(node.transform, targetPlayer.transform);
                // With a half_shield_def of 40, only evasion above 36 counts.
                if ( e > Shield.half_shield_def*0.9f)
                {
                    nodesCanAttack.Add(node);
                }
            }
        }

        // Nearest is measured in squared distance from the player's current position.
        float nearestDistToPlayer = Mathf.Infinity;

        foreach (Tile tile in nodesCanAttack)
        {
            float dist = Vector3.SqrMagnitude(tile.transform.position - currPlayer.transform.position);
            if (dist < nearestDistToPlayer)
            {
                defenceSpotTile = tile;
                nearestDistToPlayer = dist;
            }
            
        }


        return defenceSpotTile;
    }

    /// <summary>
    /// Follows the attack path from TilePathFinder as far as one turn's movement allows; a range of
    /// 0 falls back to attackRange, and a null path gives null.
    /// </summary>
    public Tile FindClosestTileTowardsTileToAttack(Tile tile, int range = 0)
    {
        Player currPlayer = TurnManager.instance.GetCurrPlayer();
        currPlayer.RecalculateMoveRange();


        if (range == 0)
        {
            range = currPlayer.resultParams.attackRange;
        }

        List<Tile> path = TilePathFinder.FindBestAttackPathToTile(tile, range);
        if(path == null)
        {
            return null;
        }

        // An empty path leaves the player standing on its own tile.
        Tile result = currPlayer.onTile;

        // E.g. a 7-tile path with MovementRange 4 gives path[3]; a 2-tile path with the same range
        // gives its last tile, path[1].
        if (path.Count >= currPlayer.resultParams.MovementRange && currPlayer.resultParams.MovementRange != 0)
        {
            // A MovementRange of 0 takes the last path tile instead.
            result = path[currPlayer.resultParams.MovementRange - 1];
        }
        else if (path.Count > 0)
        {
            result = path[path.Count - 1];
        }
        return result;
    }

    /// <summary>
    /// Same stop-along-the-path rule as FindClosestTileTowardsTileToAttack, but the path leads to a
    /// target player.
    /// </summary>
    public Tile FindClosestTileTowardsTarget(Player targetPlayer, int range = 0)
    {
        Player currPlayer = TurnManager.instance.GetCurrPlayer();
        currPlayer.RecalculateMoveRange();

        float attackRange = currPlayer.resultParams.attackRange;

        // The range is truncated: attackRange 5.7 gives 5.
        if (range == 0)
            range = (int)attackRange;

        Tile onTile = currPlayer.onTile;
        Tile targetTile = targetPlayer.onTile;

        int movementRange = currPlayer.resultParams.MovementRange;


        List<Tile> nodesWithinRange = TileHighlight.FindHighlight(onTile, movementRange);

        List<Tile> path = TilePathFinder.FindBestAttackPath(targetPlayer, range);
        Tile result = onTile;

        if (path != null && currPlayer != null)
        {
            // An empty path makes path[path.Count - 1] throw; the catch logs it and the result
            // stays the player's tile.
            try
            {
                if (path.Count >= currPlayer.resultParams.MovementRange && currPlayer.resultParams.MovementRange != 0)
                {
                    result = path[currPlayer.resultParams.MovementRange - 1];
                }
                else
                {
                    result = path[path.Count - 1];
                }
            }
            catch (Exception e)
            {
                Log.Write(e.Data.ToString() + " catched exception in mapmanager", "color=red");
            }
        }

        return result;
    }


    //using tile as target, calculate the nodes between itself and the originirlocation

    //to display a line, use navmeshagent
    
    
    public List<Tile> getPath(Player player, Tile destTile, bool showLine = true)
    {

        // Null input or a destination that is not both highlighted and passable gives an empty
        // list, never null.
        if (destTile == null || player == null)
        {

            return new List<Tile>();
        }

        if (destTile.constraint && !destTile.impassible)// constrain == highlight
        {

            // The returned tiles come from TilePathFinder; the navmesh is used only for the drawn
            // line.
            List<Tile> path = TilePathFinder.FindPath(player.onTile, destTile);
            if (showLine)
            {
                //show the line between the player and the destination using the navmesh path corners.

                NavMeshPath navPath = new NavMeshPath();
                NavMeshHit navPosFrom = new NavMeshHit();
                NavMeshHit navPosTo = new NavMeshHit();
                // The line is drawn only when both ends snap onto the navmesh; otherwise the
                // previously drawn line stays as it was.
                if (NavMesh.SamplePosition(player.transform.position, out navPosFrom, navMeshAproximateDistance, NavMesh.AllAreas) && NavMesh.SamplePosition(destTile.transform.position, out navPosTo, navMeshAproximateDistance, NavMesh.AllAreas))
                {
                    NavMesh.CalculatePath(navPosFrom.position, navPosTo.position, -1, navPath);
                    ShowLine(linePath, navPath, _pointPath);
                }
            }

            return path;
        }
        return new List<Tile>();
    }
    public List<Tile> getPathNonAdjusted(Player player, Tile destTile, bool showLine = true)
    {

        // Unlike getPath, every rejected case here returns null rather than an empty list.
        if (destTile == null || player == null)
        {

            return null;
        }

        if (destTile.constraint && !destTile.impassible)// constrain == highlight
        {

            List<Tile> path = TilePathFinder.FindPath(player.onTile, destTile);
            if (showLine)
            {
                NavMeshPath navPath = new NavMeshPath();
                NavMeshHit navPosFrom = new NavMeshHit();
                NavMeshHit navPosTo = new NavMeshHit();
                if (NavMesh.SamplePosition(player.transform.position, out navPosFrom, navMeshAproximateDistance, NavMesh.AllAreas) && NavMesh.SamplePosition(destTile.transform.position, out navPosTo, navMeshAproximateDistance, NavMesh.AllAreas))
                {
                    NavMesh.CalculatePath(navPosFrom.position, navPosTo.position, -1, navPath);
                }
            }

            return path;
        }
        return null;
    }

	/// <summary>
	/// Needs InitOnLevel to have run, as every object it touches is created there; setting zero
	/// vertices clears both lines.
	/// </summary>
	public void HideLine()
	{
		tileCursor.Hide();
        _pointPath.SetActive(false);
        _pointPathImposible.SetActive(false);
        linePath.SetVertexCount(0);
        linePathImposible.SetVertexCount(0);

	}

    /// <summary>
    /// Draws the navmesh path on the line renderer, rounding each sharp turn with a quadratic
    /// Bezier, and moves the given marker to the path end; a path with no corners draws nothing.
    /// </summary>
    public void ShowLine(LineRenderer line, NavMeshPath navPath, GameObject pointPath)
    {
        if (navPath.corners.Length == 0)
        {
            return;
        }
        //add bezier curves

        Vector3 dir = Vector3.zero;
        // Direction of the previous step, compared with the current one to detect a turn.
        Vector3 oldDir = Vector3.zero;
        Bezier bez;
        List<Vector3> path = new List<Vector3>();
        List<Vector3> points = new List<Vector3>();

        bool isCuttedEdge = false;

        // Corners A, B, C become A, mid(A,B), B, mid(B,C); the last corner is appended after the
        // loop.
        for (int i = 0; i < navPath.corners.Length - 1; i++)
        {
            path.Add(navPath.corners[i]);
            path.Add(navPath.corners[i] + (navPath.corners[i + 1] - navPath.corners[i]) / 2);
        }

        for (int i = 0; i < path.Count; i++)
        {
            if (i < path.Count - 1)
            {
                dir = path[i] - path[i + 1];

                if (i != 0)
                {
                    // A turn sharper than 30 degrees between the step into path[i] and the step
                    // out of it is rounded.
                    if (Vector3.Angle(oldDir, dir) > 30 || Vector3.Angle(oldDir, dir) < -30)
                    {
                        // The previous point is removed because the curve starts at t = 0 on that
                        // same point (P0), so it would otherwise appear twice.
                        points.RemoveAt(points.Count - 1);

                        // The curve runs from the previous midpoint, bends towards the corner and
                        // ends at the next midpoint, which the next iteration adds normally unless
                        // it is rounded too.
                        bez = new Bezier(path[i - 1], path[i], path[i + 1]);
                        isCuttedEdge = true;

                        float step = 0;
                        // Samples t from 0 while below 1, so P2 itself is never added here.
                        while (step < 1)
                        {
                            points.Add((1 - step) * (1 - step) * bez.P0 + 2 * step * (1 - step) * bez.P1 + step * step * bez.P2);

                            step += bezierFactor;
                        }
                    }
                }
                oldDir = dir;
            }

            // The corner point itself is dropped when its turn was rounded, as the curve replaces
            // it.
            if (!isCuttedEdge)
            {
                points.Add(path[i]);
            }
            isCuttedEdge = false;
        }



        if(navPath.corners.Length > 0)
        {
            points.Add(navPath.corners[navPath.corners.Length-1]);
        }

        // Every point is raised by linePathOffset so the line does not sink into the tiles.
        line.SetVertexCount(points.Count);
        for (int i = 0; i < points.Count; i++)
        {
            line.SetPosition(i, points[i] + linePathOffset);
        }



        pointPath.SetActive(true);
        // The marker sits on the final corner, raised by the same offset.
        pointPath.transform.position = navPath.corners[navPath.corners.Length - 1] + linePathOffset;
    }//role: show path line betwen to points

    //draw edges on the empty tiles around the highlighted ones 
    public void DrawEdge(Tile tile)
    {
        //We only want empty constrained tiles to have their borders
        if (tile.constraint)
        {
            //RIGHT BORDER
            //Check if the right neighbor to this tile is valid
            if (tile.neighborRight != new Vector2(-1, -1))
            {
                //if so, check if the tile itself is empty/not constrained
                if (!map[(int)tile.neighborRight.x][(int)tile.neighborRight.y].constraint
                    && !map[(int)tile.neighborRight.x][(int)tile.neighborRight.y].character)
                {
                    //instanciate the border object if so.
                    GameObject border = UnityEngine.Object.Instantiate(borderSt);
                    // Gives a highlighted tile a border on each side whose neighbour is neither
                    // highlighted nor holding a character, or that has no neighbour at all ((-1,
                    // -1)); each piece is parented to the tile and named by its side, and
                    // DrawOuterCorners looks these names up.
                    border.transform.SetParent(tile.transform, true);
                    border.transform.localPosition = new Vector3(0.475f, 0, 0);
                    border.transform.Rotate(0, 90, 0);
                    border.transform.localScale = new Vector3(1, 1, 1);
                    border.name = "Right";
                }
            }
            else
            {
                // A tile with no right neighbour always gets the right border.
                GameObject border = UnityEngine.Object.Instantiate(borderSt);
                border.transform.SetParent(tile.transform, true);
                border.transform.localPosition = new Vector3(0.475f, 0, 0);
                border.transform.Rotate(0, 90, 0);
                border.transform.localScale = new Vector3(1, 1, 1);
                border.name = "Right";
            }


            //LEFT BORDER
            if (tile.neighborLeft != new Vector2(-1, -1))
            {
                // Left mirrors the right side at -0.475 with the same 90-degree turn about y.
                if (!map[(int)tile.neighborLeft.x][(int)tile.neighborLeft.y].constraint
                && !map[(int)tile.neighborLeft.x][(int)tile.neighborLeft.y].character)
                {
                    GameObject border = UnityEngine.Object.Instantiate(borderSt);
                    border.transform.SetParent(tile.transform, true);
                    border.transform.localPosition = new Vector3(-0.475f, 0, 0);
                    border.transform.Rotate(0, 90, 0);
                    border.transform.localScale = new Vector3(1, 1, 1);
                    border.name = "Left";
                }
            }
            else
            {
                GameObject border = UnityEngine.Object.Instantiate(borderSt);
                border.transform.SetParent(tile.transform, true);
                border.transform.localPosition = new Vector3(-0.475f, 0, 0);
                border.transform.Rotate(0, 90, 0);
                border.transform.localScale = new Vector3(1, 1, 1);
                border.name = "Left";
            }


            //TOP BORDER
            if (tile.neighborUp != new Vector2(-1, -1))
            {
                if (!map[(int)tile.neighborUp.x][(int)tile.neighborUp.y].constraint
                && !map[(int)tile.neighborUp.x][(int)tile.neighborUp.y].character)
                {					
                    GameObject border = UnityEngine.Object.Instantiate(borderSt);
                    border.transform.SetParent(tile.transform, true);
                    // Top and bottom pieces are offset along the tile's local y and keep the
                    // prefab's rotation, unlike the turned left and right pieces.
                    border.transform.localPosition = new Vector3(0, 0.475f, 0);
                    border.transform.localScale = new Vector3(1, 1, 1);
                    border.name = "Top";
                }
            }
            else
            {
                GameObject border = UnityEngine.Object.Instantiate(borderSt);
                border.transform.SetParent(tile.transform, true);
                border.transform.localPosition = new Vector3(0, 0.475f, 0);
                border.transform.localScale = new Vector3(1, 1, 1);
                border.name = "Top";
            }


            //BOTTOM BORDER
            if (tile.neighborDown != new Vector2(-1, -1))
            {
                if (!map[(int)tile.neighborDown.x][(int)tile.neighborDown.y].constraint
                && !map[(int)tile.neighborDown.x][(int)tile.neighborDown.y].character)
                {					
                    GameObject border = UnityEngine.Object.Instantiate(borderSt);
                    border.transform.SetParent(tile.transform, true);
                    border.transform.localPosition = new Vector3(0, -0.475f, 0);
                    border.transform.localScale = new Vector3(1, 1, 1);
                    border.name = "Bottom";
                }
            }
            else
            {
                GameObject border = UnityEngine.Object.Instantiate(borderSt);
                border.transform.SetParent(tile.transform, true);
                border.transform.localPosition = new Vector3(0, -0.475f, 0);
                border.transform.localScale = new Vector3(1, 1, 1);
                border.name = "Bottom";
            }
        }
    }

    /// <summary>
    /// Adds corner pieces to a tile that has no side borders of its own: a corner is added where
    /// both neighbours meeting at it carry the matching side border, e.g. leftTop needs the upper
    /// neighbour's Left and the left neighbour's Top.
    /// </summary>
    public void DrawOuterCorners(Tile tile)
    {
        if (tile.transform.Find("Right") != null || 
            tile.transform.Find("Left") != null ||
            tile.transform.Find("Top") != null ||
            tile.transform.Find("Bottom") != null)
        {
            return;
        }

        bool leftTop = false;
        bool rightTop = false;
        bool rightBottom = false;
        bool leftBottom = false;

        // Both neighbours must exist, since (-1, -1) marks a missing one and would index outside
        // map.
        if (tile.neighborUp != new Vector2(-1, -1) && tile.neighborLeft != new Vector2(-1, -1))
        {
            if (map[(int)tile.neighborUp.x][(int)tile.neighborUp.y].transform.Find("Left") != null &&
                 map[(int)tile.neighborLeft.x][(int)tile.neighborLeft.y].transform.Find("Top") != null)
            {
                leftTop = true;
            }
        }

        if (tile.neighborUp != new Vector2(-1, -1) && tile.neighborRight != new Vector2(-1, -1))
        {
            if (map[(int)tile.neighborUp.x][(int)tile.neighborUp.y].transform.Find("Right") != null &&
                 map[(int)tile.neighborRight.x][(int)tile.neighborRight.y].transform.Find("Top") != null)
            {
                rightTop = true;
            }
        }

        if (tile.neighborDown != new Vector2(-1, -1) && tile.neighborRight != new Vector2(-1, -1))
        {
            if (map[(int)tile.neighborDown.x][(int)tile.neighborDown.y].transform.Find("Right") != null &&
                 map[(int)tile.neighborRight.x][(int)tile.neighborRight.y].transform.Find("Bottom") != null)
            {
                rightBottom = true;
            }
        }

        if (tile.neighborLeft != new Vector2(-1, -1) && tile.neighborDown != new Vector2(-1, -1))
        {
            if (map[(int)tile.neighborDown.x][(int)tile.neighborDown.y].transform.Find("Left") != null &&
                 map[(int)tile.neighborLeft.x][(int)tile.neighborLeft.y].transform.Find("Bottom") != null)
            {
                leftBottom = true;
            }
        }

        // Each corner flag adds its own piece at ±0.475 on the tile's local x and y axes.
        if(leftTop || rightTop || rightBottom || leftBottom)
        {
            if (leftTop)
            {
                GameObject border = UnityEngine.Object.Instantiate(borderCornerSt);
                border.transform.SetParent(tile.transform, true);
                border.transform.localPosition = new Vector3(-0.475f, 0.475f, 0);
                border.transform.localScale = new Vector3(1, 1, 1);
                border.name = "leftTop";
            }

            if (rightTop)
            {
                GameObject border = UnityEngine.Object.Instantiate(borderCornerSt);
                border.transform.SetParent(tile.transform, true);
                border.transform.localPosition = new Vector3(0.475f, 0.475f, 0);
                border.transform.localScale = new Vector3(1, 1, 1);
                border.name = "rightTop";
            }

            if (rightBottom)
            {
                GameObject border = UnityEngine.Object.Instantiate(borderCornerSt);
                border.transform.SetParent(tile.transform, true);
                border.transform.localPosition = new Vector3(0.475f, -0.475f, 0);
                border.transform.localScale = new Vector3(1, 1, 1);
                border.name = "rightBottom";
            }

            if (leftBottom)
            {
                GameObject border = UnityEngine.Object.Instantiate(borderCornerSt);
                border.transform.SetParent(tile.transform, true);
                border.transform.localPosition = new Vector3(-0.475f, -0.475f, 0);
                border.transform.localScale = new Vector3(1, 1, 1);
                border.name = "leftBottom";
            }
        }
    }

    /// <summary>
    /// Merges every active Border-tagged piece into one mesh on a new object named Border, then
    /// deactivates the pieces and destroys them at the end of the frame.
    /// </summary>
    public void BorderInOneMesh()
    {
        List<MeshFilter> meshF = new List<MeshFilter>();
        List<GameObject> dest = new List<GameObject>();
        foreach (GameObject borders in GameObject.FindGameObjectsWithTag("Border"))
        {
            meshF.Add(borders.GetComponent<MeshFilter>());
            dest.Add(borders);
        }

        // Each entry keeps its piece's world matrix; the new quad sits at the origin with identity
        // rotation and scale, so the merged mesh appears where the pieces were.
        CombineInstance[] combine = new CombineInstance[meshF.Count];

        for (int i = 0; i < meshF.Count; i++)
        {
            combine[i].mesh = meshF[i].sharedMesh;
            combine[i].transform = meshF[i].transform.localToWorldMatrix;
        }

        // The Border name lets removeTileHighlights find and remove the merged object.
        GameObject border = GameObject.CreatePrimitive(PrimitiveType.Quad);
        border.name = "Border";
        border.GetComponent<MeshFilter>().mesh = new Mesh();
        border.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        border.GetComponent<Renderer>().sharedMaterial = borderSt.GetComponent<Renderer>().sharedMaterial;

        // The pieces are hidden at once, so they stop rendering before their delayed destruction.
        foreach(GameObject des in dest)
        {
            if(des != null)
            {
                des.SetActive(false);
            }
        }

        // Without an executor the hidden pieces remain in the scene.
        if (coroutineExecutor != null)
        {
            coroutineExecutor.Execute(removeTileHighlightsCoroutine(dest));
        }
    }

	/// <summary>
	/// Rounds to two decimals: 1.236 gives 1.24.
	/// </summary>
	float Round2(float val)
	{
		return Mathf.Round(val * 100f) / 100f;
	}
		
    /// <summary>
    /// After the frame ends, destroys active objects named Border one at a time; DestroyImmediate
    /// removes each at once, so the next Find moves on to another.
    /// </summary>
    IEnumerator removeTileHighlightsCoroutine()
	{
        yield return new WaitForEndOfFrame();
        GameObject borderOld = GameObject.Find("Border");
        while(borderOld != null)
        {
            GameObject.DestroyImmediate(borderOld);
            borderOld = GameObject.Find("Border");
        }
	}
    /// <summary>
    /// Waits for the end of the frame, then destroys each listed object; entries already destroyed
    /// compare equal to null and are skipped, and a null list ends at once.
    /// </summary>
    IEnumerator removeTileHighlightsCoroutine(List<GameObject> listDestroy)
    {
        if(listDestroy != null)
        {
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < listDestroy.Count; i++)
            {
                if (listDestroy[i] != null)
                {
                    UnityEngine.Object.DestroyImmediate(listDestroy[i]);
                }
            }
        }
    }
}
