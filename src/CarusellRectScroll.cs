/*
 * Drives a horizontal, wrapping carousel of named buttons that selects a wiki panel. Dragging
 * shifts every element with the touch, and UpdateButtonPossition moves any element pushed past
 * ±700 local x to the opposite end, which keeps the elements list ordered left to right. On
 * release, or after a click through FastMove, a helper container that briefly parents all elements
 * brings one element exactly to this object's position, and SetPanel opens the matching panel.
 * Every frame, Transparency rescales and fades the elements by their distance from the centre.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;


    public class CarusellRectScroll : MonoBehaviour,  IBeginDragHandler, IEndDragHandler, IDragHandler
    {

        public List<GameObject> elements;

        /// <summary>
        /// Original order and world positions, captured in Start and restored on each later enable.
        /// </summary>
        List<GameObject> tempElements = new List<GameObject>();
        List<Vector3> tempPos = new List<Vector3>();

        /// <summary>
        /// Helper parent used to move all elements together by one offset.
        /// </summary>
        public RectTransform container;

        Vector3 startPosition;
        Vector3 deltaPosition;
        public float ScaleCenterElement = 1;
        public float ScaleOtherElement = 0.8f;
		[HideInInspector]
        public bool blockcarusel = false;

        GameObject centerObject;


        private void OnEnable()
        {
            
           // Empty on the first enable because Start hasn't run yet; later enables put the
           // carousel back to its starting layout.
           if (tempElements.Count != 0)
           {
                elements = new List<GameObject>();
                
                for (int i = 0; i < tempElements.Count; i++)
                {
                    tempElements[i].transform.position = tempPos[i];
                    elements.Add(tempElements[i]);
                }
           }
			// Indexes 0 to 4 are used directly, so elements needs at least five entries.
			elements [0].GetComponent<Button> ().onClick.RemoveAllListeners ();
			elements [1].GetComponent<Button> ().onClick.RemoveAllListeners ();
			elements [2].GetComponent<Button> ().onClick.RemoveAllListeners ();
			elements [3].GetComponent<Button> ().onClick.RemoveAllListeners ();
			elements [4].GetComponent<Button> ().onClick.RemoveAllListeners ();



			// Each listener searches by name rather than using its own slot, because wrapping
			// reorders the list; the index it finds goes to FastMove.
			elements [0].GetComponent<Button> ().onClick.AddListener (() => 
			{
				if(blockcarusel)
					return;
				for (int i = 0; i < elements.Count; i++)
				{
					if (elements [i].name == "Character") 
					{
						StartCoroutine (FastMove (i));
					}
				}
			});

			elements [1].GetComponent<Button> ().onClick.AddListener (() => 
			{

				if(blockcarusel)
					return;
				for (int i = 0; i < elements.Count; i++)
				{
					if (elements [i].name == "Inventary") 
					{
						StartCoroutine (FastMove (i));
					}
				}

			});

			elements [2].GetComponent<Button> ().onClick.AddListener (() => 
			{
				if(blockcarusel)
					return;
				for (int i = 0; i < elements.Count; i++)
				{
					if (elements [i].name == "Quest") 
					{
						StartCoroutine (FastMove (i));
					}
				}
			});

			elements [3].GetComponent<Button> ().onClick.AddListener (() => 
			{
				if(blockcarusel)
					return;
				for (int i = 0; i < elements.Count; i++)
				{
					if (elements [i].name == "Info") 
					{
						StartCoroutine (FastMove (i));
					}
				}
			});

			elements [4].GetComponent<Button> ().onClick.AddListener (() => 
			{
				if(blockcarusel)
					return;
				for (int i = 0; i < elements.Count; i++)
				{
					if (elements [i].name == "Chat") 
					{
						StartCoroutine (FastMove (i));
					}
				}
			});
			
        }
		
		void Start()
        {

			for (int i = 0; i < elements.Count; i++)
			{
				tempElements.Add(elements[i]);
				tempPos.Add(elements[i].transform.position);
			}

            // Snaps the nearest element to the centre at startup; OnEndDrag ignores its argument.
            OnEndDrag(null);
        }

        void UpdateButtonPossition()
        {
			// Wrap right: an element past x 700 moves to index 0 and is placed one width left of
			// the new index 1. Example with width 300 and x -400, -100, 200, 500, 800: the last
			// becomes first at -400 - 300 = -700.
			for (int i = 0; i < elements.Count; i++)
			{
				if ((int)elements [i].GetComponent<RectTransform> ().localPosition.x> 700)
				{


					GameObject secondObject = elements [i];

					for (int j = elements.Count-1; j > 0; j--)
					{
						elements [j] = elements [j - 1];
					}
					elements [0] = secondObject;

					elements [0].transform.localPosition = elements [1].transform.localPosition - new Vector3 (elements [0].GetComponent<RectTransform>().sizeDelta.x, 0, 0);
				}
			}
			for (int i = 0; i < elements.Count; i++)
			{
				// Wrap left, mirrored: an element past x -700 moves to the last index, one width
				// right of the element before it.
				if (		(int)elements [i].GetComponent<RectTransform> ().localPosition.x < -700)
				{
					GameObject  firstObject = elements [i];
					for (int j = elements.Count - 1, left = 0; left < j; left++)
					{
						elements[left] = elements[left + 1];
					}

					elements[elements.Count - 1] = firstObject;

					elements[elements.Count - 1].transform.localPosition = elements[elements.Count - 2].transform.localPosition + new Vector3(elements[elements.Count - 2].GetComponent<RectTransform>().sizeDelta.x, 0, 0);
				}
				
			}
        }

        public void OnBeginDrag(PointerEventData data)
        {
			blockcarusel = true;

			if (centerObject != null)
            {
                centerObject.transform.localScale = new Vector3(ScaleOtherElement, ScaleOtherElement, ScaleOtherElement); 
            }

			// Only touch input is read; startPosition holds the previous touch position.
			if (Input.touchCount > 0)
                startPosition = Input.GetTouch(0).position;
        }

        public void OnDrag(PointerEventData data)
        {
            // Delta is the touch movement since the last call, scaled by frame time and clamped to
            // ±50 on x. Example: a finger moving 10 px right at 60 fps gives -10 × 50/60 ≈ -8.3,
            // and subtracting that moves every element 8.3 units right, with the finger.
            if (Input.touchCount > 0)
                deltaPosition = startPosition - (Vector3)Input.GetTouch(0).position;

            deltaPosition *= Time.unscaledDeltaTime * 50;
            if (deltaPosition.x > 50)
                deltaPosition = new Vector3(50, 0, 0);
            if (deltaPosition.x < -50)
                deltaPosition = new Vector3(-50, 0, 0);

            
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].transform.position -= new Vector3(deltaPosition.x, 0, 0);

            }

			// Resetting the start point makes the next call measure only new movement.
			if (Input.touchCount > 0)
				startPosition = Input.GetTouch(0).position;

            UpdateButtonPossition();
        }

        public void OnEndDrag(PointerEventData data)
        {


			// Finds the element nearest this object by squared world distance; on a tie the
			// earlier index wins.
			int centerIndex = 0 ;

            centerObject = null;
            float closest = Mathf.Infinity;
            for (int i = 0; i < elements.Count; i++)
            {

                float  distance = Vector3.SqrMagnitude( elements[i].transform.position - gameObject.transform.position);

                if (distance < closest)
                {
                    closest = distance;
                    centerObject = elements[i];
					centerIndex = i;
                }
                elements[i].transform.localScale = new Vector3(ScaleOtherElement, ScaleOtherElement, ScaleOtherElement);
            }

            // SetParent keeps world positions here. Moving the container from the nearest element
            // to this object therefore shifts every element by the same offset and lands the
            // nearest one exactly at the centre, before all are handed back to this object.
            container.transform.position = centerObject.transform.position;
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].transform.SetParent(container.transform);
            }
            
            container.transform.position = gameObject.transform.position;

            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].transform.SetParent(gameObject.transform);
            }
            
            
            centerObject.transform.localScale = new Vector3(ScaleCenterElement, ScaleCenterElement, ScaleCenterElement);

			// Wraps again in case the snap pushed an end element past ±700.
			UpdateButtonPossition ();

            ChangeInHierarhy(centerIndex);

            SetPanel(centerObject.name);

			blockcarusel = false;
            
        }

        /// <summary>
        /// Finds the panel view on the first child of the object named UIWiki; names outside the
        /// five cases do nothing.
        /// </summary>
        void SetPanel( string name)
        {
	        switch (name)
	        {
		        case "Character":
			        GameObject.Find("UIWiki").transform.GetChild(0).GetComponent<UIWIKIView>().ChangWikiButton(UIWIKIView.WikiPanelState.Character);
			        Log.Write("char");
			        break;
		        case "Inventary":
			        GameObject.Find("UIWiki").transform.GetChild(0).GetComponent<UIWIKIView>().ChangWikiButton(UIWIKIView.WikiPanelState.Inventary);
			        Log.Write("invent");
			        break;
		        case "Quest":
			        GameObject.Find("UIWiki").transform.GetChild(0).GetComponent<UIWIKIView>().ChangWikiButton(UIWIKIView.WikiPanelState.Quest);
			        Log.Write("quest");
			        break;
		        case "Info":
			        GameObject.Find("UIWiki").transform.GetChild(0).GetComponent<UIWIKIView>().ChangWikiButton(UIWIKIView.WikiPanelState.Info);
			        Log.Write("Info");
			        break;
		        case "Chat":
			        GameObject.Find("UIWiki").transform.GetChild(0).GetComponent<UIWIKIView>().ChangWikiButton(UIWIKIView.WikiPanelState.Chat);
			        Log.Write("chat");
			        break;
	        }
        }
		void Update()
		{
			Transparency();
		}
		/// <summary>
		/// Runs every frame: it recomputes the nearest element and reapplies scale and fade from
		/// the current positions.
		/// </summary>
		void Transparency()
		{

			
			int centerIndex = 0;
            centerObject = null;
            float closest = Mathf.Infinity;
                for (int i = 0; i < elements.Count; i++)
                {

                    float  distance = Vector3.SqrMagnitude( elements[i].transform.position - gameObject.transform.position);

                    if (distance < closest)
                    {
                        closest = distance;
                        centerObject = elements[i];
                    centerIndex = i;
                    }
                    elements[i].transform.localScale = new Vector3(ScaleOtherElement, ScaleOtherElement, ScaleOtherElement);
                }
                centerObject.transform.localScale = new Vector3(ScaleCenterElement, ScaleCenterElement, ScaleCenterElement);

            ChangeInHierarhy(centerIndex);

		}

        /// <summary>
        /// Assumes the list is ordered left to right, so indexes above the centre count as being to
        /// its right. The centre element gets scale one and full opacity.
        /// </summary>
        void ChangeInHierarhy(int index)
        {


		
            elements[index].transform.localScale = Vector3.one;
			elements[index].GetComponent<Image>().color = new Color(1,1,1,1);
            
            for (int i = index + 1; i < elements.Count; i++)
            {
                // Alpha falls with distance to the right of this object's world x, taken relative
                // to that x. Example with centre x 540 and an element at 810: n = 1 - 270/540 =
                // 0.5. At n 0.1 or below the colour is left unchanged.
                float n = 1 - ((Mathf.Round(elements[i].transform.position.x)) - transform.position.x)
                    / transform.position.x * 1;
                if (n > 0.1)
                {
                    elements[i].GetComponent<Image>().color = new Color(1, 1, 1, n);
                }
            }
            for (int i = index - 1; i > -1; i--)
            {
                // Mirror for elements on the left: an element at x 270 gets n = 1 - 270/540 = 0.5.
                float n = 1 - (transform.position.x - (Mathf.Round(elements[i].transform.position.x)))
                     / transform.position.x * 1;
                if (n > 0.1)
                {
                    elements[i].GetComponent<Image>().color = new Color(1, 1, 1, n);
                }
            }
        }



		public IEnumerator FastMove(int indexElement)
		{
			blockcarusel = true;
			Log.Write (elements [indexElement].name);
			// The name is kept because wrapping during the move reorders the list, so the index
			// may point elsewhere afterwards.
			string tempName = elements[indexElement].name;

			
			// Starting the container on the target means moving it to the centre carries the
			// target there.
			container.transform.position = elements [indexElement].transform.position;


			// Each frame the container covers about unscaledDeltaTime × 10 of the remaining gap,
			// roughly a sixth at 60 fps. It stops once the squared distance is within 1.
			while(Vector3.SqrMagnitude( container.transform.position - gameObject.transform.position) > 1)
			{
				
				
				for (int i = 0; i < elements.Count; i++)
				{
					elements[i].transform.SetParent(container.transform);
				}
                container.transform.position = Vector3.Lerp(container.transform.position, gameObject.transform.position, Time.unscaledDeltaTime * 10);
				
				for (int i = 0; i < elements.Count; i++)
				{
					elements[i].transform.SetParent(gameObject.transform);
				}

				UpdateButtonPossition ();

				yield return new WaitForEndOfFrame();
			}

			SetPanel (tempName);
			Log.Write ("EndDrag");
            
            // Clicks stay ignored for a further 0.2 s of real time after the panel switches.
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.2f));
            blockcarusel = false;
        }




    }
