/*
 * Holds a last-in-first-out stack of screen events, which the constructor creates empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenMapModel  {

	public Stack<EventGlobal> screenMapStack;

	public ScreenMapModel(){
		screenMapStack = new Stack<EventGlobal>();
	
	}

}
