using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal scroll of colour swatches (on the object of its ScrollRect), one swatch per page. A
/// tap on a swatch scrolls to it and raises eventSetColor with its index.
/// </summary>
public class HorizontalScrollSnapColor : MonoBehaviour
{
    public List<GameObject> colorElement = new List<GameObject>();

    public event Action<int> eventSetColor;

    private void Awake()
    {
        for (int i = 0; i < colorElement.Count; i++)
        {
            int index = i;
            colorElement[i].GetComponent<Button>().onClick.AddListener(() => {
                SetScreen(index);
                if (eventSetColor != null)
                    eventSetColor(index);
            });
        }
    }

    /// <summary>
    /// Scrolls to page index: 0 is the left end, the last swatch the right end.
    /// </summary>
    public void SetScreen(int index)
    {
        GetComponent<ScrollRect>().horizontalNormalizedPosition = colorElement.Count > 1 ? (float)index / (colorElement.Count - 1) : 0f;
    }
}
