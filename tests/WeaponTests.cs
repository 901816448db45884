/*
 * These tests build a scene, pass it text commands in order through Scene.Command, and then check
 * the weapons' state: clip and reserve counts, enemy damage and points, clones counted by name,
 * and the texts of the HUD boxes that GUI.Box records. The helpers only create scenes, place
 * charges and read results. Input's held-name sets, Time.frameCount and GUI.boxes are static, so
 * every scene shares them. The assembly attribute below turns off parallel test runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's level, driven by its commands through the stand-in's player loop: one test a job
// of shared/jobs.md, then the rules that the jobs rest on.
public class WeaponTests {
	/// <summary>
	/// With no lines the scene is returned untouched, which the charge tests use before placing
	/// charges with Put.
	/// </summary>
	static Scene Play (params string[] lines) {
		Scene s = new Scene();
		foreach (string line in lines)
			s.Command(line);
		return s;
	}
	
	static int Made (string name) {
		// Only names ending in "(Clone)" are counted, so the objects Instantiate copies from are
		// left out.
		return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name + "(Clone)");
	}
	
	// A charge of that launcher slot, made as a throw makes it, resting where it is put.
	static RayExplosive Put (Scene s, int slot, float x, float y, float z) {
		// The launcher slot's entry is cast to Rigidbody and copied at the given point with no
		// rotation.
		Rigidbody body = (Rigidbody)UnityEngine.Object.Instantiate(s.Launcher.explosive[slot], new Vector3(x, y, z), Quaternion.identity);
		// With gravity off, the charge stays where it was put instead of falling during the test's
		// wait.
		body.useGravity = false;
		return (RayExplosive)body.GetComponent(typeof(RayExplosive));
	}
	
	static string[] Boxes () {
		// These are the box texts in drawing order, so an index picks one HUD element, such as [2]
		// for the slot name.
		return GUI.boxes.Select(box => box.Item2.text).ToArray();
	}
	
	[Fact]
	public void Shoot () {
		Scene s = Play("select gun", "wait 0.5", "Fire1");
		Assert.Equal(5, s.Enemy.damage);
		Assert.True(s.Enemy.rigidbody.velocity.z > 0);
		// A tracer is expected only when the frame count is not a multiple of 5: at frame 36 one
		// is expected, and at frame 35 none.
		Assert.Equal(Time.frameCount % 5 != 0 ? 1 : 0, Made("Tracer"));
		Assert.Equal(1, Made("Casing"));
		Assert.True(s.Gun.Muzzle.enabled && s.Gun.Muzzle.light.enabled);
		Assert.Equal(19, s.Gun.clipcount);
		Assert.True(s.Look.rotationY > 0);
		Assert.True(((RayCrossHair)s.Look.GetComponent("RayCrossHair")).shooting);
		Assert.True(s.Gun.transform.localPosition.z < 0.3f);
		// Moving the enemy up clears the line of fire, so the next shot lands on the wall, as the
		// bullet hole's parent shows.
		s.Command("move Enemy 0 50 0");
		s.Command("wait 0.5");
		Assert.False(s.Gun.Muzzle.enabled);
		s.Command("Fire1");
		Assert.Equal("Wall", Scene.Find("BulletHole(Clone)").parent.name);
		Assert.Equal(1, Made("Smoke"));
	}
	
	[Fact]
	public void FireModes () {
		// The empty line between two Switch presses holds no names, so the next Switch is absent
		// in the last frame and present in this one, as GetButtonDown needs.
		Scene s = Play("select gun", "wait 0.5", "Switch", "", "hold 1 Fire1");
		Assert.Equal("Auto", s.Gun.modeIn);
		// Auto mode held for one second spends 5 rounds: 20 becomes 15.
		Assert.Equal(15, s.Gun.clipcount);
		s = Play("select gun", "wait 0.5", "Switch", "", "Switch", "", "Fire1", "wait 1");
		Assert.Equal("Burst", s.Gun.modeIn);
		// One burst spends 3 rounds: 20 becomes 17.
		Assert.Equal(17, s.Gun.clipcount);
		s.Command("Switch");
		s.Command("");
		Assert.Equal("Single", s.Gun.modeIn);
		float rise = Play("select gun", "wait 0.5", "Fire1", "wait 0.1").Look.rotationY;
		s = Play("select gun", "wait 0.5", "Fire1 Sights Crouch", "hold 0.1 Sights Crouch");
		// With Sights and Crouch held, the recoil rise is a quarter of the plain shot's rise,
		// checked to 3 decimals.
		Assert.Equal(rise / 4, s.Look.rotationY, 3);
	}
	
	[Fact]
	public void Reload () {
		Scene s = Play("select gun", "wait 0.5", "Fire1", "wait 0.5", "Reload", "wait 1");
		GunPoser poser = (GunPoser)s.Gun.GetComponent(typeof(GunPoser));
		Assert.True(poser.reloading);
		Assert.True(s.Gun.transform.localPosition.y < 0 && s.Gun.transform.localPosition.z < 0);
		s.Command("wait 3");
		Assert.Equal(20, s.Gun.clipcount);
		Assert.Equal(80, s.Gun.roundz);
		Assert.False(poser.reloading);
		// With autoReload on, an empty clip is refilled within 4 seconds, and the check at 189
		// shows this also happens after the knife is selected.
		s.Gun.autoReload = true;
		s.Gun.clipcount = 0;
		s.Command("wait 4");
		Assert.Equal(20, s.Gun.clipcount);
		s.Command("select knife");
		s.Gun.clipcount = 0;
		s.Command("wait 4");
		Assert.Equal(20, s.Gun.clipcount);
	}
	
	[Fact]
	public void Ammo () {
		Scene s = Play("select gun", "wait 0.5", "ammo 10");
		// The first component is the reserve and the second is the clip: 10 rounds added to a
		// fresh gun give 90 and 20.
		Assert.Equal(new Vector2(90, 20), s.Gun.ReturnStats());
		s = Play("select gun", "wait 0.5", "Fire1", "wait 0.5", "Reload", "", "ammo 10");
		Assert.Equal(80, s.Gun.roundz);
	}
	
	[Fact]
	public void SelectPutAwayPause () {
		Scene s = Play("select gun", "wait 0.3");
		Renderer model = (Renderer)s.Gun.gunModel.GetComponent(typeof(Renderer));
		Assert.True(s.Gun.gunActive && model.enabled);
		Assert.False(s.Gun.Muzzle.enabled);
		// Selecting the gun plays its unholster clip, and the muzzle flash stays off until a shot.
		Assert.True(s.Gun.gunModel.animation["unholster"].enabled);
		s.Command("pause");
		// While paused, Fire1 spends nothing, and the clip stays at 20.
		s.Command("Fire1");
		Assert.Equal(20, s.Gun.clipcount);
		s.Command("");
		s.Command("unpause");
		s.Command("Fire1");
		Assert.Equal(19, s.Gun.clipcount);
		s.Command("select knife");
		s.Command("wait 1");
		Assert.False(s.Gun.gunActive || model.enabled);
		Assert.True(s.Gun.transform.localPosition.y < -0.5f);
		Assert.True(s.Knife.gunActive && s.Knife.Poser.enabled);
		Assert.True(((Renderer)s.Knife.animator.GetComponent(typeof(Renderer))).enabled);
		s.Command("select launcher");
		s.Command("wait 0.5");
		Assert.False(s.Knife.gunActive || s.Knife.Poser.enabled);
		Assert.True(s.Launcher.Poser.enabled);
	}
	
	[Fact]
	public void Stab () {
		Scene s = Play("select knife", "wait 0.5", "move Enemy 0 0.5 1.2", "wait 0.5");
		// The knife only hurts the enemy placed 1.2 ahead when it stabs, and a stab adds 30
		// damage, 6 points and 6 Blood clones.
		Assert.Equal(0, s.Enemy.damage);
		s.Command("Fire1");
		Assert.True(s.Knife.animator.animation["stab"].enabled);
		Assert.Equal(2, s.Knife.animator.animation["stab"].speed);
		s.Command("wait 0.5");
		Assert.Equal(30, s.Enemy.damage);
		Assert.Equal(6, s.Enemy.points);
		Assert.Equal(6, Made("Blood"));
		s = Play("select knife", "wait 0.5", "move Wall 0 0.5 5", "Fire1", "wait 0.5");
		Assert.Equal(6, Made("Spark"));
	}
	
	[Fact]
	public void Throw () {
		Scene s = Play("select launcher", "wait 0.5", "hold 1 Fire1", "");
		Rigidbody frag = (Rigidbody)Scene.Find("Frag(Clone)").GetComponent(typeof(Rigidbody));
		// Holding Fire1 for one second throws at about 30 along z, and the count falls from 3 to 2
		// only later.
		Assert.Equal(30, frag.velocity.z, 0.5f);
		Assert.Equal(3, s.Launcher.counts[0]);
		s.Command("wait 0.5");
		Assert.Equal(2, s.Launcher.counts[0]);
		s.Command("x");
		s.Command("");
		Assert.Equal("SmokeCharge", Boxes()[2]);
		// One x press shows SmokeCharge, and six more bring the slot back to Frag, so seven
		// presses go round all slots 0 to 6.
		for (int i = 0; i < 6; i++) {
			s.Command("x");
			s.Command("");
		}
		Assert.Equal("Frag", Boxes()[2]);
	}
	
	[Fact]
	public void LauncherHud () {
		Play("select launcher", "wait 0.5", "hold 0.4 Fire1");
		// While Fire1 is held there are four boxes, and the first is about 30 wide after 0.4 s.
		// The new scene at 264 draws only the count.
		Assert.Equal(new[] { "", "1", "Frag", "Count:   3" }, Boxes());
		Assert.Equal(30, GUI.boxes[0].Item1.width, 0.5f);
		Play("");
		Assert.Equal(new[] { "Count:   3" }, Boxes());
	}
	
	[Fact]
	public void TimedCharges () {
		Scene s = Play("select launcher", "wait 0.5", "Fire1", "", "wait 2.9");
		// The frag goes off between 2.9 and 3.1 s after the throw, and the smoke charge leaves 10
		// Smoke clones and no explosion.
		Assert.Equal(0, Made("Explosion"));
		s.Command("wait 0.2");
		Assert.Equal(0, Made("Frag"));
		Assert.Equal(1, Made("Explosion"));
		s.Command("x");
		s.Command("Fire1");
		s.Command("");
		s.Command("wait 3.1");
		Assert.Equal(10, Made("Smoke"));
		Assert.Equal(1, Made("Explosion"));
	}
	
	[Fact]
	public void MinesAndImpact () {
		Scene s = Play();
		Put(s, 3, 30, 0, 0);
		RayExplosive frag = Put(s, 0, 31, 0, 0);
		Put(s, 2, 0, 0.5f, 8.95f);
		RayExplosive held = Put(s, 4, 0, 0.3f, 0.95f);
		Put(s, 4, 0, 0.5f, 19.95f);
		s.Command("wait 0.1");
		// Two charges go off on their own within 0.1 s, while the one at z 0.95 survives and plays
		// its hit sound. Fire3 adds two more explosions and removes the frag beside the slot 3
		// charge.
		Assert.Equal(2, Made("Explosion"));
		Assert.True(held);
		Assert.Equal(held.hitSound, held.audio.played);
		s.Command("Fire3");
		s.Command("");
		Assert.Equal(4, Made("Explosion"));
		Assert.False(frag);
		s.Command("wait 10");
		Assert.Equal(5, Made("Explosion"));
	}
	
	[Fact]
	public void StickyAndPropelled () {
		Scene s = Play();
		RayExplosive sticky = Put(s, 5, 0, 0.5f, 8.95f);
		RayExplosive rocket = Put(s, 6, 30, 0, 0);
		rocket.rigidbody.useGravity = true;
		s.Command("wait 0.1");
		// The sticky charge becomes a child of Enemy, so it follows the enemy's move to y 3.
		Assert.Equal("Enemy", sticky.transform.parent.name);
		// The propelled charge moves past z 4 and turns its gravity off.
		Assert.True(rocket.transform.position.z > 4 && !rocket.rigidbody.useGravity);
		s.Command("move Enemy 0 3 10");
		Assert.Equal(3, sticky.transform.position.y, 0.01f);
	}
	
	[Fact]
	public void GunAnimation () {
		Scene s = Play("select gun", "wait 0.7", "Fire1");
		Animation clips = s.Gun.gunModel.animation;
		GunBobber bobber = (GunBobber)s.Gun.gunModel.GetComponent(typeof(GunBobber));
		Assert.True(clips["shoot"].enabled);
		s.Command("wait 0.5");
		s.Command("Reload");
		s.Command("");
		// Reloading disables the bobber until between 0.45 and 0.55 s later.
		Assert.True(clips["reload"].enabled && !bobber.enabled);
		s.Command("wait 0.45");
		Assert.False(bobber.enabled);
		s.Command("wait 0.1");
		Assert.True(bobber.enabled);
	}
	
	// The rules: the comments' own numbers for the plain and the smart reload, the shot on an
	// empty clip that reloads 0.8 s later, and one with no reserve that lets the poser go.
	[Fact]
	public void ReloadRules () {
		Scene s = Play("select gun", "wait 0.5");
		s.Gun.NeverEmpty = false;
		s.Gun.roundz = 15;
		s.Command("Fire1");
		s.Command("wait 0.5");
		s.Command("Reload");
		s.Command("wait 4");
		// A plain reload with reserve 15 after one shot leaves 0 in reserve and 15 in the clip.
		Assert.Equal(new Vector2(0, 15), s.Gun.ReturnStats());
		s.Gun.smartReload = true;
		s.Gun.clipcount = 5;
		s.Gun.roundz = 80;
		s.Command("Reload");
		s.Command("wait 4");
		// A smart reload of a clip of 5 takes only 15 from 80, leaving 65 and 20.
		Assert.Equal(new Vector2(65, 20), s.Gun.ReturnStats());
		s.Gun.clipcount = 0;
		s.Command("Fire1");
		// A shot on an empty clip plays Dsound, and 20 more rounds arrive between 4.5 and 4.7 s
		// later, leaving 45 in reserve.
		Assert.Equal(s.Gun.Dsound, s.Gun.audio.clip);
		s.Command("wait 4.5");
		Assert.Equal(0, s.Gun.clipcount);
		s.Command("wait 0.2");
		Assert.Equal(new Vector2(45, 20), s.Gun.ReturnStats());
		s.Gun.roundz = 0;
		s.Gun.clipcount = 0;
		s.Command("Fire1");
		s.Command("wait 1");
		Assert.False(((GunPoser)s.Gun.GetComponent(typeof(GunPoser))).reloading);
	}
	
	[Fact]
	public void AmmoRules () {
		Scene s = Play("select gun", "wait 0.5");
		s.Gun.smartAmmo = true;
		s.Gun.clipcount = 15;
		s.Command("ammo 10");
		// With smartAmmo, 10 rounds fill a clip of 15 to 20 and put the other 5 in reserve. The
		// next 3 all go into the clip: 15 becomes 18.
		Assert.Equal(new Vector2(85, 20), s.Gun.ReturnStats());
		s.Gun.clipcount = 15;
		s.Command("ammo 3");
		Assert.Equal(new Vector2(85, 18), s.Gun.ReturnStats());
		s.Gun.smartAmmo = false;
		s.Command("ammo 500");
		// Without smartAmmo, a large amount is capped at maxRounds.
		Assert.Equal(s.Gun.maxRounds, s.Gun.roundz);
	}
	
	[Fact]
	public void BuckShotTakesOneRound () {
		Scene s = Play("select gun", "wait 0.5");
		s.Gun.BuckShot = true;
		s.Command("Fire1");
		Assert.Equal(19, s.Gun.clipcount);
		// A buckshot fire spends one round and drops one casing, but deals 25 damage where a
		// single shot deals 5.
		Assert.Equal(25, s.Enemy.damage);
		Assert.Equal(1, Made("Casing"));
	}
	
	[Fact]
	public void LauncherSlots () {
		Scene s = Play("select launcher", "wait 0.5");
		s.Launcher.counts[0] = 0;
		s.Command("hold 0.4 Fire1");
		s.Command("");
		s.Command("wait 0.6");
		Assert.Equal(0, Made("Frag"));
		Assert.Equal(0, s.Launcher.counts[0]);
		// An empty slot throws nothing, and the first box is about 10 wide. With neverEmpty on,
		// slot 1 throws and keeps its count of 3.
		Assert.Equal(10, GUI.boxes[0].Item1.width, 0.1f);
		s.Launcher.neverEmpty = true;
		s.Command("x");
		s.Command("Fire1");
		s.Command("");
		s.Command("wait 0.6");
		Assert.Equal(1, Made("SmokeCharge"));
		Assert.Equal(3, s.Launcher.counts[1]);
	}
	
	// A proximity mine waits for an Enemy, and a sticky charge does not stick to the Player or the
	// Level.
	[Fact]
	public void ChargesIgnore () {
		Scene s = Play();
		RayExplosive mine = Put(s, 2, 0, 0.3f, 0.95f);
		RayExplosive onPlayer = Put(s, 5, 0, -1.05f, 0);
		RayExplosive onWall = Put(s, 5, 0, 0.5f, 19.95f);
		s.Command("wait 0.1");
		// All three charges survive the wait, and neither sticky charge takes a parent.
		Assert.True(mine && onPlayer && onWall);
		Assert.Null(onPlayer.transform.parent);
		Assert.Null(onWall.transform.parent);
	}
}
