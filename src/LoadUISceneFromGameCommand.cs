/*
 * Loads the mainEmpty scene asynchronously. After one end-of-frame wait, it dispatches the
 * EventGlobal given as this command's payload and releases the retained command.
 */
using UnityEngine;
using strange.extensions.command.impl;
using System.Collections;

public class LoadUISceneFromGameCommand : BaseCommand
{
	private AsyncOperation async;
	private EventGlobal eventToUse;
	
    public override void Execute()
    {
		Retain();
		// The payload is unboxed as int, so it must box an int or an int-backed EventGlobal; other
		// types throw.
		eventToUse = (EventGlobal)((int)eventData.data);
        CoroutineExecutor.instance.Execute(loadLevel());        
    }

    IEnumerator loadLevel()
    {
		async = Application.LoadLevelAsync("mainEmpty");	
		
		async.allowSceneActivation = false;
		async.priority = 4;
		async.allowSceneActivation = true;
		while (async.progress < 0.99f)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		yield return new WaitForEndOfFrame();
		dispatcher.Dispatch(eventToUse);
		
		Release();
    }
}
