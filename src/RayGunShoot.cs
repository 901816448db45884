/*
 * Drives a ray-cast gun. Update reads input each frame and, depending on the selected fire mode,
 * starts Fire, Burst, Reload and CoolDown coroutines; these share the shooting, reloading and
 * recoil flags that Update reads on later frames to gate input, grow spread and tilt the camera.
 * Fire casts a ray along a randomised camera direction, applies damage, force, holes and effects,
 * and takes rounds from clipcount; Reload refills clipcount from the roundz reserve. LateUpdate
 * shows the muzzle flash only on the frame a shot fired. selectWeapon and deselectWeapon toggle
 * gunActive and renderers, and Start must run first because it caches the components the rest
 * uses.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RayGunShoot : MonoBehaviour {
	
	private int modeIndex;
	private UnityEngine.Transform myTransform;
	

	/// <summary>
	/// Set by Update to "Single", "Auto" or "Burst" for the active mode; it is not read back here.
	/// </summary>
	[UnityEngine.HideInInspector]
	public string modeIn;
	private gunTypes Mode;
	
	
	
	public string Name;
	public UnityEngine.Transform gunModel;
	
	private RayGunAnimator animator;
	private GunPoser Poser;
	
	public gunTypes[] Modes;
	public bool CanSwitch = false; //Can Hold Multiple F Modes
	public bool autoReload = false;
	public bool smartReload = false;
	public bool smartAmmo = false;
	public bool NeverEmpty = true;
	public bool scriptedReload = true; //Use Scripted Reload Animation
	public bool animatedRelaod = false; //Use Animator Reload Animation
	public float dropto = 0.05f;
	public float comein = 0.5f;
	public float reloadDropRate = 5f;
	public float srate = 0.2F; //Speed of Shots
	public float rrate = 3.8F; //Speed of Reloading
	public int count = 20; //NumberOf Rounds in Gun
	public int rounds = 80; //Max Numbers of Rounds
	public int maxRounds = 300;
	public int force = 200; //Power behind Bullets
	public int range = 250; //Range of Bullets
	public int Damage = 5;
	private float actualSpread = 0f;
	public float spreadRate = 0.05f;
	public float maxSpread;
	public float recoilRot = -0.05f;
	/// <summary>
	/// setRecoil keeps the inspector value of recoilRate, because Update overwrites recoilRate
	/// while shooting; rate is the camera return speed used during coildown.
	/// </summary>
	public float recoilRate; private float rate; private float setRecoil; // Interior values for Recoil
	public float KickAmount = 0.5f;
	public bool BuckShot = false; //Sets if Gun Uses Pallets
	public int Bucks = 5;
	
	public UnityEngine.AudioClip Ssound; //Shot Sound
	public UnityEngine.AudioClip Rsound; //Reload Sound
	public UnityEngine.AudioClip Dsound; //Dry Reload Sound
	public UnityEngine.Renderer Muzzle; //Plane to Store Muzzle flash
	public UnityEngine.Rigidbody Casing; //Casing from Weapon
	public UnityEngine.GameObject CasingSpawn; //Where It Comes out
	public UnityEngine.GameObject Smoke;
	public UnityEngine.GameObject BulletHole;
	public UnityEngine.Rigidbody tracer;
	[UnityEngine.HideInInspector]
	public int clipcount; //Current Clip Rounds
	[UnityEngine.HideInInspector]
	public int roundz; //Reload Round Count
	
	private bool reloading = false;
	private int m_FrameShot = -1;
	
	
	private bool shooting = false;
	
	private bool coildown; 
	private bool coilUp; 
	
	private bool bursting = false;
	
	public bool gunActive = false;
	
	private UnityEngine.Vector3 OriginalPos;
	
	
	private bool Running = false;
	private bool Aiming = false;
	
	private UnityEngine.GameObject mainCamera;
	private RayCrossHair crossHair;
	
	/// <summary>
	/// x is the reserve (roundz), y is the loaded clip (clipcount).
	/// </summary>
	public UnityEngine.Vector2 ReturnStats () {
		
		return new UnityEngine.Vector2(roundz, clipcount);
	}
	
	public void Start () {
		myTransform = transform;
		gunActive = false;
		Muzzle.enabled = false;
		// modeIndex starts at 0, so Modes needs at least one entry.
		Mode = Modes[modeIndex];
		clipcount = count;
		roundz = rounds;
		mainCamera = GameObject.FindWithTag("MainCamera");
		
		OriginalPos = myTransform.localPosition;
		
		Poser = (GunPoser)myTransform.GetComponent(typeof(GunPoser));
		
		animator = (RayGunAnimator)gunModel.GetComponent(typeof(RayGunAnimator));
		
		// The added AudioSource is the one the audio property plays shot, reload and dry sounds
		// through.
		gameObject.AddComponent(typeof(UnityEngine.AudioSource));
		
		setRecoil = recoilRate;
		
		// A spawn point left at the world origin gets a default offset from the gun so casings do
		// not appear at the origin.
		if(CasingSpawn.gameObject.transform.position == UnityEngine.Vector3.zero)
			CasingSpawn.transform.position = myTransform.position + myTransform.TransformDirection(new UnityEngine.Vector3(0.4f, -0.05f, -0.4f));
	}
	
	public void Update () {
		if(!crossHair)
			crossHair = (RayCrossHair)myTransform.parent.GetComponent("RayCrossHair");
		
		if(!gunActive) {
			shooting = false;
			// An inactive gun reloads an empty clip on its own, whether autoReload is set or not.
			if(clipcount == 0 && !reloading)
				StartCoroutine(Reload());
		}
		else if(gunActive) {
			if(autoReload && !reloading && !shooting && !coildown) {
				if(clipcount == 0)
					StartCoroutine(Reload());
			}
			
			// Every shot keeps shooting true until its wait ends, so this gate sets the real fire
			// rate: holding Fire1 in auto mode fires once per srate, not once per frame.
			if(!shooting && !reloading && !UnityEngine.Input.GetButton("Run")) {
				if(Mode == gunTypes.single) {
					if(UnityEngine.Input.GetButtonDown("Fire1")) {
						// With BuckShot, one casing and one round are spent here for the whole
						// volley of Bucks pellets; Fire skips both for buckshot so they are not
						// counted per pellet.
						if(BuckShot && clipcount > 0) {
							CreateCasing();
							for(int b = 0; b < Bucks; b++) {
								StartCoroutine(Fire());
							}
							
							clipcount--;
						}
						else {
							StartCoroutine(Fire());
						}
					}
					modeIn = "Single";
				}
				else if(Mode == gunTypes.auto) {
					if(UnityEngine.Input.GetButton("Fire1")) {
						if(BuckShot && clipcount > 0) {
							CreateCasing();
							for(int b = 0; b < Bucks; b++) {
								StartCoroutine(Fire());
							}
							
							clipcount--;
						}
						else
							StartCoroutine(Fire());
					}
					else if(UnityEngine.Input.GetButtonUp("Fire1")) {
						shooting = false;
						StartCoroutine(CoolDown());
					}
					modeIn = "Auto";
				}
				else if(Mode == gunTypes.burst) {
					if(UnityEngine.Input.GetButtonDown("Fire1") && !bursting)
						StartCoroutine(Burst());
					modeIn = "Burst";
				}
				
				if(UnityEngine.Input.GetButtonUp("Reload") && clipcount < count)
					StartCoroutine(Reload());
				
				// Spread relaxes toward zero at a rate of 5 per second while not firing.
				actualSpread = UnityEngine.Mathf.Lerp(actualSpread, 0f, UnityEngine.Time.deltaTime*5);
				
				if(CanSwitch && UnityEngine.Input.GetButtonDown("Switch"))
            		ModeSwitch();
            	
            	if( gunModel ) {
	            	float xRot = UnityEngine.Mathf.Lerp(gunModel.localRotation.x, 0, UnityEngine.Time.deltaTime*10);
					UnityEngine.Quaternion rot = gunModel.localRotation;
					rot.x = xRot;
					gunModel.localRotation = rot;
            	}
			}
			
			if(shooting && !reloading) {
				// While firing, spread creeps toward maxSpread, and recoilRate is reset to
				// setRecoil each frame so the sight and crouch multipliers below do not pile up in
				// it across frames.
				actualSpread = UnityEngine.Mathf.Lerp(actualSpread, maxSpread, UnityEngine.Time.deltaTime*spreadRate*10);
				recoilRate = setRecoil;
				
				if(UnityEngine.Input.GetButton("Sights")) {
					actualSpread *= 0.5f;
					recoilRate *= 0.5f;
				}
				
				// Both modifiers can apply together: sights and crouch give spread times 0.4 and
				// recoil times 0.25.
				if(UnityEngine.Input.GetButton("Crouch")) {
					actualSpread *= 0.8f;
					recoilRate *= 0.5f;
				}
			}
			
			// coilUp lasts 0.2 s after each shot (see CoolDown) and raises the camera's MouseLook
			// pitch by recoilRate times 25 per second; running suppresses the camera kick but not
			// the gun sway.
			if(coilUp) {
				if(!UnityEngine.Input.GetButton("Run"))
					((MouseLook)mainCamera.GetComponent("MouseLook")).rotationY = ((MouseLook)mainCamera.GetComponent("MouseLook")).rotationY + recoilRate * UnityEngine.Time.deltaTime * 25;
   				
   				if( gunModel ) {
					float xRot = UnityEngine.Mathf.Lerp(gunModel.localRotation.x, recoilRot, UnityEngine.Time.deltaTime*10);
					UnityEngine.Quaternion rot = gunModel.localRotation;
					rot.x = xRot;
					gunModel.localRotation = rot;
				}
   				
				float xp = UnityEngine.Mathf.Lerp(-(gunModel.transform.localPosition.x), UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Time.deltaTime*0.5f);
				UnityEngine.Vector3 pos = mainCamera.transform.localPosition;
				pos.x = xp;
				mainCamera.transform.localPosition = pos;
				
				xp = gunModel.transform.localPosition.x + UnityEngine.Random.Range(-0.05f, 0.05f)*UnityEngine.Time.deltaTime*2;
				pos = gunModel.transform.localPosition;
				pos.x = xp;
				gunModel.transform.localPosition = pos;
			}
			else if(coildown)
			{
				// rate only changes when recoilRate is above 0.5; for example recoilRate 2 gives
				// rate 1, so the camera drops back at 5 per second for 0.25 s. Otherwise the
				// previous rate, starting at 0, is kept.
				if(recoilRate > 0.5f)
					rate = recoilRate/2;
				
				((MouseLook)mainCamera.GetComponent("MouseLook")).rotationY = ((MouseLook)mainCamera.GetComponent("MouseLook")).rotationY - rate * UnityEngine.Time.deltaTime * 5;
			}
		}
		
		// Each frame of a scripted reload eases the gun down to -dropto and back to -comein
		// locally; Reload clears Poser.reloading when it finishes.
		if(reloading && scriptedReload) {
			Poser.reloading = true;
			float yp = UnityEngine.Mathf.Lerp(myTransform.localPosition.y, -dropto, UnityEngine.Time.deltaTime*reloadDropRate);
			UnityEngine.Vector3 pos = myTransform.localPosition;
			pos.y = yp;
			myTransform.localPosition = pos;
			
			float zp = UnityEngine.Mathf.Lerp(myTransform.localPosition.z, -comein, UnityEngine.Time.deltaTime*reloadDropRate);
			pos = myTransform.localPosition;
			pos.z = zp;
			myTransform.localPosition = pos;
		}
	}
	
	//Flashes the Muzzle when the Laser Shoots
	public void LateUpdate () {
		if(Muzzle) {
			// Fire stamps m_FrameShot synchronously when the coroutine starts, so the flash and
			// its light are on for exactly that one frame.
			if(m_FrameShot == UnityEngine.Time.frameCount){
				Muzzle.enabled = true;
				Muzzle.light.enabled = true;
			}else{
				Muzzle.enabled = false;
				Muzzle.light.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Cycles through Modes and wraps: with three modes, index 2 goes back to 0.
	/// </summary>
	public void ModeSwitch () {
		if(modeIndex + 1 <= Modes.Length - 1)
			modeIndex++;
		else if(modeIndex + 1 > Modes.Length - 1)
			modeIndex = 0;
		
		Mode = Modes[modeIndex];
	}
	
	public System.Collections.IEnumerator Burst () {
        bursting = true;
        // Three shots, srate apart; the extra 0.1 s keeps bursting set so a new burst cannot start
        // immediately after the last shot.
        for ( int bur = 0; bur < 3; bur++ ) {
        	if(!reloading)
        		StartCoroutine(Fire());
            yield return new UnityEngine.WaitForSeconds(srate);
        }
        yield return new UnityEngine.WaitForSeconds(0.1f);
        bursting = false;
	}
	
	public System.Collections.IEnumerator Fire () {
		// An empty clip plays the dry sound once and sets reloading at once, so further Fire calls
		// and input are blocked during the 0.8 s wait before Reload runs.
		if(clipcount == 0 || reloading) {
			if(!reloading) {
				if(!audio.isPlaying) {
					audio.clip = Dsound;
					audio.Play();
				}
				reloading = true;
				yield return new UnityEngine.WaitForSeconds(0.8f);
				StartCoroutine(Reload());
			}
			yield break;
		}
		
		shooting = true;
		
		UnityEngine.Vector3 direction = Spread(actualSpread);
      	UnityEngine.RaycastHit hit;
      	// The ray starts at the gun but its direction comes from the camera (see Spread); pushed
      	// rigidbodies get force along the gun's forward axis, not the ray.
      	if ( UnityEngine.Physics.Raycast(transform.position, direction, out hit, range) ) {         
         	UnityEngine.Quaternion rotation = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, hit.normal);

         	if (hit.collider.CompareTag("Enemy") )
				hit.collider.SendMessage("ApplyDamage", Damage, UnityEngine.SendMessageOptions.DontRequireReceiver);
         	
         	if (hit.rigidbody)
				hit.rigidbody.AddForceAtPosition(transform.forward*force*4,hit.point);
         	
         	if (hit.collider.CompareTag("Level")) {
         		if(BulletHole) {
	            	UnityEngine.GameObject hole = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.BulletHole, hit.point, rotation);
	            	// The hole is parented to the hit object so it moves with it.
	            	hole.transform.parent = hit.collider.transform;
         		}
	            if(Smoke) {
	            	UnityEngine.Object.Instantiate(this.Smoke, hit.point, rotation);
	            }
      		}
		}
		
		// Tracers spawn on four of every five frames; force is scaled by mass so every tracer gets
		// the same speed change.
		if(tracer && UnityEngine.Time.frameCount % 5 != 0) {
			var t = (UnityEngine.Rigidbody)UnityEngine.Object.Instantiate(tracer, myTransform.position, myTransform.rotation);
			t.AddForce(direction*15000*t.mass);
		}
		
		if(Casing && !BuckShot)
			CreateCasing();
		
		StartCoroutine(KickBack());
		
		m_FrameShot = UnityEngine.Time.frameCount;
		audio.clip = Ssound;
		audio.Play();
		
		if(!BuckShot)
			clipcount--;
		animator.Shoot();
		StartCoroutine(CoolDown());
		// Emptying the clip holds shooting for 0.5 s instead of srate.
		if(clipcount == 0)
			yield return new UnityEngine.WaitForSeconds(0.5f);
		else
			yield return new UnityEngine.WaitForSeconds(srate);
		shooting = false;
	}
	
	public void CreateCasing () {
		if(Casing) {
			UnityEngine.Rigidbody casing = (UnityEngine.Rigidbody)UnityEngine.Object.Instantiate(Casing, CasingSpawn.transform.position, CasingSpawn.transform.rotation);
			// The casing collider becomes a trigger, so it falls through geometry instead of
			// bouncing off it.
			casing.gameObject.collider.isTrigger = true;
			casing.AddForce(new UnityEngine.Vector3(UnityEngine.Random.Range(0.4f, 0.6f), UnityEngine.Random.Range(-0.6f, 0.4f), UnityEngine.Random.Range(-0.4f, -0.6f)));
		}
	}
	
	/// <summary>
	/// Every shot restarts this, raising crossHair.shooting and coilUp for 0.2 s, then running
	/// coildown for 0.25 s; overlapping runs can clear the flags while newer shots are still
	/// firing.
	/// </summary>
	public System.Collections.IEnumerator CoolDown () {
		if(crossHair)
			crossHair.shooting = true;
		
		coilUp = true;
		yield return new UnityEngine.WaitForSeconds(0.2f);
		coilUp = false;
		if(crossHair)
			crossHair.shooting = false;
		coildown = true;
		yield return new UnityEngine.WaitForSeconds(0.25f);
		coildown = false;
	}
	
	public System.Collections.IEnumerator Reload () {
			// With no reserve the clip is left as it is, and reloading and the poser's hold are
			// cleared so the gun is not stuck after an empty-clip shot.
			if(roundz > 0) {
				reloading = true;
				shooting = false;
				
				if(animatedRelaod)
					animator.StartCoroutine(animator.Reload());
				if(gunActive) {
					audio.clip = Rsound;
					audio.Play();
				}
				// A plain reload empties the clip before the wait, so any rounds left in it are
				// lost. Example: count 20, roundz 12, NeverEmpty false gives clip 12, roundz 0.
				// With NeverEmpty the clip fills to count and roundz is untouched.
				if(!smartReload) {
					clipcount = 0;
					yield return new UnityEngine.WaitForSeconds(rrate);
					
					int use = 0;
					if(!NeverEmpty) {
						if(roundz > count) {
							roundz -= count;
							use = count;
						}
						else {
							use = roundz;
							roundz -= use;
						}
	
						clipcount += use;
					}
					else
						clipcount += count;
				}
				
				if(smartReload) {
					// need is taken before the wait. Example: count 20, clip 5, roundz 10 gives
					// need 15, use 10, clip 15, roundz 0.
					int need = count - clipcount;
					int use = 0;
					yield return new UnityEngine.WaitForSeconds(rrate);
					
					if(!NeverEmpty) {
						if(roundz > need) {
							roundz -= need;
							use = need;
						}
						else {
							use = roundz;
							roundz -= use;
						}
	
						clipcount += use;
					}
					else
						clipcount += need;
				}
				
				reloading = false;
				Poser.reloading = false;
			}
			else {
				reloading = false;
				if(Poser)
					Poser.reloading = false;
			}
	}
	
	public System.Collections.IEnumerator KickBack () {
		// Only a single eased step toward -KickAmount, and 0.15 s later a single small step back
		// toward 0, not a continuous animation.
		float zp = UnityEngine.Mathf.Lerp(transform.localPosition.z, -KickAmount, UnityEngine.Time.deltaTime*2);
		UnityEngine.Vector3 pos = myTransform.localPosition;
		pos.z = zp;
		myTransform.localPosition = pos;
		
		yield return new UnityEngine.WaitForSeconds(0.15f);
		
		zp = UnityEngine.Mathf.Lerp(transform.localPosition.z, 0, UnityEngine.Time.deltaTime*0.5f);
		pos = myTransform.localPosition;
		pos.z = zp;
		myTransform.localPosition = pos;
	}
	
	/// <summary>
	/// Builds the camera-space vector (x, y, 1) with x and y in [-amount, amount]; amount 0.05
	/// tilts the shot by up to about 2.9 degrees per axis. Buckshot always uses maxSpread.
	/// </summary>
	public UnityEngine.Vector3 Spread (float amount) {
		if(BuckShot)
			amount = maxSpread;
		
		float x = UnityEngine.Random.Range(-1f, 1f)*amount;
		float y = UnityEngine.Random.Range(-1f, 1f)*amount;
		int z = 1;
	    
	    return UnityEngine.Camera.main.transform.TransformDirection( new UnityEngine.Vector3( x, y, z ) );
	}
	
	/// <summary>
	/// Picking up ammo. With smartAmmo, rounds top up the clip first and the rest go to roundz:
	/// count 20, clip 15, ammo 10 gives clip 20 and roundz +5; a full clip sends all 10 to roundz.
	/// Nothing is added while reloading.
	/// </summary>
	public void Ammo (int ammo) {
		int expend = 0;
		int leftOver = 0;
		if(smartAmmo && !reloading) {
			if(clipcount + ammo > count) {
				for(int i = clipcount; i < count; i++) {
					expend++;
				}
				
				leftOver = ammo - expend;
				
				clipcount += expend;
				roundz += leftOver;
			}
			
			if(clipcount + ammo < count + 1)
				clipcount += ammo;
			else if(clipcount == count && leftOver == 0) {
				roundz += ammo;
			}
		}
		else if(!smartAmmo && !reloading) {
			// Only this path caps roundz at maxRounds.
			for(int i = 0; i < ammo; i++)
				if(roundz < maxRounds)
					roundz++;
		}
	}
	
	public System.Collections.IEnumerator selectWeapon () {
		UnityEngine.Component[] Guns = GetComponentsInChildren(typeof(UnityEngine.Renderer));
			
		yield return new UnityEngine.WaitForSeconds(0.1f);
		
		// Renderers named "Muzzle" stay off here because LateUpdate controls the flash.
		for(int x = 0; x < Guns.Length; x++)
			if(Guns[x].name != "Muzzle")
				((UnityEngine.Renderer)Guns[x]).enabled = true;
		
		if(Poser)
			Poser.Activate(0);
		
		animator.Unholster();
		gunActive = true;
	}
	
	/// <summary>
	/// Clearing gunActive makes Update stop reading input and reload an empty clip in the
	/// background.
	/// </summary>
	public void deselectWeapon () {
		gunActive = false;
		UnityEngine.Component[] Guns = GetComponentsInChildren(typeof(UnityEngine.Renderer));
		
		for(int x = 0; x < Guns.Length; x++)
			((UnityEngine.Renderer)Guns[x]).enabled = false;
		
		if(Poser)
			Poser.Activate(1);
	}
	
	/// <summary>
	/// Pausing only clears gunActive, so Update's inactive branch applies until UnPause.
	/// </summary>
	public void Paused () {
		gunActive = false;
	}
	
	public void UnPause () {
		gunActive = true;
	}
}
