/*
 * Reads an UpdateOptionsScreenModel from the payload, destroys its screen object if one is set,
 * then calls its hide callback if one is set. A missing or different payload does nothing.
 */
using UnityEngine;

public class UIHideUpdateOptionsScreen : BaseCommand
{
    public override void Execute()
    {
        UpdateOptionsScreenModel model = eventData.data as UpdateOptionsScreenModel;

        if (model == null)
        {
            return;
        }

        if(model.screenGO != null)
            Object.Destroy(model.screenGO);

        if (model.callBackHideScreen != null)
        {
            model.callBackHideScreen();
        }
    }
}
