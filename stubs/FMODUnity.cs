// Stand-in for FMODUnity: no sound is played; a one-shot writes "sound: <event>" to the console.
using System;
using UnityEngine;

namespace FMODUnity {
	public class EventRefAttribute : Attribute { }

	public static class RuntimeManager {
		public static void PlayOneShot (string path, Vector3 position) { Console.WriteLine("sound: " + path); }
		public static FMOD.Studio.EventInstance CreateInstance (string path) => new FMOD.Studio.EventInstance(path);
	}
}
