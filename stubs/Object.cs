// Stand-in for Unity (not the engine): Object, Component, Behaviour and MonoBehaviour, with the
// members that the weapon scripts call.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		
		public virtual string name { get; set; }
		
		public static implicit operator bool (Object exists) {
			return exists != null && !exists.destroyed;
		}
		
		// A copy of a GameObject, or of a component's GameObject returning the same component of
		// the copy. The copy is an active root.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			Component component = original as Component;
			GameObject source = component == null ? (GameObject)original : component.gameObject;
			GameObject copy = source.Copy(null);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.SetActive(true);
			return component == null ? copy : copy.components[source.components.IndexOf(component)];
		}
		
		public static void Destroy (Object obj) {
			PlayerLoop.doomed.Add(obj);
		}
		
		// Host: the active objects of that type in the scene.
		public static Object[] FindObjectsOfType (Type type) {
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		}
	}
	
	public class Component : Object {
		public GameObject gameObject;
		
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } }
		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }
		public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
		public AudioSource audio { get { return GetComponent(typeof(AudioSource)) as AudioSource; } }
		public Animation animation { get { return GetComponent(typeof(Animation)) as Animation; } }
		public Light light { get { return GetComponent(typeof(Light)) as Light; } }
		
		public bool CompareTag (string tag) {
			return gameObject.tag == tag;
		}
		
		public Component GetComponent (Type type) {
			return gameObject.GetComponent(type);
		}
		
		public Component GetComponent (string type) {
			return gameObject.GetComponent(type);
		}
		
		/// <summary>
		/// Inactive children are searched too, unlike Unity's default, which skips them.
		/// </summary>
		public Component[] GetComponentsInChildren (Type type) {
			return gameObject.components.Where(type.IsInstanceOfType)
				.Concat(transform.children.SelectMany(child => child.GetComponentsInChildren(type))).ToArray();
		}
		
		/// <summary>
		/// options is ignored, so a message that no behaviour takes passes silently, where Unity
		/// logs an error under RequireReceiver.
		/// </summary>
		public void SendMessage (string methodName, object value, SendMessageOptions options) {
			foreach (MonoBehaviour receiver in gameObject.components.OfType<MonoBehaviour>().ToArray())
				PlayerLoop.Call(receiver, methodName, value);
		}
		
		public void SendMessageUpwards (string methodName, object value, SendMessageOptions options) {
			for (Transform t = transform; t != null; t = t.parent)
				t.SendMessage(methodName, value, options);
		}
		
		internal virtual Component Copy (GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}
	
	public class Behaviour : Component {
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		
		public void StartCoroutine (IEnumerator routine) {
			PlayerLoop.Run(this, routine);
		}
		
		internal override Component Copy (GameObject owner) {
			MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
			copy.awoken = copy.started = false;
			return copy;
		}
	}
}
