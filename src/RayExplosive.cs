/*
 * A thrown charge that detonates by Mode. Timed modes explode `timer` seconds after Start. Impact
 * charges explode on their first non-Player collision, or after `timeCap` seconds. Proximity mines
 * explode when an Enemy-tagged trigger enters them, and remote mines explode while Fire3 is held.
 * Every mode also explodes on entering an Explosion-tagged trigger. Explode spawns the blast or
 * smoke and then destroys the object through Kill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RayExplosive : MonoBehaviour
{
	public nadeType Mode = nadeType.frag;
	public bool Gravity = true;
	public bool sticky;
	public bool Force;
	public int Speed = 50;
	public int timeCap = 10;
	public float timer = 3f;
	public AudioClip hitSound;
	public GameObject Explosion;
	public GameObject Smoke;

	public virtual IEnumerator Start()
	{
		// This AudioSource is the one OnTriggerEnter plays hitSound through.
		gameObject.AddComponent(typeof(AudioSource));
		// Mines and impact charges skip the fuse; impact charges fall through to start the TimeCap
		// fallback instead.
		if ( Mode != nadeType.proxMine && Mode != nadeType.remoteMine && Mode != nadeType.Impact ) {
			yield return new WaitForSeconds ( timer );
			Explode (); 
		}
		if (Mode == nadeType.Impact) StartCoroutine(TimeCap());
	}

	public virtual void Update()
	{
		// Each remote mine polls the same button, so holding Fire3 detonates all of them together.
		if (Input.GetButton("Fire3") && Mode == nadeType.remoteMine ) Explode ();
		// Force pushes the charge along its own forward axis at Speed units per second, with
		// rotation frozen so that direction stays fixed.
		if (Force) { 
			rigidbody.freezeRotation = true;
			transform.Translate ( Vector3.forward * Speed * Time.deltaTime );
		}
		if (!Gravity) transform.rigidbody.useGravity = false;
	}

	public virtual void Explode()
	{
		// A smoke charge with no Smoke prefab spawns nothing but is still destroyed.
		if ( Mode != nadeType.smoke ) {
			Instantiate ( Explosion, transform.position, transform.rotation );
		}
		if ( Mode == nadeType.smoke && Smoke ) {	
			// Each of the ten puffs spawns at its own random offset of up to 1 unit around the
			// charge, above it in y.
			for (int i=0; i<10; i++){
				Vector3 pos = transform.position + new Vector3 ( UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(-1f, 1f) );
				Instantiate ( Smoke, pos, transform.rotation );
			}
		}
		Kill ();
	}
	
	public virtual void OnTriggerEnter ( Collider other )
	{
		if ( other.gameObject.tag == "Explosion" ) Explode ();
		// Only proximity mines react to Enemy triggers; every other mode instead plays hitSound on
		// each trigger entry.
		if ( Mode == nadeType.proxMine ) {
			if ( other.gameObject.tag == "Enemy" ) Explode ();
		} else audio.PlayOneShot(hitSound);
	}

	public virtual void OnCollisionStay( Collision collision )
	{
		// A sticky charge is pinned to the first contact point and parented to the hit object so
		// it moves with it. Player, Explosion and Level objects are excluded.
		if ( collision.gameObject.tag != "Explosion" 
			 && collision.gameObject.tag != "Player"
			 && sticky
			 && collision.transform.tag != "Level" ) { 
			transform.position = collision.contacts[0].point; 
			transform.parent = collision.transform; 
			transform.rigidbody.velocity = Vector3.zero; 
			transform.rigidbody.freezeRotation = true; 
			transform.rigidbody.useGravity = false; 
			// Ignoring further contact with the host stops the charge from being re-pinned by
			// later collision events.
			Physics.IgnoreCollision(transform.collider, collision.transform.collider);
		}	
	}

	public virtual void OnCollisionEnter ( Collision collision )
	{
		if ( collision.gameObject.tag != "Player" && Mode == nadeType.Impact ) Explode ();
	}

	public virtual void Kill()
	{
		Destroy(gameObject);
	}

	public virtual IEnumerator TimeCap()
	{
		yield return new WaitForSeconds ( timeCap );
		Explode();
	}
	

}
