/*
 * Represents one map grid cell with its coordinates, movement flags, neighbor links and highlight
 * state. InitTile resolves neighbor coordinates into Tile references from MapManager.instance.map.
 * SetView relies on the renderer that Start caches: it clears the cell's child objects, switches
 * the mesh and material, and sets the color only for CameraController.instance.tileNew. Down
 * handles a click during the local player's turn. It moves the tile cursor here, sorts what stands
 * on the tile into a TileHold value and opens the flower panel with it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Tile : MonoBehaviour {


    #region VARIABLES
    public static bool ShowGizmos = false;

		/// <summary>
		/// Vector2(0,0) - default everytime
		/// </summary>
		public Vector2 gridPosition = Vector2.zero;

        /// <summary>
        /// array indexes in map list
        /// </summary>
        public Vector2 indexList = Vector2.zero;
	
		/// <summary>
		/// 0 - default everytime
		/// </summary>
		public int actionPoint = 0;
	
		/// <summary>
		/// 1 - default everytime
		/// </summary>
		public int movementCost = 1;

        /// <summary>
        /// unreachable - default everytime
        /// </summary>
        public bool impassible = false;
	
		/// <summary>
		/// false - default everytime
		/// </summary>
		public bool constraint = false;

        /// <summary>
        /// this tile occupied with character - default everytime
        /// </summary>
        public bool character = false;

        /// <summary>
        /// use to make unusable
        /// </summary>
        public bool isDisabled = false;

        /// <summary>
        /// Neighbor grid coordinates, where an x of -1 marks no neighbor; InitTile checks only x.
        /// </summary>
        [Header("Neighbors:")]
        /// <summary>
        /// up: Vector2(0,0) or (-1,-1)
        /// </summary>
        public Vector2 neighborUp = new Vector2(-1, -1);
        /// <summary>
        /// down: Vector2(0,0) or (-1,-1)
        /// </summary>
        public Vector2 neighborDown = new Vector2(-1, -1);
        /// <summary>
        /// left: Vector2(0,0) or (-1,-1)
        /// </summary>
        public Vector2 neighborLeft = new Vector2(-1, -1);
        /// <summary>
        /// right: Vector2(0,0) or (-1,-1)
        /// </summary>
        public Vector2 neighborRight = new Vector2(-1, -1);
        /// <summary>
        /// all neighbors, previously setted
        /// </summary>
        public List<Tile> neighbors = new List<Tile>();

        [Header("Color:")]
        public Color colorDefault;
		public Color colorRange;
		public Color colorImpassible;
		
		public GameObject door;

        /// <summary>
        /// Put back to Default by ClearHistory and Ressset; SetView never changes it.
        /// </summary>
        public TileView viewOld { get; set; }

        /// <summary>
        /// Current highlight mode, written only by SetView and exposed through GetView.
        /// </summary>
        private TileView view;
        public TileView GetView
        {
            get
            { return view; }
        }

        public Material TileMat;
        public Material TileMatSelected;

        /// <summary>
        /// Cached in Start and needed by SetView to toggle the mesh and swap its material.
        /// </summary>
        private Renderer meshRenderer;

        public LayerMask layer;
        private bool down;
       

        /// <summary>
        /// Children are first gathered into a list, because DestroyImmediate removes them at once
        /// and would shift the indices of a loop over transform. Errors while destroying are
        /// ignored. The mesh and material change for any tile, but the color changes only when this
        /// tile is CameraController.instance.tileNew.
        /// </summary>
        public void SetView(TileView value, int alpha = 255)
        {
            List<GameObject> children = new List<GameObject>();
            for (int i = 0; i < transform.childCount; i++)
            {
                children.Add(transform.GetChild(i).gameObject);
            }

            foreach (GameObject child in children)
            {
                try
                {
                    DestroyImmediate(child);
                }
                catch
                {
                }
            }

            view = value;

            if (view == TileView.Down)
            {
                meshRenderer.enabled = true;
                meshRenderer.sharedMaterial = TileMatSelected;
                if (this == CameraController.instance.tileNew)
                {
                    SetColor(impassible ? colorImpassible : colorRange, alpha);
                }
            }
            else if (view == TileView.Enter)
            {
                // Enter always uses alpha 150, whatever was passed. Only a passable constraint
                // tile gets colorRange; every other tile, impassible or not, gets colorImpassible.
                alpha = 150;

                meshRenderer.enabled = true;
                meshRenderer.sharedMaterial = TileMatSelected;
                if (this == CameraController.instance.tileNew)
                {
                    if (impassible)
                    {
                        SetColor(colorImpassible, alpha);
                    }
                    else if (constraint)
                    {
                        SetColor(colorRange, alpha);
                    }
                    else
                    {
                        SetColor(colorImpassible, alpha);
                    }
                }
            }
            else if (view == TileView.Range)
            {
                // Range hides this tile's own mesh and has MapManager draw its edges and outer
                // corners instead.
                meshRenderer.enabled = false;
                if (this == CameraController.instance.tileNew)
                {
                    SetColor(colorRange, alpha);
                }
                MapManager.instance.DrawEdge(this);
                MapManager.instance.DrawOuterCorners(this);
            }
            else
            {
                // Any other view, Default included, hides the mesh and restores colorDefault for
                // tileNew.
                meshRenderer.enabled = false;
                if (this == CameraController.instance.tileNew)
                {
                    SetColor(colorDefault, alpha);
                }
            }
        }

        /// <summary>
        /// True when every neighbor is impassible, and also when the list is empty, so it is only
        /// meaningful after InitTile.
        /// </summary>
        public bool AllNeibhourImposible()
        {
            bool res = true;
            foreach (var item in neighbors)
            {
                if (!item.impassible)
                {
                    res = false;
                }
            }

            return res;
        }

        

        /// <summary>
        /// Alpha 255 keeps the color's own alpha; any other value replaces it with alpha/255, so
        /// 150 gives about 0.59. The same color goes to both _Color and _TintColor on
        /// sharedMaterial, which is shared by every renderer using that material.
        /// </summary>
        public void SetColor(Color color, int alpha = 255)
		{
			if (alpha != 255)
			{
				color.a = ((float)alpha / 255.0f);
			}
			
			GetComponent<Renderer>().sharedMaterial.SetColor("_Color", color);
            GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", color);
        }

        /// <summary>
        /// Top corners of a unit cell relative to its center, all at height 0.5; for example,
        /// LeftTop is (-0.5, 0.5, 0.5) and RightBottom is (0.5, 0.5, -0.5).
        /// </summary>
        public static Vector3 LeftTop
        {
            get
            {
                return new Vector3(-1, 1, 1) * 0.5f;
            }
        }

        public static Vector3 RightTop
        {
            get
            {
                return new Vector3(1, 1, 1) * 0.5f;
            }
        }

        public static Vector3 LeftBottom
        {
            get
            {
                return new Vector3(-1, 1, -1) * 0.5f;
            }
        }

        public static Vector3 RightBottom
        {
            get
            {
                return new Vector3(1, 1, -1) * 0.5f;
            }
        }


        #endregion

        // Use this for initialization
        void Start()
        {
            
            // Start replaces any colors set in the inspector with these values.
            colorDefault = new Color(0, 0, 0, 0); // прозрачный
            colorRange = new Color(0.56078434f, 1f, 0.9843137f, 0.9607843f); // светло-голубой
            colorImpassible = Color.red;

            meshRenderer = GetComponent<Renderer>();
        }

        #region FUNCTIONS

        /// <summary>
        /// Adds a Tile for each neighbor whose x is not -1, looked up as map[x][y], in the order
        /// up, down, left, right. The list is not cleared first, so a second call adds every
        /// neighbor again. MapManager.instance.map must already be filled.
        /// </summary>
        public void InitTile()
        {
            if (neighborUp.x != -1)
            {
                neighbors.Add(MapManager.instance.map[(int)neighborUp.x][(int)neighborUp.y]);
            }

            if (neighborDown.x != -1)
            {
                neighbors.Add(MapManager.instance.map[(int)neighborDown.x][(int)neighborDown.y]);
            }

            if (neighborLeft.x != -1)
            {
                neighbors.Add(MapManager.instance.map[(int)neighborLeft.x][(int)neighborLeft.y]);
            }

            if (neighborRight.x != -1)
            {
                neighbors.Add(MapManager.instance.map[(int)neighborRight.x][(int)neighborRight.y]);
            }
        }

        public void Enter(int alpha = 255)
        {
  
        }

        // for hide & preview range skill of current position 
        public void Enter(bool showNeightbord, int alpha = 255)
        {
            Enter(alpha);

		    if (showNeightbord)
		    {
			    foreach (Tile item in neighbors)
			    {
                    item.Enter();
                }
		    }
        }

        public void Exit(int alpha = 255)
        {
    
        }

        public void Exit(bool showNeightbord, int alpha = 255)
        {
     
        }

        /// <summary>
        /// Returns at once while the parallel-world mode is on, or when the current player is
        /// missing, not tagged Player or still executing a command. With showFlower false, only
        /// TileClicked runs. With it true, the computed _tileHold goes to ShowFlowerPanel. The
        /// early returns inside also skip the UI refresh at the end.
        /// </summary>
        public void Down(bool showNeightbord, bool showFlower = false)
        {
            if (ActivePanelController.instance != null && ActivePanelController.instance.EnableParallelWorld)
            {
                return;
            }

            // Не реагировать по тайлам если ход не игрока
            if (TurnManager.instance == null || TurnManager.instance.GetCurrPlayer() == null
                || TurnManager.instance.GetCurrPlayer().tag != "Player" || TurnManager.instance.GetCurrPlayer().actionsManager.executingCommand)
            {
                return;
            }


            Log.Write("Tile with parameters:" + gridPosition + " pressed! name of current player:" + TurnManager.instance.GetCurrPlayer().name, "size=20");

            // The cursor is shown and moved here before any classification, so it follows every
            // accepted click.
            MapManager.instance.tileCursor.Show = true;
            MapManager.instance.HideLine();

            // update data of tileCursor
            MapManager.instance.tileCursor.SetData(this, false);

            if (showFlower)
            {
                if (impassible)
                {
                    // Starts at None, so the fallback below can tell whether an occupant branch
                    // set a value.
                    _tileHold = TileHold.None;

                    IngameObject ingameObj = MapManager.instance.TileToIngameObject(this);


                    if (ingameObj != null)
                    {
                        // In a networked game, a Player whose NetworkingPlayerNumber differs from
                        // the local one counts as an enemy, whatever its tag.
                        if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking && ingameObj.GetComponent<Player>() && ingameObj.GetComponent<Player>().NetworkingPlayerNumber != NetworkingDataCacheModel.instance.PlayerNumber)
                        {
                            _tileHold = TileHold.Enemy;
                            MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().TileClicked(this);
                            StartCoroutine(MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().ShowFlowerPanel(_tileHold));
                            MapManager.instance.tileCursor.CheckForAwailableActiveItems(this);

                            return;
                        }

                        if (ingameObj.tag == "Player")
                        {
                            // A Player carrying the Psy_T2_3_Debuff skill also gets the enemy
                            // panel.
                            if (ingameObj.getDebuffSkillByName("Psy_T2_3_Debuff") != null)
                            {
                                _tileHold = TileHold.Enemy;
                                MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().TileClicked(this);
                                StartCoroutine(MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().ShowFlowerPanel(_tileHold));
                                MapManager.instance.tileCursor.CheckForAwailableActiveItems(this);

                                return;
                            }

                            // Any other Player falls through to the shared panel call at the end,
                            // with TileHold.Player.
                            _tileHold = TileHold.Player;
                        }
                        else if (ingameObj.GetComponent<AIPlayer>() != null)
                        {
                            AIPlayer ai = ingameObj.GetComponent<AIPlayer>();

                            // A neutral AI unit (one that does not fight) opens a dialog when it
                            // has a Dialog component, and nothing otherwise.
                            if (ai.currState == AIPlayer.States.Neutral)
                            {
                                if (ingameObj.GetComponent<Dialog>() != null)
                                {
                                    _tileHold = TileHold.Dialog;
                                    
                                }
                                else
                                {
                                    MapManager.instance.HideLine();
                                    _tileHold = TileHold.None;
                                }

                                MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().TileClicked(this);
                                StartCoroutine(MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().ShowFlowerPanel(_tileHold));
                                MapManager.instance.tileCursor.CheckForAwailableActiveItems(this);

                                return;
                            }
                            else
                            {
                                // Any AI unit that is not neutral is treated as an enemy.
                                _tileHold = TileHold.Enemy;
                                MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().TileClicked(this);
                                StartCoroutine(MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().ShowFlowerPanel(_tileHold));
                                MapManager.instance.tileCursor.CheckForAwailableActiveItems(this);

                                return;
                            }
                        }
                        else if (ingameObj as DestroyableObject != null)
                        {
                            // A destroyable object opens the enemy panel only while its HP is
                            // above 0; at 0 or below, the click ends here with no panel.
                            if (ingameObj.resultParams.HP > 0)
                            {
                                _tileHold = TileHold.Enemy;
                                MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().TileClicked(this);
                                StartCoroutine(MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().ShowFlowerPanel(_tileHold));
                                MapManager.instance.tileCursor.CheckForAwailableActiveItems(this);
                            }

                            return;
                        }
                    }

                    // Reached with an occupant of no handled kind, or with none at all. A dialog
                    // from TileToDialog opens the dialog panel; otherwise the panel opens with
                    // None.
                    if (_tileHold == TileHold.None)
                    {
                        if (MapManager.instance.TileToDialog(this) != null)
                        {
                            _tileHold = TileHold.Dialog;
                            MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().TileClicked(this);
                            StartCoroutine(MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().ShowFlowerPanel(_tileHold));
                            MapManager.instance.tileCursor.CheckForAwailableActiveItems(this);

                            return;
                        }

                        _tileHold = TileHold.None;

                        MapManager.instance.tileCursor.CheckForAwailableActiveItems(this);
                    }
                }
                else
                {
                    // On a passable tile, a constraint tile becomes TileHold.Tile and any other
                    // tile None.
                    if (constraint)
                        _tileHold = TileHold.Tile;
                    else
                        _tileHold = TileHold.None;

                    MapManager.instance.tileCursor.CheckForAwailableActiveItems(this);
                }

                MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().TileClicked(this);
                StartCoroutine(MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().ShowFlowerPanel(_tileHold));
            }
            else
            {
                MenuView.instance.FlowerPanel.GetComponent<ActivePanelController>().TileClicked(this);
            }

            // Refreshes the cursor's action-point and active-item UI, but only on paths that did
            // not return early.
            if (MapManager.instance != null && MapManager.instance.tileCursor != null)
            {
                MapManager.instance.tileCursor.UpdateActionPointsUI();
                MapManager.instance.tileCursor.UpdateActiveItemsUI();
            }
        }

        void ClearHistory()
        {
            viewOld = TileView.Default;
        }

        void ViewDefault(bool showNeightbord)
        {
        }

        /// <summary>
        /// Puts actionPoint, constraint and viewOld back to their defaults; the current view and
        /// color are left as they are.
        /// </summary>
        public void Ressset()
        {
            actionPoint = 0;
            constraint = false;
            viewOld = TileView.Default;
        }

        #endregion

        /// <summary>
        /// Classification from the most recent Down call that reached the flower branch; clicks
        /// with showFlower false leave it unchanged.
        /// </summary>
        public TileHold _tileHold;
    }
