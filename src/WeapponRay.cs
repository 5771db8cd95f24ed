/*
 * Draws a weapon's area-of-effect preview. A fan of raycasts runs from a dummy object toward a
 * target tile, and the result is shown as a translucent mesh, outlined with a line renderer and
 * labelled with the current player's hit chance. Init must run first, because it picks up the
 * line, mesh renderer and mesh filter from MapManager objects and empties the mesh. Draw aims the
 * dummy and calls RayToScan, which collects one point per ray through GetRaycast. Draw then builds
 * the triangles and starts TimeClear, which flashes the shape's alpha and finally calls Clear to
 * empty the mesh, line and label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class WeapponRay : MonoBehaviour 
{
    //Обхект проводящий лучи
    public GameObject WeapponRayDummy;
    //Компонент чертящий линию
    public LineRenderer line;
    //Компонент чертящий как выглядит тень применения способности
    private MeshFilter filter;
    //Рен меша
    private MeshRenderer meshRenderer;
    //Меш (который рендер) сам меш
    private Mesh mesh;
    //Оффсетт для грани меша
    public Vector3 offset;
    //Количество выпускаемых лучей
    public int rays = 6;
    //Длина луча
    public int distance = 15;
    //Угол отклонения лучей
    public float angle = 20f;

    //Итоговые точки из которых создается тень влияния способности
    private List<Vector3> points;

    //Дефолтное альфа значение у тени (до мигания)
    private float alphaDefault = 0.166f;

	/// <summary>
	/// Must run before Draw or Clear can do anything, since it caches the renderers and the mesh
	/// Draw writes into. It returns silently when MapManager has no instance.
	/// </summary>
	public void Init()
    {
        if (MapManager.instance == null) return;
        if (MapManager.instance._LineWeapponRay != null)
        {
            line = MapManager.instance._LineWeapponRay.GetComponent<LineRenderer>();
        }

        if (MapManager.instance._DrawRay != null)
        {
            meshRenderer = MapManager.instance._DrawRay.GetComponent<MeshRenderer>();
            if (meshRenderer != null && meshRenderer.material != null)
            {
                // Remembers the material's own alpha so TimeClear restores that value after each
                // dim step instead of the 0.166 default.
                alphaDefault = meshRenderer.material.color.a;
            }

            // Reuses an existing MeshFilter or adds one only when there is none, so calling Init
            // again does not stack filters.
            if (MapManager.instance._DrawRay.GetComponent<MeshFilter>() == null)
            {
                filter = MapManager.instance._DrawRay.AddComponent<MeshFilter>();
            }
            else
            {
                filter = MapManager.instance._DrawRay.GetComponent<MeshFilter>();
            }
        }
        if (filter != null && filter.mesh != null)
        {
            // The mesh is emptied and Clear resets line and label, so a reused object starts with
            // no leftover shape.
            mesh = filter.mesh;
            mesh.Clear();
            Clear();
        }
	}

    /// <summary>
    /// Кидает рейкаст вперед для проверки зоны, в которой действует способность. Корректирует добавляет точку в лист вершин с учетом коллизий с рейкастами
    /// </summary>
    /// <param name="dir"></param>
    /// <param name="p"></param>
    /// <returns></returns>
    bool GetRaycast(Vector3 dir, out Vector3 p)
    {
        bool b = false;

        RaycastHit hit = new RaycastHit();

        Vector3 RayPos = WeapponRayDummy.transform.position + offset;
        // Casts from the dummy's position plus offset along dir, up to distance units, against the
        // Passage, player and Default layers. On a hit the fan edge stops at the hit point, e.g. a
        // wall 4 units away shortens that ray to 4.
        if (Physics.Raycast(RayPos, dir, out hit, distance, LayerMask.GetMask("Passage", "player", "Default")))
        {
                Debug.DrawLine(RayPos, hit.point, Color.green);
                p = hit.point; 
        }
        else
        {
            // With no hit the point lies at full range, origin plus dir times distance, e.g. 15
            // units out with the default distance.
            p = WeapponRayDummy.gameObject.transform.position + offset + dir * distance; 
        }
        return b;
    }

    /// <summary>
    /// Проверка зоны действия способности
    /// </summary>
    /// <param name="tileDirection"></param>
    /// <returns></returns>
    bool RayToScan(Vector3 tileDirection)
    {
        bool b = false;

        bool IsMissFirst = false;
        bool IsMissSecond = false;

        // Angles here are in radians; each step converts angle from degrees.
        float startAngle = 0; 

        points = new List<Vector3>();
        Vector3 p; 

        // Rays down rigth
        for (int i = 0; i < rays; i++)
        {
            float x = Mathf.Sin(startAngle);
            float z = Mathf.Cos(startAngle);
            // Each step adds angle/rays degrees, so with angle 20 and rays 6 the rays sit at 0,
            // 3.33, 6.67 ... 16.67 degrees, and the last ray stops one step short of angle.
            startAngle += (angle * 0.0174532924f) / rays;
            Vector3 dir = WeapponRayDummy.transform.TransformDirection(new Vector3(x, 0, z));

            // The zero-angle ray (x is 0) is skipped here so the centre ray is added only once, by
            // the second loop; the other rays are mirrored to the left by negating x.
            if (x != 0)
            {
                dir = WeapponRayDummy.transform.TransformDirection(new Vector3(-x, 0, z));
                if(GetRaycast(dir, out p))
                {
                    IsMissFirst = true;
                }
                points.Add(p);
            }
        }

        // Reversing orders the left points from the outermost inward. With the right-side points
        // appended next, the list then runs in one sweep from the left edge through the centre to
        // the right edge, as the triangle fan in Draw needs.
        points.Reverse();

        //Up right
        startAngle = 0;
        // Right-hand sweep starting with the centre ray; with rays 6 it adds 6 points after the 5
        // left ones, 11 in total.
        for (int i = 0; i < rays; i++)
        {
            float x = Mathf.Sin(startAngle);
            float z = Mathf.Cos(startAngle);
            startAngle += (angle * 0.0174532924f) / rays;
            Vector3 dir = WeapponRayDummy.transform.TransformDirection(new Vector3(x, 0, z));

            if (GetRaycast(dir, out p))
            {
                IsMissSecond = true;
                
            }
            points.Add(p);
        }

        if (IsMissSecond || IsMissFirst) b = true;

        return b; 
    }

    /// <summary>
    /// Коротины мигания тени применения способности
    /// </summary>
    /// <returns></returns>
    IEnumerator TimeClear()
    {
        // Three dim-and-restore cycles of 0.1 s each, then a 1.5 s hold at full alpha, about 2.1 s
        // before the shape is cleared. Without a renderer it just waits 3 s.
        if (meshRenderer != null && meshRenderer.material != null)
        {
            var alphaMin = 0.05f;
            meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, alphaMin);
            yield return new WaitForSeconds(0.1f);
            meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, alphaDefault);
            yield return new WaitForSeconds(0.1f);
            meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b,alphaMin);
            yield return new WaitForSeconds(0.1f);
            meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, alphaDefault);
            yield return new WaitForSeconds(0.1f);
            meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, alphaMin);
            yield return new WaitForSeconds(0.1f);
            meshRenderer.material.color = new Color(meshRenderer.material.color.r, meshRenderer.material.color.g, meshRenderer.material.color.b, alphaDefault);
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(3);
        }
        Clear();
    }
    /// <summary>
    /// Спецэффект способности + создает тень
    /// </summary>
    /// <param name="tile"></param>
	public void Draw(Tile tile, bool feet = false)
    {
        if(tile == null)
        {
            return;
        }

        // Stops a running TimeClear so the previous flash cannot clear the new preview partway
        // through.
        this.StopAllCoroutines();
		Vector3 pos;
        Vector2 pm;

        IngameObject obj = MapManager.instance.TileToIngameObject(tile);

        // An object on the tile is aimed at at its HitPosition height. An empty tile is aimed at
        // at the dummy's own height, or at the tile's height when feet is true.
        if(obj != null)
        {
            pos = obj.HitPosition.position;
             pm = new Vector2(0, obj.HitPosition.position.y);
        }
        else
        {
            pos = tile.transform.position;

            if(feet == false)
            {
                pm = new Vector2(0, WeapponRayDummy.transform.position.y);
            }
            else
            {
                pm = new Vector2(0, tile.transform.position.y);
            }
        }

        // Only targets more than 3 units away (squared distance above 9) get a preview; for closer
        // ones nothing is drawn or cleared here.
        if (Vector3.SqrMagnitude(WeapponRayDummy.transform.position - pos) > 9)
        {
            // Turns the dummy toward the target at the chosen height, because RayToScan builds
            // every ray direction from the dummy's local axes.
            WeapponRayDummy.transform.LookAt(new Vector3(pos.x, pm.y, pos.z));
            // Ray length comes from the current player's attackRange and overrides the Inspector
            // distance.
            distance = TurnManager.instance.GetCurrPlayer().GetComponent<Player>().resultParams.attackRange;
            RayToScan(pos);

            // The array is sized before the origin is inserted, so it matches the list after
            // insertion: 11 fan points plus the origin give 12 vertices with the defaults.
            Vector3[] verts = new Vector3[points.Count + 1];
            points.Insert(0, WeapponRayDummy.transform.position + offset);
            for (int i = 0; i < points.Count; i++)
            {
                verts[i] = points[i];
            }

            // Vertices are assigned before triangles because the mesh rejects triangle indices
            // beyond its vertex count.
            mesh.vertices = verts;
            // Builds a triangle fan around vertex 0: n vertices give n - 2 triangles, e.g. 12
            // vertices give 10 triangles (0,1,2), (0,2,3) ... (0,10,11).
            int[] tris = new int[(points.Count - 2) * 3];
            int v = 0;
            for (int i = 0; i < (points.Count - 2) * 3; i += 3)
            {
                tris[i] = 0;
                tris[i + 1] = v + 1;
                tris[i + 2] = v + 2;
                v++;
            }

            mesh.triangles = tris;
            mesh.RecalculateBounds();
            mesh.Optimize();

            //Рисует луч тени
            line.SetVertexCount(verts.Length + 1);
            // The outline visits every vertex and then returns to vertex 0, so it uses one
            // position more than there are vertices (13 for 12) and closes the shape.
            for (int i = 0; i < verts.Length; i++)
            {
                line.SetPosition(i, verts[i]);
            }
            line.SetPosition(verts.Length, verts[0]);

            // With 12 vertices middle is 7, the first point right of the centre ray.
            int middle = (verts.Length / 2) + 1;

            Vector3 labelOffset = new Vector3(0, 0.5f, 0);

            // When that point is nearer than the tile, the label sits 90% of the way toward it,
            // which keeps the label inside a blocked shape. Otherwise it sits 90% of the way
            // toward the tile, taken at the origin's height.
            if (Vector3.SqrMagnitude(verts[0] - verts[middle]) < Vector3.SqrMagnitude(verts[0] - tile.transform.position))
            {
                MapManager.instance._RayCanvas.transform.position = Vector3.Lerp(verts[0], verts[middle], 0.9f);
            }
            else
            {
                MapManager.instance._RayCanvas.transform.position = Vector3.Lerp(verts[0], new Vector3(tile.transform.position.x, verts[0].y, tile.transform.position.z), 0.9f);
            }

            MapManager.instance._RayCanvas.transform.LookAt(TurnManager.instance.GetCurrPlayer().transform.position);
            // Zeroes the pitch from LookAt so the label stays upright while still facing the
            // player.
            MapManager.instance._RayCanvas.transform.localEulerAngles = new Vector3(0, MapManager.instance._RayCanvas.transform.localEulerAngles.y, MapManager.instance._RayCanvas.transform.localEulerAngles.z);

            TurnManager.instance.GetCurrPlayer().CalculateResultAttackChance(MapManager.instance.TileToIngameObject(tile));
            // The hit chance is a fraction shown as a rounded percentage, so 0.734 becomes 73%.
            MapManager.instance._RayCanvas.transform.GetChild(0).GetComponent<Text>().text = "" + Mathf.Round((TurnManager.instance.GetCurrPlayer().CalculateResultAttackChance(MapManager.instance.TileToIngameObject(tile)) * 100)) + "%";

            // Starts the flash; the preview is cleared about 2.1 s later unless Draw runs again
            // first.
            StartCoroutine("TimeClear");
        }
       

	}

    /// <summary>
    /// Чистит тень
    /// </summary>
    public void Clear()
    {
        // Does nothing until Init has set up a filter.
        if (filter == null) return;
        if (filter.mesh == null) return;

        filter.mesh.Clear();
        line.SetVertexCount(0);

        // Empties the hit-chance label as well as the mesh and line.
        MapManager.instance._RayCanvas.transform.GetChild(0).GetComponent<Text>().text = "";

        // Also ends a pending TimeClear, so it cannot fire over a later preview.
        this.StopAllCoroutines();
    }
   

}
