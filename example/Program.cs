using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: loads the main scene and runs it at about 60 frames a second, with the keys read from
/// the terminal. What the player sees is the stand-ins' output lines. Ctrl+C quits.
/// </summary>
public static class Program {
	public static void Main () {
		MainScene.Load();
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0;
		while (true) {
			List<KeyCode> keys = new List<KeyCode>();
			while (!Console.IsInputRedirected && Console.KeyAvailable) {
				ConsoleKey key = Console.ReadKey(true).Key;
				if (key == ConsoleKey.Spacebar) {
					keys.Add(KeyCode.Space);
				} else if (Enum.IsDefined(key) && Enum.TryParse(key.ToString(), out KeyCode code)) {
					keys.Add(code);
				}
			}
			double now = clock.Elapsed.TotalSeconds;
			Player.Frame((float)(now - last), keys.ToArray());
			last = now;
			Thread.Sleep(16);
		}
	}
}
