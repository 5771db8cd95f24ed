using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A clean engine with its own data folder for each test; the game's output is kept in `output`.
public abstract class GameTest : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Engine.Reset(data);
		// Statics that outlive Engine.Reset: the start reads and fills them.
		SaveLoadDelete._user = new User();
		CharacterBuildModel.instance = null;
		RatingModel.instance = null;
		Prime31.IAP.TestSetPurchaseSucceeds(false);
		Console.SetOut(output);
	}

	public virtual void Dispose()
	{
		Console.SetOut(console);
		Engine.Reset(data);
		try { Directory.Delete(data, true); } catch (IOException) { }
	}

	protected static GameObject Find(string path)
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no active object at " + path);
		return go;
	}

	protected static string TextAt(string path)
	{
		return Assert.Single(Find(path).GetComponents<Text>()).text;
	}

	/// A level object with a box collider, tagged and named as the game looks for it.
	protected static GameObject Box(string tag, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	protected static void Click(string path)
	{
		Assert.Single(Find(path).GetComponents<Button>());
		Program.Command("click " + path);
	}
}
