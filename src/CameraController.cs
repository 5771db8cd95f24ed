using UnityEngine;
using System;
using UnityStandardAssets.ImageEffects;
using strange.extensions.dispatcher.api;
using UnityEngine.EventSystems;
using strange.extensions.mediation.impl;

/// <summary>
/// Camera controller.
/// </summary>
public class CameraController : MonoBehaviour
{
    #region Simple vars

    public static bool TwiseTap = false;
    public bool atLeastOnceShowPlayer = false;
    public static CameraController instance = null;
    public Tile tileNew { get; private set; }
    public Tile tileOld { get; private set; }
    public Tile tileTaped { get; private set; }
    public Camera camera { get; private set; }
    public bool oneTouch { get; private set;}

    #endregion

    #region Let

    [SerializeField]
    [Header("Let:")]
    private LayerMask layerLet;
    [SerializeField]
    private Material customMaterial;
    [SerializeField]
    public Transform targetObject;
    private RaycastHit hitLet;
    private Renderer letObject;
    private Material letMaterial;
    [SerializeField]
    private Texture2D letTexture;

    #endregion

	#region private instances
    
    [SerializeField]
    private LayerMask layerTile;
    private RaycastHit hitTile;
    private Transform focus;
    private Transform cameraTransform;
	private int touchIndex;
	private float timeStart;
	private bool longClick;
	private float timeCurr;
	private bool notUIPressed;
	public CameraState moveState;
	[SerializeField]
	[Header("Tile Over:")]
	private bool showNeightbord = true;
	
    public CameraState scaleState = CameraState.ScaleMax;
    [Header("Double Click:")]
    private float lastClickTimeMark = 0F;
    public float doubleClickThreshold;
    private bool isDoubleClick = false;
    private float lastTimeClick;
    private Dialog _dialog;
    private bool dialogDoubleClick;
    private float doubleClickTime = 0.5f;

	#endregion

    /// <summary>
	/// touch "start" props clicked tile
	/// </summary>
	public void ClearClickedTile(Tile _newTile){
		ActivePanelController.instance.activeTile = _newTile;
		tileNew = _newTile;
		tileOld = _newTile;
		tileTaped = _newTile;
		Log.Write("Clearing tiles. Cleared tile like a:"+_newTile.indexList);
		_newTile.Down(true, true);
    }
    void Awake(){
	    instance = this;
	    focus = transform;
	    cameraTransform = focus.GetChild(0);
	    camera = cameraTransform.GetComponent<Camera>();
		
		GameObject levelLogic = GameObject.Find("LevelLogic");
		
		ColorCorrectionCurves colorCorrectionCurves = levelLogic.GetComponent<ColorCorrectionCurves>();
		BloomOptimized bloom = levelLogic.GetComponent<BloomOptimized>();

		if(colorCorrectionCurves != null){
			ColorCorrectionCurves correction = cameraTransform.gameObject.AddComponent<ColorCorrectionCurves>();
			correction.colorCorrectionCurvesShader = Shader.Find("Hidden/ColorCorrectionCurves");
			correction.colorCorrectionSelectiveShader = Shader.Find("Hidden/ColorCorrectionSelective");
			correction.simpleColorCorrectionCurvesShader = Shader.Find("Hidden/ColorCorrectionCurvesSimple");

			correction.saturation = colorCorrectionCurves.saturation;
			correction.redChannel = colorCorrectionCurves.redChannel;
			correction.depthRedChannel = colorCorrectionCurves.depthRedChannel;
			correction.greenChannel = colorCorrectionCurves.greenChannel;
			correction.depthGreenChannel = colorCorrectionCurves.depthGreenChannel;
			correction.blueChannel = colorCorrectionCurves.blueChannel;
			correction.depthBlueChannel = colorCorrectionCurves.depthBlueChannel;
			correction.enabled = true;
			
			Destroy(colorCorrectionCurves);
		}
		
		if(bloom != null){
			BloomOptimized bloomTmp = cameraTransform.gameObject.AddComponent<BloomOptimized>();
			bloomTmp.threshold = bloom.threshold;
			bloomTmp.intensity = bloom.intensity;
			bloomTmp.blurSize = bloom.blurSize;
			bloomTmp.blurIterations = bloom.blurIterations;
			bloomTmp.blurType = bloom.blurType;
			bloomTmp.fastBloomShader = bloom.fastBloomShader;
			bloomTmp.enabled = true;
			
			Destroy(bloom);
		}
		
		Camera levelCamera = levelLogic.GetComponent<Camera>();
		if(levelCamera != null){
			Destroy(levelCamera);
		}
    }

