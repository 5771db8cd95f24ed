/*
 * Rebuilds a square tile grid from the children of the scene object MapGrid and exposes the last
 * awakened Map through instance.
 */
using UnityEngine;
using System.Collections.Generic;
public class Map : MonoBehaviour {

    public int MapSize;

    public List<List<Tile>> mapGridList = new List<List<Tile>>();

    public static Map instance = null;

    void Awake()
    {
        instance = this;
    }

    public void recoverMap(int _mapSize)
    {
        int ost = 0;
        mapGridList = new List<List<Tile>>();
        for (int x = 0; x < MapSize; x++)
        {
            List<Tile> tileList = new List<Tile>();
            for (int y = 0; y < MapSize; y++)
            {
                // Children are taken in row-major blocks of MapSize, with ost equal to x*MapSize.
                // With MapSize 3, tile (1,2) is child 5, so MapGrid needs at least MapSize squared
                // children or GetChild throws.
                Tile tile = GameObject.Find("MapGrid").transform.GetChild(y + ost).gameObject.GetComponent<Tile>();
                tile.gridPosition = new Vector2(x, y);
                tileList.Add(tile);
                tile.name = x + " , " + y;

            }
            mapGridList.Add(tileList);
            ost = ost + MapSize;
        }
    }

}
