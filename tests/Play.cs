using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in scene is one per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on an empty scene and keeps what the game writes.</summary>
public abstract class Play : IDisposable {
	protected const float Step = 0.1f;
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected Play () {
		Console.SetOut(output);
		Player.Clear();
	}

	public void Dispose () { Console.SetOut(console); }

	/// <summary>The keys are down in the first frame only.</summary>
	protected static void Run (float seconds, params KeyCode[] keys) {
		Player.Frame(Step, keys);
		for (float t = Step; t < seconds - 0.001f; t += Step) Player.Frame(Step);
	}

	protected static void RunUntil (Func<bool> done) {
		for (int i = 0; i < 1000 && !done(); i++) Player.Frame(Step);
		Assert.True(done());
	}
}
