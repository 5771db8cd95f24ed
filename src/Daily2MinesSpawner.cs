/*
 * Keeps a list of candidate mine grid positions, previews them in the editor and, when spawned,
 * places mines on a random subset and hands their dialogs to the scene's dialog-array event. In
 * the editor, OnDrawGizmos maps each listed position to a Tile's world position, cached until
 * reCalculetePosition is set again, and can append a requested number of new random, non-duplicate
 * tile positions. At runtime Spawn runs spwn through CoroutineExecutor, which picks distinct
 * positions, looks each one up in MapManager's map and instantiates the prefab there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Daily2MinesSpawner : MonoBehaviour
{
    public List<Vector2> minesPos;
    public int minesToLand = 3;
    public GameObject minePrefab;
    /// <summary>
    /// World positions of tiles that match minesPos; rebuilt only when reCalculetePosition is true,
    /// so the scene is not scanned on every gizmo repaint.
    /// </summary>
    private List<Vector3> MinePointsGizmo = new List<Vector3>();
    public bool reCalculetePosition = true;
    /// <summary>
    /// Count of random positions still to append; each accepted position decrements it, and a
    /// nonzero value forces the gizmo cache to rebuild on the next draw.
    /// </summary>
    public int SetRandomMinesPos = 0;
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        if (reCalculetePosition)
        {
            MinePointsGizmo = new List<Vector3>();
            Tile[] _tiles = (Tile[])FindObjectsOfType(typeof(Tile));
            foreach (var _tile in _tiles)
            {
                if (_tile != null)
                {
                    int x = (int)_tile.GetComponent<Tile>().indexList.x;
                    int y = (int)_tile.GetComponent<Tile>().indexList.y;
                    foreach (var _pos in minesPos)
                    {
                        if ((int)_pos.x == x && (int)_pos.y == y)
                        {
                            MinePointsGizmo.Add(_tile.transform.position);                  
                        }
                    }
                }
            }
            reCalculetePosition = false;
        }
        foreach (var _cube in MinePointsGizmo)
        {
            Gizmos.DrawCube(_cube, new Vector3(0.6f, 1.7f, 0.6f));
        }
        if (SetRandomMinesPos > 0)
        {
            reCalculetePosition = true;
            Tile[] _tiles = (Tile[])FindObjectsOfType(typeof(Tile));
            // Draws tiles at random until the requested count has been added; a tile already in
            // minesPos is skipped without decrementing, so asking for 2 when one draw repeats
            // takes at least three draws.
            while (SetRandomMinesPos > 0)
            {
                int rand = UnityEngine.Random.Range(0, _tiles.Length);
                var _tile = _tiles[rand];
                if (_tile != null)
                {
                    int x = (int)_tile.GetComponent<Tile>().indexList.x;
                    int y = (int)_tile.GetComponent<Tile>().indexList.y;              
                    bool _alreadyInList = false;
                    foreach (var _pos in minesPos)
                    {
                        if ((int)_pos.x == x && (int)_pos.y == y)
                        {
                            _alreadyInList = true;                          
                            break;
                        }
                    }
                    if (!_alreadyInList)
                    {
                        minesPos.Add(new Vector2(x,y));
                        SetRandomMinesPos--;
                    }
                }
            }
        }    
    }
    public void Spawn()
    {
        CoroutineExecutor.instance.Execute(spwn());
    }
    private IEnumerator spwn()
    {
        List<Vector2> spawnPoints = new List<Vector2>();
        while (spawnPoints.Count < minesToLand)
        {
            yield return new WaitForEndOfFrame();
            // One candidate is drawn per frame and duplicates are rejected via Contains, so the
            // loop ends once it holds minesToLand distinct positions.
            int _randNump = UnityEngine.Random.Range(0, minesPos.Count);
            if (spawnPoints.Contains(minesPos[_randNump]))
            {
                continue;
            }
            spawnPoints.Add(minesPos[_randNump]);
        }
        var _event = FindObjectOfType<DialogReadArrayEvent>();
        if (_event != null)
        {
            _event.dialogs = new List<Dialog>(minesToLand);
            for (int i = 0; minesToLand > i; i++)
            {
                if (spawnPoints.Count > i && i >= 0)
                {
                    var point = spawnPoints[i];
                    Tile spawnTile = null;
                    try
                    {
                        // A position outside the map throws on indexing; the catch logs it and
                        // leaves spawnTile null, so no mine is placed for that point.
                        spawnTile = MapManager.instance.map[(int)point.x][(int)point.y];
                    }
                    catch
                    {
                        Log.Warning("MapManager ERROR Position: X:" + (int)point.x + " Y:" + (int)point.y);
                    }
                    if (spawnTile != null)
                    {
                        GameObject mineInstance = Instantiate(minePrefab, spawnTile.transform.position, Quaternion.identity) as GameObject;
                        if (mineInstance != null)
                        {
                            Log.Warning("WE GOT MINE INSTANCE!");
                            Dialog _d = mineInstance.GetComponent<Dialog>();
                            if (_d)
                            {
                                Log.Warning("WE GOT DIALOGUE!");
                                _event.dialogs.Insert(i, _d);
                            }
                        }
                    }
                }
            }
        }
    }
}
