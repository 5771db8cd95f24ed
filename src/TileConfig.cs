/*
 * Declares inspector-editable colors for each tile state, a layer mask and a grid of tiles, with
 * no methods of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileConfig : MonoBehaviour
{
    [SerializeField]
    public Color colorDefault;

    [SerializeField]
    public Color colorDown;

    [SerializeField]
    public Color colorEnter;

    [SerializeField]
    public Color colorRange;

    [SerializeField]
    public Color colorJerk;

    [SerializeField]
    public Color colorImpassible;


    [SerializeField]
    private LayerMask layer;

    [SerializeField]
    private List<List<Tile>> map;
}
