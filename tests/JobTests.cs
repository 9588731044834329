/*
 * Drives the game with Play lines made of a frame count and held inputs, such as "30
 * Horizontal=-1", then asserts on the state that results: fades, scene names in Run's report,
 * movement, combat numbers, turret, pickups, HUD, dialogue, camera, display settings, music,
 * footsteps and scenery. Each test boots anew, most of them straight into demoMain through Demo.
 * They place the player at fixed coordinates and reach components by hierarchy paths, so renaming
 * or moving scene objects breaks them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class JobTests {

	[Fact]
	public void TitleFadesInThenStartLoadsDemo () {
		Boot();
		// A precision of 1 compares to one decimal place; the fader starts opaque and is clear
		// after 50 frames.
		Assert.Equal(1, Fader.Color.a, 1);
		Run("50");
		Assert.Equal(0, Fader.Color.a);
		Run("1 Jump");
		Run("30");
		Assert.Equal(Color.white, Obj("Controls").GetComponent<Image>().color);
		Run("1 Start");
		// Input stays off while the next scene loads and is on again 150 frames later, when Run
		// reports demoMain.
		Assert.True(InputController.disabled);
		Run("150");
		Assert.Contains("scene=demoMain", Run("1"));
		Assert.False(InputController.disabled);
	}

	[Fact]
	public void WalkFollowsCameraAndFacesTheMove () {
		Demo();
		Run("30 Horizontal=-1");
		// Thirty frames of full left input carry the player past x = -10 and turn it to yaw 270,
		// which faces -x.
		Assert.True(Player.trans.position.x < -10);
		Assert.Equal(270, Player.trans.eulerAngles.y, 1);
		float x = Player.trans.position.x;
		Run("30 Horizontal=-1 Etc");
		// With Etc held, the same input covers only 0.5 to 3 units in 30 frames.
		Assert.InRange(x - Player.trans.position.x, 0.5f, 3);
		Run("620");
		Assert.Equal(1, Anim.GetInteger("idle"));
	}

	[Fact]
	public void JumpIsHigherWhileHeldThenLands () {
		Demo();
		float held = 0, hop = 0;
		// Keeps the highest y over 60 frames of held Jump; a null report from Run counts as height
		// 0.
		for (int i = 0; i < 60; i++) held = System.Math.Max(held, Run("1 Jump") == null ? 0 : Player.trans.position.y);
		Assert.Equal(Hero.sfx[0], Player.trans.GetComponent<AudioSource>().clip);
		Run("60");
		Assert.Equal(0, Player.trans.position.y, 3);
		Assert.True(Anim.GetBool("isGrounded"));
		Run("1 Jump");
		for (int i = 0; i < 60; i++) hop = System.Math.Max(hop, Run("1") == null ? 0 : Player.trans.position.y);
		// Held through the whole rise, the jump tops 8 units, while a single pressed frame gives a
		// hop of 0.3 to 2.
		Assert.True(held > 8 && hop > 0.3f && hop < 2, held + " " + hop);
	}

	[Fact]
	public void CaneComboHitsForTenTwentyThirty () {
		Demo();
		Place(new Vector3(44, 0, 0), 270);
		Run("1 Attack");
		Run("2");
		// At x = 44 facing -x, one swing reaches the turret within 3 frames: hp falls from 50 to
		// 40, then to 20 and to -10 as the combo deals 10, 20 and 30.
		Assert.Equal(40, Oru.hp);
		AudioSource[] swing = Obj("Player/Model").GetComponents<AudioSource>();
		PlayerCane cane = Find<PlayerCane>();
		Assert.Equal(Obj("Player/Model").GetComponent<PlayerCaneCollider>().sfxCaneSwing[0], swing[0].clip);
		Assert.True(swing[1].isPlaying && cane.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(cane.sfxHit[(int) TerrainType.Surface.Grass], cane.GetComponent<AudioSource>().lastOneShot);
		Assert.Equal(0.75f, Obj("Player/Model").GetComponent<PlayerCaneCollider>().matMouth.mainTextureOffset.y);
		Assert.Equal(2, Active("Pool - CaneParticles").Length);
		Run("14");
		Assert.True(Obj("Player/Model/Trail1").GetComponent<MeshRenderer>().enabled);
		Run("1 Attack");
		Run("2");
		Assert.Equal(20, Oru.hp);
		Run("24");
		Run("1 Attack");
		Run("2");
		Assert.Equal(3, Anim.GetInteger("attack"));
		Assert.Equal(-10, Oru.hp);
	}

	[Fact]
	public void TurretSeesShootsStopsAndExplodes () {
		Demo();
		Place(new Vector3(25, 0, 0), 90);
		Run("2");
		// In range, the radar radius is 45; from x = -40 it is back to 30.
		Assert.Equal(45, Obj("Orudakoitan/Radar").GetComponent<SphereCollider>().radius);
		Assert.True(Obj("Canvas/EnergyBar").GetComponent<AudioSource>().isPlaying);
		Assert.Single(Active("Pool - EnemyFireballs"));
		Run("200");
		// Two fireballs of 30 land in 200 frames, taking energy from 150 to 90; from x = -40 none
		// land in 300 frames.
		Assert.Equal(90, HUDEnergy.energy);
		Place(new Vector3(-40, 0, 0), 90);
		Run("300");
		Assert.Equal(90, HUDEnergy.energy);
		Assert.Equal(30, Obj("Orudakoitan/Radar").GetComponent<SphereCollider>().radius);
		Orudakoitan oru = Oru;
		// 50 damage empties the turret's hp: the base hides at once, the head rises within 10
		// frames, and 30 frames later the turret is off, leaving two explosions and three pickups.
		oru.TakeDamage(50, false);
		Assert.False(oru.transform.Find("Model/orudakoitanBase").gameObject.activeSelf);
		Run("10");
		Assert.True(oru.transform.Find("Model/orudakoitanHead").localPosition.y > 1);
		Run("30");
		Assert.False(oru.gameObject.activeSelf);
		Assert.Equal(2, Active("Pool - Explosions").Length);
		Assert.Equal(3, Active("Pool - Pickups").Length);
	}

	[Fact]
	public void FireballFliesToThePlayerAndHurts () {
		Demo();
		Place(new Vector3(25, 0, 0), 90);
		Run("30");
		// The first fireball has not arrived by frame 30 and lands by frame 60, taking 30 energy.
		Assert.Equal(150, HUDEnergy.energy);
		Run("30");
		Assert.Equal(120, HUDEnergy.energy);
		Assert.True(Anim.GetBool("hurt"));
		Assert.Equal(Hero.sfx[1], Player.trans.GetComponent<AudioSource>().clip);
	}

	[Fact]
	public void DamageHurtsAndEmptyEnergyEndsTheGame () {
		Demo();
		Hero.TakeDamage(30, Vector3.forward);
		Assert.Equal(120, HUDEnergy.energy);
		Run("90");
		HUDEnergy.energy = 1;
		// Energy 1 minus 30 falls below zero, so this hit kills: the player is knocked up, the
		// screen fades, and 300 frames later Run reports sceneGameOver.
		Hero.TakeDamage(30, Vector3.forward);
		Assert.True(Anim.GetBool("dead") && Anim.GetBool("hurtKnock"));
		Run("10");
		Assert.True(Player.trans.position.y > 1);
		Run("110");
		Assert.True(Fader.Color.a > 0.3f);
		Run("180");
		Assert.Contains("scene=sceneGameOver", Run("1"));
	}

	[Fact]
	public void PickupsFlyOutAndAreCollected () {
		Demo();
		Find<PickupSpawn>().Generate();
		GameObject[] drops = Active("Pool - Pickups");
		Run("20");
		Assert.All(drops, d => Assert.True(d.transform.position.y > 4));
		Run("280");
		Assert.All(drops, d => Assert.Equal(0.5f, d.transform.position.y, 2));
		HUDEnergy.energy = 100;
		foreach (GameObject d in drops) {
			// Standing half a unit below a drop's resting height of 0.5 puts the player on the
			// ground under it; three frames there collect the drop, and all three bring zenny to
			// 300 and energy from 100 to 150.
			Place(d.transform.position - Vector3.up * 0.5f, 0);
			Run("3");
		}
		Assert.Equal(300, HUDEnergy.zenny);
		Assert.Equal(150, HUDEnergy.energy);
		Assert.True(Obj("Canvas/EnergyBar").GetComponents<AudioSource>()[2].isPlaying);
		Run("30");
		Assert.Empty(Active("Pool - Pickups"));
	}

	[Fact]
	public void HudFollowsEnergyAndRadar () {
		Demo();
		HUDEnergy.energy = 90;
		Run("1");
		Assert.Equal(90, Obj("Canvas/EnergyBar/Energy").GetComponent<RectTransform>().sizeDelta.y);
		Assert.Equal(150, Obj("Canvas/EnergyBar/EnergyBack").GetComponent<RectTransform>().sizeDelta.y);
		HUDEnergy.energy = 400;
		Run("1");
		// Bar height follows energy up to the back bar's 150, so 400 shows as 150.
		Assert.Equal(150, Obj("Canvas/EnergyBar/Energy").GetComponent<RectTransform>().sizeDelta.y);
		Image radar = Obj("Canvas/EnergyBar/Spotted").GetComponent<Image>();
		Place(new Vector3(25, 0, 0), 90);
		Run("20");
		// Twenty frames after the turret spots the player, the icon is fading in at alpha 0.5 to
		// 0.99; two frames out of range clear it.
		Assert.InRange(radar.color.a, 0.5f, 0.99f);
		Place(new Vector3(-40, 0, 0), 90);
		Run("2");
		Assert.Equal(Color.clear, radar.color);
	}

	[Fact]
	public void EtcBeforeTheNpcOpensItsDialogue () {
		Demo();
		Place(new Vector3(0, 0, 15), 0);
		Run("1 Etc");
		Run("120");
		// After Etc beside the NPC, the model is hidden, the camera sits within 1 unit of
		// LookPoint and Run's report holds the dialogue text.
		Assert.False(Player.trans.Find("Model").gameObject.activeSelf);
		Assert.Equal(0, Vector3.Distance(Camera.main.transform.position, Player.trans.Find("LookPoint").position), 1);
		Assert.Contains("text=\"Welcome! Mind the <color=#0AFF83FF>turret</color> to the east.\"", Run("1"));
		Transform head = Obj("NPC/Head").transform;
		Assert.Equal(0, Vector3.Angle(head.forward, Player.trans.Find("LookPoint").position - head.position), 1);
	}

	[Fact]
	public void CameraOrbitsSlowsSnapsAndHidesWalls () {
		Demo();
		Transform rig = Obj("Camera Rig").transform;
		Run("30 Horizontal2=1");
		Assert.Equal(260, rig.eulerAngles.y, 0);
		Run("30 Horizontal2=1 Etc");
		// Holding Etc slows the orbit: thirty frames move the rig only from 260 to 235 degrees.
		Assert.Equal(235, rig.eulerAngles.y, 0);
		Run("1 Mouse=1200,360");
		Assert.Equal(231, rig.eulerAngles.y, 0);
		Run("1 F6");
		Run("1 Mouse=1200,360");
		// A mouse move turns the rig 4 degrees; after F6 the same move turns it no further.
		Assert.Equal(231, rig.eulerAngles.y, 0);
		Run("1 Camera_Snap");
		Run("60");
		Assert.Equal(0, Quaternion.Angle(rig.rotation, Player.trans.rotation), 1);
		Place(new Vector3(-20, 0, -30), 0);
		Run("2");
		MeshRenderer west = Obj("Wall West").GetComponent<MeshRenderer>();
		// From x = -20 the west wall is hidden; at x = 20 it shows again and the east wall hides.
		Assert.False(west.enabled);
		Place(new Vector3(20, 0, -30), 0);
		Run("2");
		Assert.True(west.enabled);
		Assert.False(Obj("Wall East").GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void DisplaySettingsAreKeptForTheNextStart () {
		Demo();
		Run("1 F1");
		Run("2");
		Assert.Equal(1920, Screen.width);
		Run("1 F4");
		Run("2");
		Camera cam = Camera.main;
		// F4 letterboxes the camera: a height of 0.9 from y = 0.05 leaves bars of 0.05 above and
		// below.
		Assert.Equal(0.05f, cam.rect.y, 3);
		Assert.Equal(0.9f, cam.rect.height, 3);
		Assert.Equal(-500, Obj("Main Camera/Aspect Ratio Box").GetComponent<Camera>().depth);
		Run("1 Alpha2");
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Run("1 Escape");
		Assert.False(Host.running);
		// Demo(true) reuses the prefs file, so the full-screen and screen-size settings saved
		// before Escape are read again.
		Demo(true);
		Run("2");
		Assert.True(GameManager.toggleFullScreen);
		Assert.Equal(0, PlayerPrefs.GetInt("ScreenSize"));
		Run("1 F4");
		Run("2");
		Assert.Equal(1920, Screen.width);
		Assert.Equal(1080, Screen.height);
	}

	[Fact]
	public void OneMusicPlayerPlaysEachScenesClip () {
		Boot();
		AudioSource music = Music.Instance.GetComponent<AudioSource>();
		Assert.Equal("title", music.clip.name);
		Run("50");
		Run("1 Start");
		Run("150");
		Assert.Same(music, Music.Instance.GetComponent<AudioSource>());
		Assert.Equal("demoMain", music.clip.name);
		Assert.True(music.isPlaying && music.loop);
		Music.Instance.ChangeVolume(0.5f);
		Assert.Equal(0.5f, music.volume);
		Music.Instance.FadeOutMusic(0.5f);
		Run("40");
		Assert.Null(music.clip);
		Assert.False(music.isPlaying);
		// After the fade, the clip is cleared and playback stopped, while the volume returns to
		// the 0.5 set before it.
		Assert.Equal(0.5f, music.volume);
	}

	[Fact]
	public void SceneChangeThroughADoorPlacesThePlayer () {
		Demo();
		Run("scene demoMain 1");
		Run("150");
		// Loading demoMain with the extra argument 1 puts the player at (0, 0, -28) at yaw 0.
		Assert.Equal(new Vector3(0, 0, -28), Player.trans.position);
		Assert.Equal(0, Player.trans.eulerAngles.y, 1);
	}

	[Fact]
	public void LandingPlaysTheGroundsFootstep () {
		Demo();
		AudioSource foot = Obj("Player/Foot").GetComponent<AudioSource>();
		Assert.Null(foot.lastOneShot);
		Run("1 Jump");
		Run("60");
		Assert.Equal(Hero.sfxFootstep[(int) TerrainType.Surface.Grass], foot.lastOneShot);
	}

	[Fact]
	public void PushBlockAndWallsBackThePlayerOff () {
		Demo();
		// At z = -20 the player is pushed back past z = -22 within 10 frames; at z = -38.5,
		// against the wall, it stays put until an attack moves it off.
		Place(new Vector3(-20, 0, -20), 0);
		Run("10");
		Assert.True(Player.trans.position.z < -22);
		Place(new Vector3(-20, 0, -38.5f), 180);
		Run("10");
		Assert.Equal(-38.5f, Player.trans.position.z, 2);
		Run("1 Attack");
		Run("5");
		Assert.True(Player.trans.position.z > -38.3f);
	}

	[Fact]
	public void CaneHitPushesTheDummyAway () {
		Demo();
		Place(new Vector3(-20, 0, 6), 0);
		Run("1 Attack");
		Run("30");
		// One cane hit from z = 6 sends the dummy beyond z = 11 within 30 frames.
		Assert.True(Obj("PunchingDummy").transform.position.z > 11);
	}

	[Fact]
	public void SceneryMoves () {
		Demo();
		Transform slerp = Obj("SlerpTest").transform, sturm = Obj("Sturm").transform;
		Vector3 before = slerp.position;
		Run("60 Mouse_X=1");
		Assert.True(RenderSettings.skybox.GetFloat("_Rotation") < 0);
		Assert.True(sturm.eulerAngles.y > 60);
		// The water offset moves 0.2 per second of game time, so after 3 seconds it is 0.6.
		Assert.Equal(Time.time * 0.2f, Obj("Water").GetComponent<WaterDemo>().matWater.mainTextureOffset.x, 3);
		Assert.Equal(10, Vector3.Distance(slerp.position, sturm.position), 2);
		Assert.True(Vector3.Distance(slerp.position, before) > 1);
		Find<PlayerCameraOld>().AnimTime(0.3f);
		Assert.True(Obj("Old Camera").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CameraPlayerV"));
		Particle p = Obj("Pool - CaneParticles").GetComponent<ObjectPool>().Activate(Vector3.one).GetComponent<Particle>();
		p.Setup(0);
		Run("20");
		Assert.True(p.gameObject.activeSelf);
		Run("20");
		// A pooled particle set up with 0 is still on after 20 frames and off after 40.
		Assert.False(p.gameObject.activeSelf);
	}
}
