/*
 * Instantiates the update-options screen prefab and stores the instance in the
 * UpdateOptionsScreenModel carried by the event. It keeps the command retained for half a second
 * through the injected coroutine executor.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.injector;

public class UIShowUpdateOptionsScreen : BaseCommand
{
	[Inject]
	public IExecutor coroutineExecutor{ get; private set;}
	#region implemented abstract members of BaseCommand

	public override void Execute ()
	{
		var model = this.eventData.data as UpdateOptionsScreenModel;
		if(model == null)
			return;
		var screenGO = Resources.Load<GameObject>("prefabs/ui/UIUpdateOptionScreen");
		if(screenGO != null)
		{
			// Retained here and released by Wait 0.5 s later, so the command does not complete
			// synchronously.
			this.Retain();
			var tempGO = Instantiate(screenGO, Vector3.zero, Quaternion.identity) as GameObject;
			model.screenGO = tempGO;
			this.coroutineExecutor.Execute(Wait());
		}
	}

	#endregion
	IEnumerator Wait()
	{
		yield return new WaitForSeconds(0.5f);
		this.Release();
	}
}