	public void SetPreviousTile(Tile _tile){
		tileNew = _tile;
		tileOld = _tile;
		tileTaped = _tile;
    }

    void Start(){
        scaleState = CameraState.ScaleMax;
        moveState = CameraState.None;
        UserPlayerHPBar.onDoubleClick += ScaleCamera;
    }
    
    void LateUpdate(){
	    if (GameManager.instance == null){
		    return;
	    }
		if (GameManager.blockControl ||
			MenuView.instance.paralelWorlButtonState == MenuView.ParalelWorldButtonState.SkillActivate ||
			MenuView.instance.paralelWorlButtonState == MenuView.ParalelWorldButtonState.SKillWaiting)
			return;
		var currPlayer = TurnManager.instance.GetCurrPlayer();
	    if (currPlayer == null){
		    return;
	    }
	    if (!TwiseTap) {
            doubleClickThreshold = 0.5f;
            oneTouch = true;
		    if(Input.touchCount == touchIndex + 1){
			    Touch touch = Input.touches[0];
			    switch(touch.phase){
			    case TouchPhase.Began:
				    timeStart = Time.unscaledTime;
                    longClick = false;
				    break;
			    case TouchPhase.Moved:
				    timeStart = Time.unscaledTime;
				    break;
			    case TouchPhase.Stationary:
				    timeCurr = Time.unscaledTime-timeStart;
				    if(timeCurr>0.3f){
				    }
				    break;
			    case TouchPhase.Ended:
				    if(Time.unscaledTime-timeStart>0.3f){
					    timeStart = 0f;
				    }
                    isDoubleClick = false;
                    if (!longClick)
                    {
                        var time = Time.unscaledTime;

                        if (time - lastClickTimeMark < doubleClickThreshold)
                           isDoubleClick = true;
                        else
                            isDoubleClick = false;
                        lastClickTimeMark = time;
                       
                    }
				    break;
			    }
		    }
        }
		if (!TwiseTap){
		    GetInput();
			if (NetworkingDataCacheModel.instance != null && NetworkingDataCacheModel.instance.isNetworking && TurnManager.instance.GetCurrPlayer() != null && TurnManager.instance.GetCurrPlayer().tag != "Player" ) { 
				return; 
			}
			GetTile();
		}
    }

    private void GetInput()
    {
#if !UNITY_EDITOR
        InputMobile();
#else
        InputStandalone();
#endif
	}
    /// <summary>
	/// Highlights an obstacle between the camera and the target by linecast.
	/// </summary>
    private void HightLet()
    {
        if (targetObject == null)
        {
            return;
        }
        try
        {
            try{
                if (Physics.Linecast(cameraTransform.position, targetObject.position, out hitLet, layerLet) || tileNew != null && Physics.Linecast(cameraTransform.position, tileNew.transform.position, out hitLet, layerLet))
                {
                    Renderer currObject = hitLet.transform.GetComponent<Renderer>();
                    if (letObject != currObject)
                    {
                        if (letObject != null)
                        {
                            letObject.sharedMaterial = letMaterial;
                            letObject.sharedMaterial.SetTexture("_MainTex", letTexture);
                        }
                        letObject = currObject;
                        letMaterial = letObject.sharedMaterial;
                        letTexture = letObject.sharedMaterial.GetTexture("_MainTex") as Texture2D;
                        letObject.sharedMaterial = customMaterial;
                        letObject.sharedMaterial.SetTexture("_MainTex", letTexture);
                    }
                }
                else if (letObject != null)
                {
                    letObject.sharedMaterial = letMaterial;
                    letObject.sharedMaterial.SetTexture("_MainTex", letTexture);
                    letObject = null;
                }
            } catch (NullReferenceException e){
            
            } catch (MissingReferenceException e){
            
            }
        } catch (MissingComponentException e){

        }
    }

