// Stand-in for FMOD.Studio: an event instance keeps its state (playing, parameter values by index and
// by name) and writes a line when it starts, stops or a parameter changes value. No sound is played.
using System;
using System.Collections.Generic;

namespace FMOD.Studio {
	public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

	public class EventInstance {
		readonly string path;
		public bool playing;
		public readonly Dictionary<int, float> valuesByIndex = new Dictionary<int, float>();
		public readonly Dictionary<string, float> valuesByName = new Dictionary<string, float>();

		internal EventInstance (string path) { this.path = path; }

		public void start () {
			playing = true;
			Console.WriteLine("sound: " + path + " started");
		}

		public void stop (STOP_MODE mode) {
			if (!playing) return;
			playing = false;
			Console.WriteLine("sound: " + path + " stopped");
		}

		public void setParameterValueByIndex (int index, float value) { Set(valuesByIndex, index, index.ToString(), value); }

		public void getParameter (string name, out ParameterInstance instance) { instance = new ParameterInstance(this, name); }

		internal void Set<T> (Dictionary<T, float> values, T key, string label, float value) {
			if (values.TryGetValue(key, out float old) && old == value) return;
			values[key] = value;
			Console.WriteLine("sound: " + path + " parameter " + label + " = " + value);
		}
	}

	public class ParameterInstance {
		readonly EventInstance owner;
		readonly string name;
		internal ParameterInstance (EventInstance owner, string name) { this.owner = owner; this.name = name; }
		public void setValue (float value) { owner.Set(owner.valuesByName, name, name, value); }
	}
}
