using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A clean engine with its own data folder for each test.
public abstract class GameTest : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Engine.Reset(data);
	}

	public virtual void Dispose()
	{
		Engine.Reset(data);
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
