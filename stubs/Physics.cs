// Stand-in for Unity (not the engine): rigidbodies, sphere colliders, the raycast and the contacts
// that raise the trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity = true;
		public bool freezeRotation;
		public float mass = 1;
		
		public void AddForce (Vector3 force) {
			velocity = velocity + force * (Time.deltaTime / mass);
		}
		
		public void AddForceAtPosition (Vector3 force, Vector3 position) {
			AddForce(force);
		}
	}
	
	public class Collider : Component {
		public bool isTrigger;
	}
	
	// Host: the one shape that the stand-in knows.
	public class SphereCollider : Collider {
		public float radius = 0.5f;
	}
	
	public struct ContactPoint {
		public Vector3 point;
	}
	
	public class Collision {
		public GameObject gameObject;
		public ContactPoint[] contacts;
		
		public Transform transform { get { return gameObject.transform; } }
	}
	
	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
		
		public Rigidbody rigidbody { get { return collider.rigidbody; } }
	}
	
	public static class Physics {
		static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		
		static SphereCollider[] Spheres () {
			return Object.FindObjectsOfType(typeof(SphereCollider)).Cast<SphereCollider>().ToArray();
		}
		
		// The nearest non-trigger sphere that the ray enters in front of the origin.
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float nearest = maxDistance;
			foreach (SphereCollider sphere in Spheres()) {
				Vector3 o = origin - sphere.transform.position;
				float b = Vector3.Dot(o, d);
				float disc = b * b - Vector3.Dot(o, o) + sphere.radius * sphere.radius;
				float t = -b - (float)Math.Sqrt(disc);
				if (sphere.isTrigger || disc < 0 || t < 0 || t > nearest)
					continue;
				nearest = t;
				hitInfo.point = origin + d * t;
				hitInfo.normal = (hitInfo.point - sphere.transform.position).normalized;
				hitInfo.collider = sphere;
			}
			return hitInfo.collider != null;
		}
		
		public static void IgnoreCollision (Collider collider1, Collider collider2) {
			ignored.Add((collider1, collider2));
			ignored.Add((collider2, collider1));
		}
		
		// One physics step: velocity moves each rigidbody, then overlapping spheres, one of them
		// with a rigidbody, raise Enter on their first step together and Stay on every step.
		internal static void Step () {
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody))) {
				if (body.useGravity)
					body.velocity = body.velocity + new Vector3(0, -9.81f, 0) * Time.deltaTime;
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			}
			SphereCollider[] spheres = Spheres();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < spheres.Length; i++)
				for (int j = i + 1; j < spheres.Length; j++) {
					SphereCollider a = spheres[i], b = spheres[j];
					Vector3 ab = b.transform.position - a.transform.position;
					if ((!a.rigidbody && !b.rigidbody) || ignored.Contains((a, b)) || ab.magnitude > a.radius + b.radius)
						continue;
					now.Add((a, b));
					bool enter = !touching.Contains((a, b));
					bool trigger = a.isTrigger || b.isTrigger;
					string kind = trigger ? "OnTrigger" : "OnCollision";
					if (enter)
						Touch(a, b, kind + "Enter", trigger);
					Touch(a, b, kind + "Stay", trigger);
				}
			touching = now;
		}
		
		// Sends the message to both colliders' objects, each with the other collider, or with a
		// Collision whose contact lies on the other sphere's surface.
		static void Touch (SphereCollider a, SphereCollider b, string message, bool trigger) {
			a.SendMessage(message, trigger ? b : (object)Contact(a, b), SendMessageOptions.DontRequireReceiver);
			b.SendMessage(message, trigger ? a : (object)Contact(b, a), SendMessageOptions.DontRequireReceiver);
		}
		
		static Collision Contact (SphereCollider self, SphereCollider other) {
			Vector3 point = other.transform.position + (self.transform.position - other.transform.position).normalized * other.radius;
			return new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = point } } };
		}
	}
}
