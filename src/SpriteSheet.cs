/*
 * Plays a sprite-sheet animation. It scales the main texture to one cell, then moves the texture
 * offset from cell to cell at frame cells per second, forever. playAtlassStyle sets the order the
 * cells are visited in. Only cells counted from startFromFrame up to plaingImages are shown, and
 * the others pass in a single frame. OnDestroy puts the offset back at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteSheet : MonoBehaviour
{
    public PlayAtlassStyle playAtlassStyle;
    private int startFromFrameIndex;

    public int columns = 1, rows = 1;
    public int plaingImages = 5, startFromFrame = 1;
    public float frame = 10;

    public enum PlayAtlassStyle
    {
        Straight,
        Revers,
        StraitRevers
    }

    void Start()
    {
        StartCoroutine(Play());
    }

    public IEnumerator Play()
    {
        // The scale is set on the shared material, so every object using that material is
        // affected. The offsets further on use the renderer's own material instance. Example:
        // columns 4 and rows 2 give a scale of (0.25, 0.5).
        if (GetComponent<LineRenderer>() != null)
            GetComponent<LineRenderer>().sharedMaterial.SetTextureScale("_MainTex", new Vector2(1f / columns, 1f / rows));
        else
            GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", new Vector2(1f / columns, 1f / rows));


        while (true)
        {
            int index = 0;
            startFromFrameIndex = 0;

            switch (playAtlassStyle)
            {
                case PlayAtlassStyle.Straight:
                    // Straight goes from the top row down, left to right. With 4 by 2 cells the
                    // offsets run (0,0.5), (0.25,0.5) and so on, ending at (0.75,0).
                    for (float y = 1 - 1f / rows; y >= 0; y -= 1f / rows)
                    {
                        for (float x = 0; x < 1; x += 1f / columns)
                        {
                            index++;
                            startFromFrameIndex++;

                            if (index <= plaingImages && startFromFrameIndex >= startFromFrame)
                            {
                                // A destroyed component compares equal to null in Unity, so the
                                // coroutine stops here instead of touching a removed renderer.
                                if (this == null)
                                    yield break;

                                if (GetComponent<LineRenderer>() != null)
                                    GetComponent<LineRenderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));
                                else
                                    GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));


                                // Each shown cell stays for 1/frame seconds. The default of 10
                                // gives 0.1 s per cell.
                                yield return new WaitForSeconds(1f / frame);
                            }
                            else
                                yield return null;
                        }
                    }
                    break;

                case PlayAtlassStyle.Revers:
                    // Revers starts at the bottom row and runs right to left.
                    for (float y = 0; y <= 1; y += 1f / rows)
                    {
                        for (float x = 1 - 1f / columns; x >= 0; x -= 1f / columns)
                        {
                            index++;
                            startFromFrameIndex++;

                            if (index <= plaingImages && startFromFrameIndex >= startFromFrame)
                            {
                                
                                if (GetComponent<LineRenderer>() != null)
                                    GetComponent<LineRenderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));
                                else
                                    GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));
                                    
                                yield return new WaitForSeconds(1f / frame);
                            }
                            else
                                yield return null;
                        }
                    }
                    break;

                case PlayAtlassStyle.StraitRevers:
                    // Both counters start at 1 and are raised before the check, so the first cell
                    // counts as 2. Each pass therefore shows at most plaingImages - 1 cells.
                    index = 1;
                    startFromFrameIndex = 1;
                    for (float y = 0; y <= 1; y += 1f / rows)
                    {
                        for (float x = 1 - 1f / columns; x >= 0; x -= 1f / columns)
                        {
                            index++;
                            startFromFrameIndex++;

                            if (index <= plaingImages && startFromFrameIndex >= startFromFrame)
                            {
                                
                                if (GetComponent<LineRenderer>() != null)
                                    GetComponent<LineRenderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));
                                else
                                    GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));

                                yield return new WaitForSeconds(1f / frame);
                            }
                            else
                                yield return null;
                        }
                    }

                    // The second pass replays the sheet in Straight order. Cells outside the range
                    // here do not yield at all.
                    index = 1;
                    startFromFrameIndex = 1;
                    for (float y = 1 - 1f / rows; y >= 0; y -= 1f / rows)
                    {
                        for (float x = 0; x < 1; x += 1f / columns)
                        {
                            index++;
                            startFromFrameIndex++;

                            if (index <= plaingImages && startFromFrameIndex >= startFromFrame)
                            {
                                if (this == null)
                                    yield break;

                                if (GetComponent<LineRenderer>() != null)
                                    GetComponent<LineRenderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));
                                else
                                    GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));

                                yield return new WaitForSeconds(1f / frame);
                            }
                        }
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Puts the offset back at zero on the renderer's material when the component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", Vector2.zero);
    }
}
