/*
 * A melee weapon that starts a short strike when Fire1 is pressed while it is active. During that
 * strike, trigger contact with an Enemy-tagged collider sends ApplyDamage and Point messages
 * upward and spawns Blood, while Level-tagged contact spawns Spark. The striking flag, set and
 * cleared by Stab, links input to collision handling. selectWeapon, deselectWeapon and the pause
 * methods control gunActive, which gates input.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent (typeof(GunDropper))]
[RequireComponent (typeof(GunPoser))]
public class RayGunMelee : MonoBehaviour {

	public string Name;
	public int Damage = 5;
	public float KickAmount = 0.5f;
	public RayGunAnimator animator;
	public bool gunActive;
	public GunPoser Poser;
	private bool striking;
	public GameObject Spark;
	public GameObject Blood;
	public GameObject Dirt;
	
	public virtual void Awake () {
		 Poser = transform.GetComponent(typeof(GunPoser)) as GunPoser;
		gameObject.AddComponent("AudioSource");
		gameObject.layer=3;
	}
	
	public virtual void Update () {
		if(gunActive){
			// Checking striking keeps a second Stab from starting while a strike window is still
			// open.
			if(!striking && Input.GetButtonDown("Fire1")){
				StartCoroutine(Stab());	
			}
				
		}
			
	}
	
	public virtual IEnumerator Stab (){
		striking=true;
		animator.Stab(2);
		// Hits count only during this 0.1 second window. OnTriggerStay can run on several physics
		// steps within it, so one stab may deal damage more than once.
		yield return new WaitForSeconds(0.1f);
		striking=false;
	}
	
	
	public virtual void OnTriggerStay (Collider other){
		if(other.collider.CompareTag("Enemy")){
			if(striking){
				other.collider.SendMessageUpwards("ApplyDamage",Damage, SendMessageOptions.DontRequireReceiver);
				other.collider.SendMessageUpwards("Point",Vector3.zero, SendMessageOptions.DontRequireReceiver);
				Instantiate(Blood, transform.position, transform.rotation);
			}
				
		}else if(other.collider.CompareTag("Level")){
			if(striking){
				
				Instantiate(Spark, transform.position, transform.rotation);
			}
		}
	}
	public virtual IEnumerator selectWeapon (){
		gunActive=false;
		Poser.enabled=true;
		Component[] Guns = GetComponentsInChildren(typeof(Renderer));
		// gunActive stays false during this delay, so no strike can start before the renderers
		// reappear.
		yield return new WaitForSeconds(0.2f);
		foreach (Renderer someGun in Guns){
			someGun.enabled=true;	
		}
		gunActive=true;
	}
	public virtual void deselectWeapon (){
		gunActive=false;
		Poser.enabled=false;
		Component[] Guns = GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer someGun in Guns){
			 someGun.enabled=false;
		}
	}
		
		 
	public virtual void Paused (){
		// This blocks new strikes but does not end one already running.
		gunActive=false;
	}
	
	public virtual void UnPause (){
		gunActive=true;
	}
	
	public virtual void Main (){
		
	}
}
