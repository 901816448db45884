/*
 * Plays the gun's named animation clips, each only if that clip exists. Reload also switches off
 * the GunBobber for the clip's duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RayGunAnimator : MonoBehaviour
{
	public GunBobber gunBobber;

	public virtual void Start()
	{
		// Reload depends on this lookup by type name.
		gunBobber = (GunBobber) GetComponent ( "GunBobber" );
	}

	public virtual void Stab( float speed )
	{
		if (animation.GetClip( "stab" ) ) {
			// Scales playback rate, so a speed of 2 halves the stab's duration.
			animation["stab"].speed = speed;		
			animation.Play( "stab" );
		}
	}

	public virtual void Shoot()
	{
		if (animation.GetClip( "shoot" ) ) animation.Play( "shoot" );
	}

	public virtual IEnumerator Reload()
	{
		if ( animation.GetClip ( "reload" ) ) {
			gunBobber.enabled = false;
			animation.Play ( "reload" );
			// The gun bobber stays off for the clip's length and is turned back on after that
			// wait.
			yield return new WaitForSeconds ( animation[ "reload" ].length );
			gunBobber.enabled = true;
		}
	}

	public virtual void Unholster()
	{
		if (animation.GetClip( "unholster" ) ) animation.Play( "unholster" );
	}

}
