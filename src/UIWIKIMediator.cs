/*
 * Strange IoC mediator for the WIKI screen: registering it calls the injected UIWIKIView's
 * LoadView, and removing it calls RemoveView. PreRegister and the back-button hook are left empty.
 */
using System;

using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;

using Object = UnityEngine.Object;

//Мидиатор, в котором  расположена ссылка на  view
public class UIWIKIMediator : BaseMediator {

    [Inject]
    public UIWIKIView view { get; set; }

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
