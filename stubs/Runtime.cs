// Stand-in for Unity (not the engine): input, time, the HUD's GUI, and the attributes and types
// that the scripts name.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	// Buttons and keys are held by name for a frame (PlayerLoop.Step); Down and Up compare that
	// frame with the last.
	public static class Input {
		static HashSet<string> last = new HashSet<string>(), now = new HashSet<string>();
		
		internal static void Hold (string[] names) {
			last = now;
			now = new HashSet<string>(names);
		}
		
		public static bool GetButton (string buttonName) {
			return now.Contains(buttonName);
		}
		
		public static bool GetButtonDown (string buttonName) {
			return now.Contains(buttonName) && !last.Contains(buttonName);
		}
		
		public static bool GetButtonUp (string buttonName) {
			return last.Contains(buttonName) && !now.Contains(buttonName);
		}
		
		public static bool GetKeyDown (string name) {
			return GetButtonDown(name);
		}
	}
	
	public static class Time {
		public static readonly float deltaTime = 1f / 60;
		
		public static int frameCount { get; internal set; }
		
		// The clock that WaitForSeconds reads.
		internal static float time { get { return frameCount * deltaTime; } }
	}
	
	public static class Screen {
		public static readonly int width = 800, height = 600;
	}
	
	public class GUISkin : Object {
	}
	
	public class GUIContent {
		public string text;
		
		public GUIContent (string text) {
			this.text = text;
		}
	}
	
	public struct Rect {
		public float x, y, width, height;
		
		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
	
	public static class GUI {
		public static GUISkin skin; // null draws with the default skin
		public static List<(Rect, GUIContent)> boxes = new List<(Rect, GUIContent)>(); // Host: the last OnGUI pass
		
		public static void Box (Rect position, GUIContent content) {
			boxes.Add((position, content));
		}
	}
	
	public class WaitForSeconds {
		internal float seconds;
		
		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}
	
	public enum SendMessageOptions {
		DontRequireReceiver
	}
	
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}
	
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal Type type;
		
		public RequireComponent (Type requiredComponent) {
			type = requiredComponent;
		}
	}
}
