/*
 * Adds "Parallel World" points through MenuView.UpdateParalelWorldPoints, first flying a ball
 * effect from the user bar's ActionsPointsPlayer element to the button. The point count comes from
 * the event data. The update is the callback run at the end of the coroutine started on
 * CoroutineExecutor, so it happens only once the ball arrives, or at once when the button is
 * inactive.
 */
using System.Collections;
using strange.extensions.command.impl;
using UnityEngine;

/// <summary>
/// Добавляет очки "Параллельного мира", показывая полёт шарика к кнопке
/// </summary>
public class ParalelWorldAddpointsCommand : BaseCommand
{
    private MenuView menuView;

    public override void Execute()
    {
        AddPoints();
    }

    public void AddPoints()
    {
        // With no event data, 0 points are added; otherwise the data must box an int for the cast
        // to succeed.
        int points = 0;

        if (eventData.data != null)
        {
            points = (int) eventData.data;
        }

        if (MenuView.instance != null)
        {
            menuView = MenuView.instance;
        }
        else
        {
            Log.Error("MenuView.instance == null");
        }

        CoroutineExecutor.instance.Execute((vfx(() =>
        {
            menuView.UpdateParalelWorldPoints(points);
        })));
    }

    private IEnumerator vfx(System.Action action)
    {
        // When the button is inactive, the points are applied immediately and no effect is
        // spawned.
        if (!menuView.ParalelWorldButton.IsActive())
        {
            if (action != null) action();
            yield break;
        }

        GameObject vfx = Object.Instantiate(Resources.Load("Prefabs/VFX/AddParalelWorldBall")) as GameObject;
        // The ball is zeroed under ActionsPointsPlayer to start on that element, then reparented
        // to the main canvas. SetParent keeps the world position by default, so the ball stays in
        // place while its localPosition is now in canvas space.
        vfx.transform.SetParent(menuView.UserBar.transform.FindChild("ActionsPointsPlayer"));
        vfx.transform.localPosition = Vector3.zero;
        vfx.transform.SetParent(menuView.MainCanvas.transform);

        yield return new WaitForSeconds(0.4f);

        // The start distance is measured once, after the 0.4 s pause, and sets the threshold for
        // the curved path.
        float distanceStart = Vector3.Distance(vfx.transform.localPosition, menuView.ParalelWorldButton.transform.localPosition);
        Vector3 startPos = vfx.transform.localPosition;
        // The loop stops within 0.5 units (0.25 squared). Each frame covers a Time.deltaTime*10
        // fraction of the remaining distance, about a sixth at 60 fps.
        while (Vector3.SqrMagnitude(vfx.transform.localPosition - menuView.ParalelWorldButton.transform.localPosition) > 0.25f)
        {
            // Only the horizontal gap to the button is tested. While it exceeds half the start
            // distance, the ball is also pushed 20 units along x. Once the gap is at most half, it
            // is also at most start/1.3, so the ball lerps straight in. For example, with a start
            // distance of 400, the push lasts while the x gap is over 200.
            if (
                Vector3.SqrMagnitude(new Vector3(menuView.ParalelWorldButton.transform.localPosition.x, vfx.transform.localPosition.y, vfx.transform.localPosition.z) - menuView.ParalelWorldButton.transform.localPosition) >
                (distanceStart / 2f) * (distanceStart / 2f))
            {
                vfx.transform.localPosition =
                    Vector3.Lerp(vfx.transform.localPosition, menuView.ParalelWorldButton.transform.localPosition, Time.deltaTime*10) +
                    new Vector3(20f, 0f, 0f);
            }
            else if (
                Vector3.SqrMagnitude(new Vector3(menuView.ParalelWorldButton.transform.localPosition.x, vfx.transform.localPosition.y, vfx.transform.localPosition.z) - menuView.ParalelWorldButton.transform.localPosition) >
                (distanceStart / 1.3f) * (distanceStart / 1.3f))
            {
                vfx.transform.localPosition =
                    Vector3.Lerp(vfx.transform.localPosition, menuView.ParalelWorldButton.transform.localPosition, Time.deltaTime*10) -
                    new Vector3(20f, 0f, 0f);
            }
            else
            {
                vfx.transform.localPosition =
                    Vector3.Lerp(vfx.transform.localPosition, menuView.ParalelWorldButton.transform.localPosition, Time.deltaTime*10);
            }

            yield return null;
        }

        // The ball is destroyed 0.1 s later, and the points are applied right away.
        Object.Destroy(vfx, 0.1f);
        if (action != null) action();
        yield return null;
    }
}
