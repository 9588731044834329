/*
 * Exercises game rules through the static Play helpers: each test sets up a scene with Demo or
 * Boot, steps it with Run, and then asserts on the hero, enemies, object pools, fader, music,
 * camera and HUD. Run takes a step count that may be followed by an input name or an axis value.
 * The text-box test searches the string Run returns for widget text. The tests share static state
 * such as HUDEnergy.energy and Hero, so every test calls a setup helper before reading or changing
 * that state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class RuleTests {

	[Fact]
	public void HitFromAboveOneLeavesOneFlashesThenTheNextKills () {
		Demo();
		// Starting at 20, a 30-point hit would go below zero, but the assert expects 1: a hit
		// taken while above one leaves the hero on one and plays the knockback instead of death.
		HUDEnergy.energy = 20;
		Hero.TakeDamage(30, Vector3.forward);
		Assert.Equal(1, HUDEnergy.energy);
		Assert.True(Anim.GetBool("hurtKnock"));
		Assert.False(Anim.GetBool("dead"));
		// A second hit straight after is absorbed and energy stays at 1, so a hurt hero is briefly
		// immune.
		Hero.TakeDamage(30, Vector3.forward);
		Assert.Equal(1, HUDEnergy.energy);
		Run("100");
		bool shown = Hero.rend[0].enabled;
		Run("1");
		// The renderer's enabled flag differs between consecutive steps, which shows the immune
		// hero flashing.
		Assert.NotEqual(shown, Hero.rend[0].enabled);
		Run("140");
		// Once immunity has run out, a hit at 1 energy kills.
		Hero.TakeDamage(30, Vector3.forward);
		Assert.True(HUDEnergy.energy <= 0 && Anim.GetBool("dead"));
	}

	[Fact]
	public void ComboStopsAtThreeUntilItResets () {
		Demo();
		Place(new Vector3(-60, 0, 60), 0);
		Run("1 Attack");
		Run("15");
		Run("1 Attack");
		Run("24");
		Run("1 Attack");
		Run("24");
		// Three presses spaced inside the combo window raise the attack parameter to 3, and a
		// fourth press leaves it at 3.
		Assert.Equal(3, Anim.GetInteger("attack"));
		Run("1 Attack");
		Assert.Equal(3, Anim.GetInteger("attack"));
		// After a pause the parameter falls back to 0, and the next press starts a new combo at 1.
		Run("40");
		Assert.Equal(0, Anim.GetInteger("attack"));
		Run("1 Attack");
		Assert.Equal(1, Anim.GetInteger("attack"));
	}

	[Fact]
	public void CaneHitsEachObjectOncePerSwingAndTheDeadTakeNoMore () {
		Demo();
		Place(new Vector3(44, 0, 0), 270);
		PlayerCaneCollider cane = Obj("Player/Model").GetComponent<PlayerCaneCollider>();
		cane.ColliderCtrl(1);
		Run("3");
		Assert.Equal(40, Oru.hp);
		// Switching the collider off and on within one swing still gives no second hit: hp stays
		// at 40.
		cane.caneCollider.enabled = false;
		Run("2");
		cane.caneCollider.enabled = true;
		Run("3");
		Assert.Equal(40, Oru.hp);
		// ColliderCtrl(0) ends the swing, so the type 2 swing can hit again and takes 20 more.
		cane.ColliderCtrl(0);
		cane.ColliderCtrl(2);
		Run("3");
		Assert.Equal(20, Oru.hp);
		cane.ColliderCtrl(0);
		cane.ColliderCtrl(3);
		Run("3");
		// The final -10 means the repeated type 3 swing did nothing once the enemy was dead.
		Orudakoitan oru = Oru;
		cane.ColliderCtrl(0);
		cane.ColliderCtrl(3);
		Run("3");
		Assert.Equal(-10, oru.hp);
	}

	[Fact]
	public void FaderRaisesStartMidEndInOrderAndIgnoresASecondFade () {
		Boot();
		Run("50");
		List<string> seen = new List<string>();
		Fader.FadeStart += () => seen.Add("start");
		Fader.FadeMid += () => seen.Add("mid");
		Fader.FadeEnd += () => seen.Add("end");
		// With -1 as the last argument, only start and end are raised and mid is skipped.
		Fader.Fade(0.5f, 0.5f, 0, 0, default(Color), -1);
		Run("40");
		Assert.Equal(new[] { "start", "end" }, seen);
		seen.Clear();
		Fader.Fade(0.5f, 0.5f);
		// This call comes while the first fade is still running and is ignored, so events follow
		// the 0.5 halves.
		Fader.Fade(0.1f, 0.1f);
		Run("40");
		Assert.Equal(new[] { "start", "mid" }, seen);
		Run("40");
		Assert.Equal(new[] { "start", "mid", "end" }, seen);
		Assert.Equal(0, Fader.Color.a);
	}

	[Fact]
	public void TextBoxTurnsCodesIntoColoursAndTSkipsTheDelay () {
		Demo();
		TextBox box = Find<TextBox>();
		// Text between pipes becomes #0AFF83FF and text between backticks becomes red.
		box.Talk("a|b|c`d`e");
		Run("20");
		Assert.Contains("text=\"a<color=#0AFF83FF>b</color>c<color=#FF0000FF>d</color>e\"", Run("1"));
		box.Talk(new string('x', 100));
		// Pressing T shows all 100 characters at once instead of typing them out.
		Run("1 T");
		Assert.Contains("text=\"" + new string('x', 100) + "\"", Run("1"));
	}

	[Fact]
	public void PoolsGrowOnlyWhenExpandableAndDeactivateOnTime () {
		Demo();
		ObjectPool fire = Obj("Pool - EnemyFireballs").GetComponent<ObjectPool>(), parts = Obj("Pool - CaneParticles").GetComponent<ObjectPool>();
		for (int i = 0; i < 5; i++) Assert.NotNull(fire.Activate(Vector3.up * 50));
		// Five activations succeed and the sixth returns null, so this pool does not grow.
		Assert.Null(fire.Activate(Vector3.up * 50));
		Orudakoitan oru = Oru;
		oru.PlayerFound();
		Run("130");
		Assert.Single(Active("Pool - EnemyFireballs"));
		ObjectPool drops = Obj("Pool - Pickups").GetComponent<ObjectPool>();
		drops.expandable = false;
		for (int i = 0; i < 8; i++) drops.Activate(Vector3.up * 50);
		for (int i = 0; i < 3; i++) Obj("Pool - Explosions").GetComponent<ObjectPool>().Activate(Vector3.up * 50);
		oru.TakeDamage(50, false);
		Run("40");
		Assert.False(oru.gameObject.activeSelf);
		for (int i = 0; i < 5; i++) parts.Activate(Vector3.up * 50);
		// These five activations leave parts.pool with exactly five entries.
		Assert.Equal(5, parts.pool.Count);
		// With a 0.5 lifetime the object is still active after 25 steps and inactive by 35.
		GameObject timed = parts.Activate(Vector3.up * 50, 0.5f);
		Run("25");
		Assert.True(timed.activeSelf);
		Run("10");
		Assert.False(timed.activeSelf);
	}

	[Fact]
	public void RadarIconStaysWhileAnyEnemySees () {
		Demo();
		GameObject second = Object.Instantiate(Oru.gameObject);
		second.transform.position = new Vector3(40, 0, 10);
		Image radar = Obj("Canvas/EnergyBar/Spotted").GetComponent<Image>();
		Place(new Vector3(25, 0, 5), 90);
		Run("2");
		second.transform.Find("Radar").gameObject.SetActive(false);
		Run("2");
		// One enemy's radar is switched off, yet the icon stays because the other enemy still sees
		// the player.
		Assert.NotEqual(Color.clear, radar.color);
		Place(new Vector3(-40, 0, 0), 90);
		Run("2");
		Assert.Equal(Color.clear, radar.color);
	}

	[Fact]
	public void MusicJumpsBackToItsLoopPointAndStaysSingle () {
		Boot();
		AudioSource music = Music.Instance.GetComponent<AudioSource>();
		AudioClip clip = AudioClip.Create("loop", 44100 * 2, 1, 44100, false);
		// The clip is two seconds at 44100 Hz with its loop point at one second, so after passing
		// the end, playback sits between sample 44100 and 60000.
		Music.Instance.PlayMusic(clip, 44100);
		Run("90");
		Music.Instance.PlayMusic(clip, 44100);
		Run("40");
		Assert.True(music.isPlaying);
		Assert.InRange(music.timeSamples, 44100, 60000);
		// With -1 there is no loop point, and the one-second clip stops.
		Music.Instance.PlayMusic(AudioClip.Create("once", 44100, 1, 44100, false), -1);
		Run("70");
		Assert.False(music.isPlaying);
		GameObject second = new GameObject("Music", typeof(AudioSource), typeof(Music));
		// A second Music object is destroyed, and Instance keeps its original AudioSource.
		Assert.True(second == null);
		Assert.Same(music, Music.Instance.GetComponent<AudioSource>());
	}

	[Fact]
	public void AspectBoxPillarboxesAWideDisplay () {
		Demo();
		Camera cam = Camera.main;
		Assert.Equal(new Rect(0, 0, 1, 1), cam.rect);
		// A 16:9 view on a 2560x1080 display takes 1.778 / 2.370 = 0.75 of the width, leaving
		// 0.125 on each side.
		Screen.currentResolution = new Resolution { width = 2560, height = 1080 };
		Run("1 F4");
		Run("2");
		Assert.Equal(0.125f, cam.rect.x, 3);
		Assert.Equal(0.75f, cam.rect.width, 3);
	}

	[Fact]
	public void CameraPitchIsClampedAndSetsItsDepth () {
		Demo();
		Transform rig = Obj("Camera Rig").transform, cam = Camera.main.transform;
		// Holding down clamps pitch at 60 with the camera at -20; holding up clamps it at 320
		// (-40) with the camera at -7.
		Run("60 Vertical2=-1");
		Assert.Equal(60, rig.eulerAngles.x, 1);
		Assert.Equal(-20, cam.localPosition.z, 1);
		Run("90 Vertical2=1");
		Assert.Equal(320, rig.eulerAngles.x, 1);
		Assert.Equal(-7, cam.localPosition.z, 1);
	}

	[Fact]
	public void SceneChangeKeepsInputOffUntilTheFadeEnds () {
		Demo();
		Run("scene demoMain");
		Run("70 Horizontal=1");
		// For 70 steps after the scene change, input stays disabled and the player does not leave
		// the origin.
		Assert.True(InputController.disabled);
		Assert.Equal(Vector3.zero, Player.trans.position);
		Run("30");
		Run("30 Horizontal=-1");
		Assert.True(Player.trans.position.x < -10);
	}

	[Fact]
	public void FireballEndsOnTerrainOrAfterFiveSeconds () {
		Demo();
		ObjectPool pool = Obj("Pool - EnemyFireballs").GetComponent<ObjectPool>();
		// The low fireball starts just above terrain and ends within 3 steps, while the high one
		// lives until its five-second limit.
		GameObject low = pool.Activate(new Vector3(0, 0.5f, 50)), high = pool.Activate(new Vector3(0, 200, 0));
		low.GetComponent<EnemyFireball>().Setup(4.5f);
		high.GetComponent<EnemyFireball>().Setup(4.5f);
		Run("3");
		Assert.False(low.activeSelf);
		Run("290");
		Assert.True(high.activeSelf);
		Run("15");
		Assert.False(high.activeSelf);
		// Energy is still 150, so neither fireball hit the hero.
		Assert.Equal(150, HUDEnergy.energy);
	}

	[Fact]
	public void UntouchedPickupsFlickerThenGo () {
		Demo();
		Find<PickupSpawn>().Generate();
		MeshRenderer shown = (MeshRenderer) Field(Active("Pool - Pickups")[0].GetComponent<Pickup>(), "currentRend");
		Run("370");
		HashSet<bool> seen = new HashSet<bool>();
		for (int i = 0; i < 4; i++) seen.Add(Run("1") != null && shown.enabled);
		// Four sampled steps see the renderer both on and off, which is the flicker.
		Assert.Equal(2, seen.Count);
		Run("60");
		Assert.Empty(Active("Pool - Pickups"));
	}
}
