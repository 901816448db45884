// Stand-in for Unity (not the engine): GameObject and Transform, the scene's objects and their
// hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		
		public Transform transform;
		public string tag = "Untagged";
		public int layer;
		
		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			all.Add(this);
		}
		
		public GameObject gameObject { get { return this; } }
		public Collider collider { get { return GetComponent(typeof(Collider)) as Collider; } }
		
		internal bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag (string tag) {
			return all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}
		
		public Component GetComponent (Type type) {
			return components.FirstOrDefault(type.IsInstanceOfType);
		}
		
		public Component GetComponent (string type) {
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}
		
		public Component AddComponent (Type componentType) {
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(require.type) == null)
					AddComponent(require.type);
			Component component = (Component)Activator.CreateInstance(componentType);
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy)
				Wake();
			return component;
		}
		
		public Component AddComponent (string className) {
			return AddComponent(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.Name == className && typeof(Component).IsAssignableFrom(t)));
		}
		
		// Host: adds a component as a level would hold it.
		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}
		
		// Host: Awake runs on the behaviours that become active for the first time.
		public void SetActive (bool value) {
			// Only Awake is sent here: no OnEnable on activating and no OnDisable on deactivating,
			// unlike Unity, which sends both.
			active = value;
			if (activeInHierarchy)
				Wake();
		}
		
		void Wake () {
			foreach (MonoBehaviour behaviour in transform.GetComponentsInChildren(typeof(MonoBehaviour)))
				if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy) {
					behaviour.awoken = true;
					PlayerLoop.Call(behaviour, "Awake", null);
				}
		}
		
		internal GameObject Copy (Transform parent) {
			GameObject copy = new GameObject(name) { tag = tag, layer = layer, active = parent != null && active };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (Component component in components.Skip(1))
				copy.components.Add(component.Copy(copy));
			foreach (Transform child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
		
		// Leaves the scene with its children: their components are destroyed, so their
		// coroutines stop.
		internal void Remove () {
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.Remove();
			transform.parent = null;
			foreach (Component component in components)
				component.destroyed = true;
			destroyed = true;
			all.Remove(this);
		}
	}
	
	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		Transform holder;
		
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		
		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get { return holder; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (holder != null)
					holder.children.Remove(this);
				holder = value;
				if (holder != null)
					holder.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		
		public Vector3 position {
			get { return holder == null ? localPosition : holder.position + holder.rotation * localPosition; }
			set { localPosition = holder == null ? value : Quaternion.Inverse(holder.rotation) * (value - holder.position); }
		}
		
		public Quaternion rotation {
			get { return holder == null ? localRotation : holder.rotation * localRotation; }
			set { localRotation = holder == null ? value : Quaternion.Inverse(holder.rotation) * value; }
		}
		
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		
		public void Translate (Vector3 translation) {
			position = position + rotation * translation;
		}
		
		public Vector3 TransformDirection (Vector3 direction) {
			return rotation * direction;
		}
	}
}
