/*
 * Strange IoC mediator for the victory window: registering it calls UIVictoryView.LoadView,
 * removing it calls RemoveView, and the pre-register and back-button hooks do nothing.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;


//Мидиатор, в котором  расположена ссылка на  view
public class UIVictoryMediator : BaseMediator
{
    [Inject]
    public UIVictoryView view { get; set; }

	public override void PreRegister(){
		
	}
	
	public override void OnRegister(){
		view.LoadView();
	}
	
	public override void OnRemove()
	{
		view.RemoveView();
	}
	
	public override void onAppBackButton()
	{
		
	}
}
