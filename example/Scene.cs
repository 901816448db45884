// The host's part, as Unity and the rest of the game would do it: builds the level from the real
// weapon classes, then runs typed commands and steps the frames.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Scene {
	/// <summary>
	/// The words a command line may consist of entirely; such a line is one frame with those words
	/// held, as in "Fire1 Run".
	/// </summary>
	static readonly string[] Buttons = { "Fire1", "Fire3", "Reload", "Switch", "Run", "Sights", "Crouch", "x" };
	
	public RayGunShoot Gun;
	public RayGunMelee Knife;
	public RayExplosiveLauncher Launcher;
	public Target Enemy;
	public MouseLook Look;
	
	public Scene () {
		// Empties the scene, the coroutines and the held input first, so each new Scene starts
		// from nothing.
		PlayerLoop.Clear();
		GameObject player = Make("Player", null, 0, 0, 0);
		player.tag = "Player";
		player.AddComponent<SphereCollider>().radius = 1;
		GameObject camera = Make("Camera", player.transform, 0, 0.5f, 0);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Look = camera.AddComponent<MouseLook>();
		camera.AddComponent<RayCrossHair>();
		GameObject smoke = Make("Smoke", null, 0, 0, 0);
		
		GameObject gun = Make("Gun", camera.transform, 0.25f, 0, 0.3f);
		Gun = gun.AddComponent<RayGunShoot>();
		// Pose 0 is the gun's build position and pose 1 the same point one unit lower; GunPoser
		// eases toward whichever index Activate last chose, starting at 0.
		gun.AddComponent<GunPoser>().poses = new[] { new Vector3(0.25f, 0, 0.3f), new Vector3(0.25f, -1, 0.3f) };
		Gun.Modes = new[] { gunTypes.single, gunTypes.auto, gunTypes.burst };
		Gun.CanSwitch = true;
		Gun.animatedRelaod = true;
		Gun.recoilRate = 1;
		Gun.maxSpread = 0.01f;
		// Model adds a child holding an Animation with these four 0.5-second clips and returns its
		// RayGunAnimator; gunModel is that child's transform.
		Gun.gunModel = Model(gun, "stab", "shoot", "reload", "unholster").transform;
		Gun.gunModel.gameObject.AddComponent<GunBobber>();
		GameObject muzzle = Make("Muzzle", gun.transform, 0, 0, 0.5f);
		Gun.Muzzle = muzzle.AddComponent<Renderer>();
		muzzle.AddComponent<Light>();
		Gun.CasingSpawn = Make("CasingSpawn", gun.transform, 0.1f, 0, 0);
		// Casing, Tracer and BulletHole are inactive roots, so they take no part in frames or
		// physics; they serve as templates whose Instantiate copies come out active and named with
		// (Clone), which is how Show lists them.
		Gun.Casing = Make("Casing", null, 0, 0, 0).AddComponent<Rigidbody>();
		Gun.Casing.gameObject.AddComponent<SphereCollider>().radius = 0.02f;
		Gun.tracer = Make("Tracer", null, 0, 0, 0).AddComponent<Rigidbody>();
		Gun.BulletHole = Make("BulletHole", null, 0, 0, 0);
		Gun.Smoke = smoke;
		// Lengths are in seconds; an AudioSource playing a clip reports isPlaying for that long.
		Gun.Ssound = Clip("shot", 0.2f);
		Gun.Rsound = Clip("reload", 1);
		Gun.Dsound = Clip("dry", 0.3f);
		
		GameObject knife = Make("Knife", camera.transform, 0, -0.2f, 0.5f);
		Knife = knife.AddComponent<RayGunMelee>();
		SphereCollider blade = knife.AddComponent<SphereCollider>();
		blade.isTrigger = true;
		// With no gravity the knife's Rigidbody keeps zero velocity, so Physics.Step leaves it
		// where it is on the camera, while having a Rigidbody lets its trigger sphere (radius 0.5)
		// report overlaps.
		knife.AddComponent<Rigidbody>().useGravity = false;
		Knife.animator = Model(knife, "stab");
		Knife.Blood = Make("Blood", null, 0, 0, 0);
		Knife.Spark = Make("Spark", null, 0, 0, 0);
		
		GameObject launcher = Make("Launcher", camera.transform, -0.25f, -0.2f, 0.3f);
		Launcher = launcher.AddComponent<RayExplosiveLauncher>();
		launcher.AddComponent<GunPoser>();
		launcher.AddComponent<Renderer>();
		Launcher.ThrowPos = Make("ThrowPos", launcher.transform, 0, 0, 0.5f).transform;
		Launcher.Speed = 30;
		GameObject explosion = Make("Explosion", null, 0, 0, 0);
		explosion.tag = "Explosion";
		SphereCollider blast = explosion.AddComponent<SphereCollider>();
		blast.isTrigger = true;
		blast.radius = 3;
		AudioClip hit = Clip("hit", 0.2f);
		// Each charge is an inactive root template with a 0.1 sphere and a Rigidbody, sharing one
		// explosion, one smoke object and one hit sound.
		RayExplosive Charge (string name, nadeType mode) {
			GameObject body = Make(name, null, 0, 0, 0);
			body.AddComponent<SphereCollider>().radius = 0.1f;
			body.AddComponent<Rigidbody>();
			RayExplosive charge = body.AddComponent<RayExplosive>();
			charge.Mode = mode;
			charge.Explosion = explosion;
			charge.Smoke = smoke;
			charge.hitSound = hit;
			return charge;
		}
		// The order is the launcher's: indices 2, 5 and 6 are adjusted below, and explosive and
		// counts follow it; Sticky and Rocket reuse frag and Impact with other settings.
		RayExplosive[] charges = {
			Charge("Frag", nadeType.frag), Charge("SmokeCharge", nadeType.smoke), Charge("ProxMine", nadeType.proxMine),
			Charge("RemoteMine", nadeType.remoteMine), Charge("Impact", nadeType.Impact), Charge("Sticky", nadeType.frag),
			Charge("Rocket", nadeType.Impact) };
		// The ProxMine's sphere is a trigger, so raycasts pass through it and its overlaps raise
		// OnTrigger messages instead of OnCollision.
		charges[2].collider.isTrigger = true;
		charges[5].sticky = true;
		charges[6].Force = true;
		charges[6].Gravity = false;
		Launcher.explosive = charges.Select(c => c.rigidbody).ToArray();
		// Three of each charge, one count per entry in explosive.
		Launcher.counts = charges.Select(c => 3).ToArray();
		
		GameObject enemy = Make("Enemy", null, 0, 0.5f, 10);
		enemy.tag = "Enemy";
		enemy.AddComponent<SphereCollider>().radius = 1;
		// With mass 10000 and no gravity, AddForce changes the enemy's velocity by only force
		// times deltaTime over 10000, so hits barely move it.
		Rigidbody mass = enemy.AddComponent<Rigidbody>();
		mass.useGravity = false;
		mass.mass = 10000;
		Enemy = enemy.AddComponent<Target>();
		// The wall stands behind the enemy: a ray from the camera's height (y 0.5) straight along
		// +z meets the enemy's sphere at z 9, well before the wall's near side at z 20.
		GameObject wall = Make("Wall", null, 0, 0.5f, 25);
		wall.tag = "Level";
		wall.AddComponent<SphereCollider>().radius = 5;
		
		// Activating the roots last means every behaviour under them wakes only after all the
		// fields above are set; Start then runs on the first frame. The templates stay inactive
		// and never wake.
		player.SetActive(true);
		enemy.SetActive(true);
		wall.SetActive(true);
	}
	
	// Roots are built inactive, as prefabs are; the level's roots are set active once built.
	static GameObject Make (string name, Transform parent, float x, float y, float z) {
		GameObject obj = new GameObject(name);
		// A child is active itself and so follows its root; at this point it has no behaviours, so
		// SetActive wakes nothing.
		obj.SetActive(parent != null);
		obj.transform.parent = parent;
		// Set after the parent, so x, y and z are an offset from the parent.
		obj.transform.localPosition = new Vector3(x, y, z);
		return obj;
	}
	
	static AudioClip Clip (string name, float length) {
		return new AudioClip { name = name, length = length };
	}
	
	static RayGunAnimator Model (GameObject weapon, params string[] clips) {
		GameObject model = Make("Model", weapon.transform, 0, 0, 0);
		model.AddComponent<Renderer>();
		Animation animation = model.AddComponent<Animation>();
		foreach (string clip in clips)
			animation.AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
		return model.AddComponent<RayGunAnimator>();
	}
	
	static void Frames (string seconds, string[] held) {
		// Sixty frames per second, rounded: "0.5" gives 30 steps, "0.01" gives 1 and "0" none; a
		// non-number makes float.Parse throw.
		for (int f = (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) * 60); f > 0; f--)
			PlayerLoop.Step(held);
	}
	
	// Runs one command: see the README.
	public void Command (string line) {
		// Repeated spaces give no empty words; a blank line gives none at all, so All below is
		// true and the line steps one frame with nothing held.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		MonoBehaviour[] weapons = { Gun, Knife, Launcher };
		// Stays -1 unless the line has exactly two words and the second names a weapon; "select
		// knife" gives 1.
		int pick = word.Length == 2 ? Array.IndexOf(new[] { "gun", "knife", "launcher" }, word[1]) : -1;
		if (word.All(Buttons.Contains))
			PlayerLoop.Step(word);
		else if (word[0] == "hold" && word.Length > 1)
			Frames(word[1], word.Skip(2).ToArray());
		else if (word[0] == "wait" && word.Length == 2)
			Frames(word[1], new string[0]);
		else if (word[0] == "select" && pick >= 0) {
			// Every other weapon is deselected before the chosen one is selected; SendMessage
			// reaches each behaviour on that weapon's object that has the method.
			foreach (MonoBehaviour weapon in weapons)
				if (weapon != weapons[pick])
					weapon.SendMessage("deselectWeapon", null, SendMessageOptions.DontRequireReceiver);
			weapons[pick].SendMessage("selectWeapon", null, SendMessageOptions.DontRequireReceiver);
		}
		else if (line == "pause" || line == "unpause")
			foreach (MonoBehaviour weapon in weapons)
				weapon.SendMessage(line == "pause" ? "Paused" : "UnPause", null, SendMessageOptions.DontRequireReceiver);
		else if (word[0] == "ammo" && word.Length == 2)
			Gun.Ammo(int.Parse(word[1]));
		else if (word[0] == "move" && word.Length == 5 && Find(word[1]) != null)
			Find(word[1]).position = new Vector3(float.Parse(word[2], CultureInfo.InvariantCulture),
				float.Parse(word[3], CultureInfo.InvariantCulture), float.Parse(word[4], CultureInfo.InvariantCulture));
		else if (line == "show")
			Show();
		else
			Console.WriteLine("unknown command: " + line);
	}
	
	/// <summary>
	/// Only active objects count, in creation order, first exact name match: an inactive template
	/// is never found, and a copy must be named with its (Clone) suffix.
	/// </summary>
	public static Transform Find (string name) {
		return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().FirstOrDefault(t => t.name == name);
	}
	
	void Show () {
		// gunActive is a non-public field of the launcher, so it is read by reflection.
		object launcherActive = typeof(RayExplosiveLauncher).GetField("gunActive", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Launcher);
		// ReturnStats is read twice: x for the reserve and y for the clip.
		Console.WriteLine("gun: active " + Gun.gunActive + ", mode " + Gun.modeIn + ", reserve " + Gun.ReturnStats().x + ", clip " + Gun.ReturnStats().y);
		Console.WriteLine("knife: active " + Knife.gunActive);
		Console.WriteLine("launcher: active " + launcherActive);
		// PlayerLoop clears these boxes before each frame's OnGUI, so this lists what the last
		// frame drew.
		foreach ((Rect box, GUIContent content) in GUI.boxes)
			Console.WriteLine("box at " + box.x + " " + box.y + ", " + box.width + " x " + box.height + ": \"" + content.text + "\"");
		Console.WriteLine("enemy: damage " + Enemy.damage + ", points " + Enemy.points);
		Console.WriteLine("rotationY " + Look.rotationY.ToString("F3"));
		// Copies made by Instantiate carry (Clone) in their name; only active ones are found.
		foreach (Transform made in UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name.EndsWith("(Clone)")))
			Console.WriteLine("made " + made.name + " at " + made.position + (made.parent == null ? "" : " on " + made.parent.name));
	}
}
