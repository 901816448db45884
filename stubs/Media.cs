// Stand-in for Unity (not the engine): renderers, lights, the camera, sound and animation, with no
// picture and no sound; each keeps the state that the scripts and the host read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Renderer : Behaviour {
	}
	
	public class Light : Behaviour {
	}
	
	public class Camera : Behaviour {
		public static Camera main {
			get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}
	}
	
	public class AudioClip : Object {
		public float length; // Host: seconds
	}
	
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public AudioClip played; // Host: the clip last started, by Play or PlayOneShot
		float end;
		
		public bool isPlaying { get { return Time.time < end; } }
		
		public void Play () {
			played = clip;
			end = Time.time + (clip ? clip.length : 0);
		}
		
		public void PlayOneShot (AudioClip clip) {
			played = clip;
		}
	}
	
	public class AnimationClip : Object {
		public float length; // Host: seconds
	}
	
	public class AnimationState {
		internal AnimationClip clip;
		internal float start;
		
		public bool enabled; // Host: set by Play, cleared when another clip plays
		public float speed = 1;
		
		public float length { get { return clip.length; } }
		
		// The playhead: 0 when Play starts the clip, then it runs at speed.
		public float time { get { return enabled ? (Time.time - start) * speed : 0; } }
	}
	
	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		
		public AnimationState this[string name] { get { return states.GetValueOrDefault(name); } }
		
		public AnimationClip GetClip (string name) {
			return this[name] == null ? null : this[name].clip;
		}
		
		public void Play (string animation) {
			foreach (AnimationState state in states.Values)
				state.enabled = false;
			this[animation].enabled = true;
			this[animation].start = Time.time;
		}
		
		// Host: the clips that a level gives the model.
		public void AddClip (AnimationClip clip, string newName) {
			states[newName] = new AnimationState { clip = clip };
		}
	}
}
