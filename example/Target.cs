// The enemy's receiver in the example's level: adds up what the weapons send it.
using UnityEngine;

public class Target : MonoBehaviour {
	public int damage;
	public int points;
	
	public void ApplyDamage (int amount) {
		damage += amount;
	}
	
	public void Point (Vector3 at) {
		points++;
	}
}
