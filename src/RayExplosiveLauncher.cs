/*
 * A throwing launcher. Holding Fire1 charges Power, and releasing it spawns the selected explosive
 * prefab at ThrowPos with that speed. Each slot's stock is tracked in counts. The X key cycles
 * slots, selectWeapon and deselectWeapon show or hide the launcher, and OnGUI draws its state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RayExplosiveLauncher : MonoBehaviour
{
	public Rigidbody[] explosive;
	int selected;
	/// <summary>
	/// Indexed by the same slot as explosive, so both arrays need the same length.
	/// </summary>
	public int[] counts;
	int count;
	public bool neverEmpty;
	public float ThrowRate = 0.5f;
	public float Speed;
	public float MinSpeed = 5;
	public Transform ThrowPos;
	float Power;
	bool gunActive = true;
	bool throwing;
	public GunPoser Poser;

	public virtual void Awake()
	{
		Poser = (GunPoser) GetComponent ( typeof(GunPoser) );
		// The launcher starts hidden and ignores input until selectWeapon runs. This needs a
		// GunPoser on the same object.
		deselectWeapon ();
		Power = MinSpeed;
		count = counts[selected];
	}

	public virtual void Update()
	{
		// count mirrors the selected slot every frame; Fire checks it and OnGUI shows it.
		count = counts[selected];
		if ( gunActive ) {
			if ( Input.GetButton("Fire1") ) {
				// Power rises by 5×MinSpeed per second. With MinSpeed 5 and Speed 20, it climbs
				// 5→20 in about 0.6 s, and may overshoot by one frame's step.
				if  ( !throwing && !(Power >= Speed) ) Power += MinSpeed * Time.deltaTime * 5;
			}
			else if (Input.GetButtonUp("Fire1") && !throwing) StartCoroutine(Fire(Power));
			if (Input.GetKeyDown("x")) {
				// Wraps around: with three slots, 0→1→2→0.
				if ( selected+1 <= explosive.Length-1 )	selected++;
				else if ( selected+1 > explosive.Length-1 )selected = 0;
			}
		}
	}

	public virtual IEnumerator Fire( float power )
	{
		if (count > 0) {
			// The slot is captured so the decrement hits the thrown slot even if the player
			// switches during the wait.
			int slot = selected;
			throwing = true;
			Vector3 pos = ThrowPos.transform.position + new Vector3 (0, 0, 0.01f);
			Rigidbody release = ( Rigidbody ) Instantiate(explosive[selected], pos, ThrowPos.transform.rotation);
			release.velocity = transform.forward * Power;
			// Stock drops only after the ThrowRate wait, and `throwing` blocks another throw until
			// then.
			yield return new WaitForSeconds(ThrowRate);
			if ( !neverEmpty )counts[slot] = counts[slot] - 1;
		}
		// Power resets even when the slot was empty and nothing was thrown.
		Power = MinSpeed;
		throwing = false;
	}

	public virtual IEnumerator selectWeapon()
	{
		gunActive = true;
		Poser.enabled = true;
		// Input is live at once, but the renderers reappear only after 0.2 s.
		yield return new WaitForSeconds(0.2f);
		Component[] Guns = GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer someGun in Guns) someGun.enabled = true;
		gunActive = true;
	}

	public virtual void deselectWeapon()
	{
		gunActive = false;
		Poser.enabled = false;
		Component[] Guns = GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer someGun in Guns) someGun.enabled = false;
	}

	public virtual void Paused()
	{
		gunActive = false;
	}

	public virtual void UnPause()
	{
		gunActive = true;
	}

	public virtual void OnGUI()
	{
		GUI.skin = ViralGuiSkin.globalSkin;
		if ( gunActive ) {
			// The power bar is Power×2 pixels wide.
			GUI.Box(new Rect(Screen.width - 150, Screen.height - 60, Power*2, 20), new GUIContent(""));
			GUI.Box(new Rect(Screen.width - 190, Screen.height - 60, 30, 20), new GUIContent("" + (selected+1)));
			GUI.Box(new Rect(50, Screen.height - 30, 100, 20), new GUIContent(explosive[selected].name));
		}
		// Count is drawn even while the launcher is inactive.
		GUI.Box(new Rect(Screen.width-190, Screen.height - 24.5f, 100, 20), new GUIContent("Count:   " + count ));
	}
}