    /// <summary>
	/// parsing tile cliked
	/// </summary>
    private void GetTile()
    {
	    if (Input.touchCount == touchIndex + 1){
		    Touch touch = Input.touches[touchIndex];
		    int pointer = touch.fingerId;
		    if(EventSystem.current.IsPointerOverGameObject(pointer)){
			    notUIPressed = false;
			    return;
		    }
	    }
        if (TurnManager.instance.GetCurrPlayer() == null)
        {
            return;
        }
        if (TurnManager.instance.GetCurrPlayer().thisAI != null){
            if (tileNew != null) tileNew.Exit(showNeightbord);
            if (tileOld != null) tileOld.Exit(showNeightbord);
            MapManager.instance.tileCursor.Show = false;
            return;
	    }
        if (GlobalData._tutorialMode == TutorialMode.NONE && Input.touchCount == touchIndex + 1) {
            Touch touch = Input.touches[touchIndex];
            int pointer = touch.fingerId;
            if (!EventSystem.current.IsPointerOverGameObject (pointer) && Physics.Raycast (camera.ScreenPointToRay (touch.position), out hitTile, 1000F, layerTile)&& oneTouch ) {
            	Tile tile = null;                

                if (hitTile.transform.tag == "Player" || hitTile.transform.tag == "Enemy")
                {
                    tile = hitTile.transform.GetComponent<Player>().onTile;
                }
                else
                    if (hitTile.transform.tag == "Dialog")
                {
                    Dialog tmpDialog = hitTile.transform.GetComponent<Dialog>();
                    if (tmpDialog == this._dialog)
                    {
                        this.dialogDoubleClick = true;
                    }
                    else
                    {
                        this._dialog = tmpDialog;
                        this.dialogDoubleClick = false;
                    }

                    Tile dialogTile = null;
                    foreach (Vector2 v in tmpDialog.indexPositionList)
                    {
                        if (dialogTile != null)
                            break;

                        foreach (Tile t in MapManager.instance.map[(int)v.x][(int)v.y].neighbors)
                        {
                            if (!t.impassible)
                            {
                                dialogTile = MapManager.instance.map[(int)v.x][(int)v.y];
                                break;
                            }
                        }
                    }
                    tile = dialogTile;
                }
                else
                    tile = hitTile.transform.GetComponent<Tile>();


                switch (touch.phase) {
                    case TouchPhase.Began:
                        if ((lastTimeClick != 0) && ((Time.time - lastTimeClick) < doubleClickTime))
                        {
                            Log.Write("begin of our tap was before doubleclicktime end!");
                            this.lastTimeClick = Time.time;
                            if (tile != null)
                            {
                                tileNew = tile;
                                MapManager.instance.tileCursor.SetData(tileNew, false);
                                tileNew.Enter(showNeightbord, 255);
                                tileOld = tileNew;
                                Log.Write("tile end clicked");
                                if (tileTaped == tileNew)
                                {
                                    Log.Write("Tile clicked just like old");
                                    String middleButtonName = ActivePanelController.instance.GetMiddleButtonName(tileTaped._tileHold);
                                    if ((middleButtonName == "MoveButton") && (!tileNew.character))
                                    {
                                        ActivePanelController.instance.DoubleClick = true;
                                        ActivePanelController.instance.TileClicked(tileTaped);
                                        ActivePanelController.instance.MoveAction();
                                        Log.Write("DoubleClick Move invoke");
                                    }
                                    else
                                    {
                                        if ((middleButtonName == "AttackButton") && (tileNew.character))
                                        {
                                            ActivePanelController.instance.DoubleClick = true;
                                            ActivePanelController.instance.TileClicked(tileTaped);
                                            ActivePanelController.instance.AttackAction();
                                            Log.Write("DoubleClick Attack invoke");
                                        }
                                    }
                                    if (_dialog != null && this.dialogDoubleClick)
                                    {
                                        ActivePanelController.instance.DoubleClick = true;
                                        ActivePanelController.instance.TileClicked(tileTaped);
                                        ActivePanelController.instance.DialogueDoubleClick(_dialog);
                                        Log.Write("Double click Dialog invoke");
                                    }
                                }
                                else
                                {
                                    Log.Write("Another tile clicked!");
                                    tileNew.Down(showNeightbord);
                                    tileOld.Exit(showNeightbord, 255);
                                    MapManager.instance.tileCursor.Show = true;
                                    tileTaped = tileNew;
                                    MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);
                                }
                            }
                            else
                            {
                                Log.Write("TILE == nulL!");
                            }
                            notUIPressed = false;
                        }
                        else
                        {
                            notUIPressed = true;
                        }
                        break;
                    case TouchPhase.Moved:
                        break;
                    case TouchPhase.Stationary:
                        break;
                    case TouchPhase.Ended:
					if(!MultiTouchController.moved && notUIPressed){
                            this.lastTimeClick = Time.time;
                            if (tile != null){
							    tileNew = tile;
                                MapManager.instance.tileCursor.SetData(tileNew, false);
                                tileNew.Enter(showNeightbord, 255);
                                tileOld = tileNew;
                                Log.Write("tile end clicked");
                                if (tileTaped == tileNew){
                                    Log.Write("Tile clicked just like old");
                                    String middleButtonName = ActivePanelController.instance.GetMiddleButtonName(tileTaped._tileHold);
                                    if ((middleButtonName== "MoveButton")&&(!tileNew.character))
                                    {
                                        ActivePanelController.instance.DoubleClick = true;
                                        ActivePanelController.instance.TileClicked(tileTaped);
                                        ActivePanelController.instance.MoveAction();
                                        Log.Write("DoubleClick Move invoke");
                                    }
                                    else
                                        {
                                        if ((middleButtonName == "AttackButton")&& (tileNew.character))
                                        {
                                            ActivePanelController.instance.DoubleClick = true;
                                            ActivePanelController.instance.TileClicked(tileTaped);
                                            ActivePanelController.instance.AttackAction();
                                            Log.Write("DoubleClick Attack invoke");
                                        }
                                    }                                    
                            }
                            else{                                
								    Log.Write("Another tile clicked!");
                                    tileNew.Down(showNeightbord);
                                    tileOld.Exit(showNeightbord, 255);
                                    MapManager.instance.tileCursor.Show = true;
                                    tileTaped = tileNew;
                                    MainContextView.DispatchStrangeEvent(EventGlobal.E_CheckParallelWorldActivation);
                            }
                            }
                            else {
                                Log.Write("TILE == nulL!");
                            }
                        }
                        else
                        {
                            Log.Write("!MultiTouchController.moved && notUIPressed not worked!");
                        }
                    notUIPressed = false;
                        break;
                }
            }
        }
    }

    private void InputStandalone()
    {
        if (Input.GetButtonDown("RotationLeft"))
        {
            ((IDispatcher)MainContextView.strangeDispatcher).Dispatch(EventGlobal.E_CameraAngle, (float)-90);
        }
        else if (Input.GetButtonDown("RotationRight"))
        {
            ((IDispatcher)MainContextView.strangeDispatcher).Dispatch(EventGlobal.E_CameraAngle, (float)90);
        }
      
        if (Input.GetButton("Horizontal") || Input.GetButton("Vertical"))
        {
            ((IDispatcher)MainContextView.strangeDispatcher).Dispatch(EventGlobal.E_CameraMove, new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical")));
        }
        InputMobile();
    }

    private void InputMobile()
    {
        if(!MultiTouchController.moved && Vector3.SqrMagnitude(TurnManager.instance.GetCurrPlayer().transform.position - this.gameObject.transform.position) > 25)
        {
            this.gameObject.GetComponent<CameraController>().moveState = CameraState.Move;
        }
    }
 
    private void ScaleCamera()
    {
        switch (moveState){
            case CameraState.None:
                if (scaleState == CameraState.ScaleMax){
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraScaleMax);
                    scaleState = CameraState.ScaleMin;
                }
                else
                {
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraScaleMin);
                    scaleState = CameraState.ScaleMax;
                }
                break;
            case CameraState.Move:
                UserPlayer tmpPlayer = TurnManager.instance.GetCurrPlayer() as UserPlayer;
                if(tmpPlayer != null && tmpPlayer.tag == "Player"){
                    CameraToPositionModel tmpModel = new CameraToPositionModel(tmpPlayer.transform.position, (System.Action)null);
                    MainContextView.DispatchStrangeEvent(EventGlobal.E_CameraFlyToPosition, tmpModel);
                }
                moveState = CameraState.None;
                break;
        }
    }
    
    public void HideCursor()
    {
        MapManager.instance.tileCursor.Show = false;
        if (tileOld != null) { tileOld.Exit(showNeightbord); }
        if (tileNew != null) { tileNew.Exit(showNeightbord); }
        tileNew = null;
        tileOld = null;
    }
}
