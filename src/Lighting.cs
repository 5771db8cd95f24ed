using UnityEngine;
using System.Collections.Generic;

public class Lighting : MonoBehaviour
{
    public Vector3 Start_Position;
    public Vector3 End_Position;
    public int points_count;
    public float noise;

    private List<Vector3> points; // сюда сохраним точки, чтобы реализовать ветвление
    private Vector3 middlePoint; // серидинная точка на молнии, чтобы реализовать ветвление

    public void Generate()
    {
        // Рассчитаем и нарисуем основную молнию
        LineRenderer MainLighting = GetComponent<LineRenderer>();
        // Draws the main bolt at half the noise; this call also fills points, which the
        // middle-point lookup below reads.
        DrawLighting(MainLighting, Start_Position, End_Position, points_count, noise / 2, 0);

        // Must come after the main bolt and before the side bolt, because every DrawLighting call
        // replaces points. With points_count 10 the main list holds about 11 points and this takes
        // index 5.
        middlePoint = points[points_count / 2]; // главное ветвление будет от середины

        LineRenderer SideLighting = transform.GetChild(0).GetComponent<LineRenderer>(); // Берем дочерний LineRenderer

        // Twice the points and 1.3 times the noise make the side bolt a denser, wider line along
        // the same path. It overwrites points, so middlePoint has to be taken before this call.
        DrawLighting(SideLighting, Start_Position, End_Position, points_count * 2, noise * 1.3f, 0);

        // если у нас есть под молнии, рисуем их
        if (transform.FindChild("MainSubLighting") != null)
        {
            // рассчитаем и нарисуем основную ветвь молнии
            LineRenderer SubMainLighting = transform.FindChild("MainSubLighting").GetComponent<LineRenderer>();
            // Both branches start at the main bolt's middle and end 0.2 above or below
            // End_Position. A correction of 0.5 bows the branch upward and -0.5 bows it downward.
            DrawLighting(SubMainLighting, middlePoint, End_Position + new Vector3(0, 0.2f, 0), points_count, noise / 2, 0.5f);
            LineRenderer SubMainSideLighting = transform.FindChild("MainSubLighting").GetChild(0).GetComponent<LineRenderer>();
            DrawLighting(SubMainSideLighting, middlePoint, End_Position + new Vector3(0, 0.2f, 0), points_count, noise, 0.5f);
        }

        if (transform.FindChild("MainSubLighting2") != null)
        {
            // рассчитаем и нарисуем вторую ветвь молнии
            LineRenderer SubMainLighting = transform.FindChild("MainSubLighting2").GetComponent<LineRenderer>();
            DrawLighting(SubMainLighting, middlePoint, End_Position + new Vector3(0, -0.2f, 0), points_count, noise / 2, -0.5f);
            LineRenderer SubMainSideLighting = transform.FindChild("MainSubLighting2").GetChild(0).GetComponent<LineRenderer>();
            DrawLighting(SubMainSideLighting, middlePoint, End_Position + new Vector3(0, -0.2f, 0), points_count, noise, -0.5f);
        }
    }

    public void Clear()
    {
        LineRenderer MainLighting = GetComponent<LineRenderer>();
        MainLighting.SetVertexCount(0);

        LineRenderer SideLighting = transform.GetChild(0).GetComponent<LineRenderer>(); // Берем дочерний LineRenderer

        SideLighting.SetVertexCount(0);

        if (transform.FindChild("MainSubLighting") != null)
        {
            LineRenderer SubMainLighting = transform.FindChild("MainSubLighting").GetComponent<LineRenderer>();
            SubMainLighting.SetVertexCount(0);
            LineRenderer SubMainSideLighting = transform.FindChild("MainSubLighting").GetChild(0).GetComponent<LineRenderer>();
            SubMainSideLighting.SetVertexCount(0);
        }

        if (transform.FindChild("MainSubLighting2") != null)
        {
            LineRenderer SubMainLighting = transform.FindChild("MainSubLighting2").GetComponent<LineRenderer>();
            SubMainLighting.SetVertexCount(0);
            LineRenderer SubMainSideLighting = transform.FindChild("MainSubLighting2").GetChild(0).GetComponent<LineRenderer>();
            SubMainSideLighting.SetVertexCount(0);
        }
    }

    /// <summary>
    /// Rebuilds points from scratch on each call, then pins the first and last vertices to the
    /// exact ends so the random offsets never move them.
    /// </summary>
    void DrawLighting(LineRenderer line, Vector3 startPos, Vector3 endPos, int pointsCount, float noise, float correction = 0)
    {
        points = new List<Vector3>(); // создаем список точек, сначала он пуст
                                      // в цикле заполняем список точек с заданным разбросом

        for (float i = 0.0f; i <= 1; i += 1.0f / pointsCount)
        {
            float bias = 0;
            // Both halves lerp with the full i, so the bias rises to correction at the middle and
            // falls back to 0 at the end. With correction 0.5, i 0.25 gives 0.25 and i 0.75 gives
            // 0.25.
            if (i < 0.5f)
                bias = Mathf.Lerp(0, correction * 2, i);
            else
                bias = Mathf.Lerp(correction * 2, 0, i);


            // добваляем в список точку, не забывая сместить её в рандомном направлении
            // и рассчитать смещение исходя из процента частицы, пройденной по дуге
            points.Add(Vector3.Lerp(startPos, endPos, i) + new Vector3(Random.Range(0, noise), Random.Range(0, noise) + bias, Random.Range(0, noise)));
        }
        line.SetVertexCount(points.Count); // говорим линии сколько вершин она будет содержать 
        line.SetPositions(points.ToArray()); // передаем ей список точек в виде массива, который нам необходимо привести

        // Дополнительная корректировка координат
        line.SetPosition(0, startPos);
        line.SetPosition(points.Count - 1, endPos);
    }
}
