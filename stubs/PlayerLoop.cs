// Stand-in for Unity (not the engine): the player loop, which steps one frame a call, with its
// coroutines and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class PlayerLoop {
		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float until;
			public int frame;
		}
		
		static List<Routine> routines = new List<Routine>();
		internal static List<Object> doomed = new List<Object>();
		
		// Host: one frame, with these buttons and keys held in it.
		public static void Step (params string[] held) {
			Input.Hold(held);
			Time.frameCount++;
			foreach (MonoBehaviour behaviour in Live())
				if (behaviour.awoken && !behaviour.started && behaviour.enabled) {
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			Physics.Step();
			Send("Update");
			foreach (Routine routine in routines.ToArray())
				if (!routine.owner)
					routines.Remove(routine);
				else if (routine.frame < Time.frameCount && Time.time + 1e-4f >= routine.until) {
					routines.Remove(routine);
					Run(routine.owner, routine.body);
				}
			Send("LateUpdate");
			GUI.boxes.Clear();
			Send("OnGUI");
			foreach (GameObject obj in doomed)
				obj.Remove();
			doomed.Clear();
		}
		
		// Host: a new level. The scene, its coroutines and the buttons start empty.
		public static void Clear () {
			foreach (GameObject obj in GameObject.all.ToArray())
				obj.Remove();
			routines.Clear();
			Input.Hold(new string[0]);
			Input.Hold(new string[0]);
		}
		
		static List<MonoBehaviour> Live () {
			return Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().ToList();
		}
		
		static void Send (string message) {
			foreach (MonoBehaviour behaviour in Live())
				if (behaviour.started && behaviour.enabled)
					Call(behaviour, message, null);
		}
		
		// Runs the coroutine to its next yield, and keeps it until its wait is over.
		internal static void Run (MonoBehaviour owner, IEnumerator body) {
			if (body.MoveNext()) {
				WaitForSeconds wait = body.Current as WaitForSeconds;
				routines.Add(new Routine { owner = owner, body = body, until = Time.time + (wait == null ? 0 : wait.seconds), frame = Time.frameCount });
			}
		}
		
		// Calls the behaviour's method of that name, if it has one, with the value where it takes
		// one; a method that returns IEnumerator runs as a coroutine.
		internal static void Call (MonoBehaviour behaviour, string name, object value) {
			MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method == null)
				return;
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			IEnumerator routine = method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
			if (routine != null)
				behaviour.StartCoroutine(routine);
		}
	}
}
