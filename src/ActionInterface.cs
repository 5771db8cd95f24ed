using UnityEngine;
using System.Collections;

/// <summary>
/// This interface describes the perform for action that currently implemented
/// </summary>
interface ActionInterface
{ 
	/// <summary>
	/// Performs action
	/// </summary>
	IEnumerator perform();

}
