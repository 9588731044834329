/*
 * Builds each scene's objects in code when the host loads it: Register maps scene names to builder
 * methods, and each builder makes GameObjects through New, sizes their colliders through Box or
 * Terrain, and sets the fields that link components to one another. Host.Load runs a builder with
 * its building count raised, and while it is raised Sync holds back Awake, so the links set here
 * are in place before those components wake. demoMain builds the terrain, then four object pools
 * over turned-off prefabs, then the player rig, the HUD that needs it, the turret and the props.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The three scenes, built in code as the scene files would hold them. Art is blank placeholders.
// demoMain, seen from above (x east, z north, the ground's top at y = 0):
//   the player starts at the origin facing north; the NPC stands 20 north of it, the turret (Orudakoitan)
//   40 east facing west, the punching dummy at (-20, 10), the push-back block at (-20, -20), the door at
//   (0, -30) facing north, and two WallCast walls run east and west of x = 0 at z = -40.
public static class Scenes {

	public static void Register () {
		Host.Register("title", Title);
		Host.Register("demoMain", DemoMain);
		// The game-over scene holds only its music, looping from sample 0.
		Host.Register("sceneGameOver", () => Music("sceneGameOver", 0));
	}

	static void Title () {
		New("Fader", null, Vector3.zero, typeof(Fader)).GetComponent<Fader>().fadeTexture = new Texture2D(1, 1);
		New("SceneHandler", null, Vector3.zero, typeof(SceneHandler));
		New("GameManager", null, Vector3.zero, typeof(GameManager));
		New("Music", null, Vector3.zero, typeof(AudioSource), typeof(Music));
		Image controls = New("Controls", null, Vector3.zero, typeof(Image)).GetComponent<Image>();
		controls.color = Color.clear;
		TitleDemo title = New("Title", null, Vector3.zero, typeof(TitleDemo), typeof(InputController), typeof(AudioSource)).GetComponent<TitleDemo>();
		title.controls = controls;
		title.sfx = Clips("title", 4);
		title.mat = new[] { new Material() };
		Music("title", 0);
	}

	static void DemoMain () {
		// A 200 by 1 by 200 box centred at y = -0.5, so its top is at y = 0 and it spans -100 to
		// 100 on x and z.
		Terrain("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), TerrainType.Surface.Grass);
		foreach (int side in new[] { -1, 1 }) {
			// For side -1 the wall's centre is x = -50, so it spans x -100 to 0; for side 1 it
			// spans 0 to 100; both run y 0 to 20 and z -41 to -39.
			GameObject wall = Terrain("Wall " + (side < 0 ? "West" : "East"), new Vector3(side * 50, 10, -40), new Vector3(100, 20, 2), TerrainType.Surface.Normal);
			wall.layer = LayerMask.NameToLayer("WallCast");
			wall.AddComponent<WallCast>();
		}
		// Explosions and fireballs get fixed pools of 3 and 5; the pickup and cane-particle pools
		// are marked expandable.
		Pool("Pool - Explosions", Explosion(), 3, false);
		Pool("Pool - EnemyFireballs", Fireball(), 5, false);
		Pool("Pool - Pickups", Pickup(), 8, true);
		Pool("Pool - CaneParticles", CaneParticle(), 4, true);

		// The player is built before the HUD, which hands its text box to the player's camera.
		Player player = PlayerRig();
		Hud(player);
		Turret();

		GameObject dummy = New("PunchingDummy", null, new Vector3(-20, 0, 10), typeof(Rigidbody), typeof(PunchingDummy), typeof(MeshRenderer));
		dummy.GetComponent<Rigidbody>().drag = 1;
		// Height 6 with centre 3 puts the box from y 0 to 6, standing on the ground.
		Box(dummy, new Vector3(3, 6, 3), false, 3);

		GameObject npc = New("NPC", null, new Vector3(0, 0, 20), typeof(Talkable), typeof(MeshRenderer));
		npc.layer = LayerMask.NameToLayer("Interactable");
		// Yaw 180 turns its forward from north to south, toward the player's start 20 units away.
		npc.transform.eulerAngles = new Vector3(0, 180, 0);
		Box(npc, new Vector3(4, 6, 4), false, 3);
		npc.GetComponent<Talkable>().dialogue = new TextAsset("Welcome! Mind the |turret| to the east.");
		New("FocusPoint", npc.transform, new Vector3(0, 5, 0));
		New("Head", npc.transform, new Vector3(0, 5, 0), typeof(NPCHead));

		Box(New("PushBlock", null, new Vector3(-20, 0, -20), typeof(PushPlayerOff)), new Vector3(6, 6, 6), true, 3);
		New("Door", null, new Vector3(0, 0, -30), typeof(DoorScene)).GetComponent<DoorScene>().myID = 1;

		RenderSettings.skybox = new Material();
		New("Skybox", null, Vector3.zero, typeof(SkyboxRotate));
		GameObject sturm = New("Sturm", null, new Vector3(30, 0, 40), typeof(SturmRun), typeof(MeshRenderer));
		New("Water", null, new Vector3(-40, 0, 40), typeof(WaterDemo)).GetComponent<WaterDemo>().matWater = new Material();
		New("SlerpTest", null, new Vector3(30, 5, 50), typeof(SlerpTest)).GetComponent<SlerpTest>().target = sturm.transform;
		New("Old Camera", null, Vector3.zero, typeof(Animator), typeof(PlayerCameraOld)).GetComponent<PlayerCameraOld>().target = player.transform;
		// Loop point 44100 * 10 = 441000 samples, ten seconds into the 30-second, 44100 Hz clip
		// that Music creates.
		Music("demoMain", 44100 * 10);
	}

	static Player PlayerRig () {
		GameObject p = New("Player", null, Vector3.zero, typeof(CharacterController), typeof(InputController), typeof(AudioSource), typeof(Player));
		p.tag = "Player";
		CharacterController cc = p.GetComponent<CharacterController>();
		// Centre y 2.5 and height 5 put the capsule from y 0 to 5 over the player's origin, radius
		// 1.
		cc.center = new Vector3(0, 2.5f, 0);
		cc.radius = 1;
		cc.height = 5;

		// The model carries two AudioSources; only the second, index 1, gets a clip below, the
		// cane whoosh.
		GameObject model = New("Model", p.transform, Vector3.zero, typeof(Animator), typeof(AudioSource), typeof(AudioSource), typeof(PlayerCaneCollider), typeof(AnimationEvents));
		GameObject cane = New("Cane", model.transform, new Vector3(0, 1.5f, 2.5f), typeof(PlayerCane), typeof(AudioSource));
		CapsuleCollider caneCol = cane.AddComponent<CapsuleCollider>();
		caneCol.isTrigger = true;
		caneCol.radius = 1;
		caneCol.height = 4;
		// The cane's trigger capsule, radius 1 and 4 long, sits 2.5 ahead of the model and starts
		// switched off; PlayerCaneCollider and Player both get it as caneCollider.
		caneCol.enabled = false;
		PlayerCane pc = cane.GetComponent<PlayerCane>();
		cane.GetComponent<AudioSource>().clip = Clips("caneStrike", 1)[0];
		model.GetComponents<AudioSource>()[1].clip = Clips("caneWhoosh", 1)[0];
		pc.sfxHit = Clips("caneHit", 6);
		pc.hits = new List<int>();
		PlayerCaneCollider pcc = model.GetComponent<PlayerCaneCollider>();
		pcc.sfxCaneSwing = Clips("caneSwing", 3);
		pcc.caneCollider = caneCol;
		pcc.playerCane = pc;
		pcc.caneSwing = Enumerable.Range(1, 3).Select(i => Hidden(New("Trail" + i, model.transform, Vector3.zero, typeof(MeshRenderer)))).ToArray();
		pcc.matMouth = new Material();
		pcc.matEyes = new Material();

		// A 2 by 1 by 2 trigger at y = 5, the top of the 5-high capsule.
		Box(New("Head", p.transform, new Vector3(0, 5, 0), typeof(PlayerHead)), new Vector3(2, 1, 2), true);
		GameObject foot = New("Foot", p.transform, Vector3.zero, typeof(FootstepSound), typeof(AudioSource));
		// The foot trigger is centred on the player's origin, so it spans y -0.3 to 0.3.
		Box(foot, new Vector3(2, 0.6f, 2), true);
		New("LookPoint", p.transform, new Vector3(1.5f, 5.5f, -4));

		// The camera rig is a root object, not a child of the player, starting 7 above the origin;
		// Player gets its PlayerCamera and the Player Direction child.
		GameObject rig = New("Camera Rig", null, new Vector3(0, 7, 0), typeof(PlayerCamera), typeof(InputController));
		Transform dir = New("Player Direction", rig.transform, Vector3.zero).transform;
		GameObject cam = New("Main Camera", rig.transform, new Vector3(0, 0, -13), typeof(Camera), typeof(CameraAspectRatio));
		cam.tag = "MainCamera";
		// Euler x = 5 tilts the camera's forward 5 degrees down, looking at the rig from 13
		// behind.
		cam.transform.localRotation = Quaternion.Euler(5, 0, 0);

		Player player = p.GetComponent<Player>();
		player.playerDir = dir;
		player.playerCam = rig.GetComponent<PlayerCamera>();
		player.sfx = Clips("player", 4);
		player.sfxFootstep = Clips("footstep", 6);
		player.caneCollider = caneCol;
		player.playerCaneCollider = pcc;
		player.rend = new Renderer[] { New("Body", model.transform, Vector3.zero, typeof(MeshRenderer)).GetComponent<MeshRenderer>() };
		foot.GetComponent<FootstepSound>().player = player;
		foot.GetComponent<FootstepSound>().playerTrans = p.transform;
		return player;
	}

	static void Hud (Player player) {
		GameObject canvas = New("Canvas", null, Vector3.zero);
		GameObject bar = New("EnergyBar", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(HUDEnergy), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
		foreach (string part in new[] { "EnergyBack", "Energy", "BarTop" }) New(part, bar.transform, Vector3.zero, typeof(RectTransform));
		New("Spotted", bar.transform, Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>().color = Color.clear;
		AudioClip[] sounds = Clips("hud", 3);
		// The bar's three AudioSources get hud0, hud1 and hud2 in that order.
		for (int i = 0; i < 3; i++) bar.GetComponents<AudioSource>()[i].clip = sounds[i];

		GameObject box = New("TextBox", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(TextBox), typeof(AudioSource), typeof(CanvasGroup), typeof(InputController));
		// The text box starts invisible through its CanvasGroup alpha of 0.
		box.GetComponent<CanvasGroup>().alpha = 0;
		box.GetComponent<AudioSource>().clip = Clips("type", 1)[0];
		// This child's path, TextBox/Text, is where Game.Status reads the shown text from.
		New("Text", box.transform, Vector3.zero, typeof(RectTransform), typeof(Text));
		player.playerCam.textBox = new[] { box.GetComponent<TextBox>() };
	}

	static void Turret () {
		GameObject oru = New("Orudakoitan", null, new Vector3(40, 0, 0), typeof(Orudakoitan));
		// Yaw 270 turns its forward from north to west, toward the player's start 40 units away.
		oru.transform.eulerAngles = new Vector3(0, 270, 0);
		Box(oru, new Vector3(4, 6, 4), false, 3);
		Orudakoitan o = oru.GetComponent<Orudakoitan>();
		o.hp = 50;
		// The head curve rises from 0 past 1 to 1.2 at time 0.7, then settles at 1 by time 1.
		o.headCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 1.2f), new Keyframe(1, 1));
		Transform model = New("Model", oru.transform, Vector3.zero).transform;
		New("orudakoitanBase", model, Vector3.zero, typeof(MeshRenderer));
		New("orudakoitanHead", model, Vector3.zero, typeof(MeshRenderer));
		New("ExplosionPoint", oru.transform, new Vector3(0, 5, 0));
		GameObject radar = New("Radar", oru.transform, Vector3.zero, typeof(SphereCollider), typeof(EnemyRadar));
		radar.GetComponent<SphereCollider>().isTrigger = true;
		// The radar trigger's radius of 30 leaves the player's start, 40 away, outside it;
		// expandedRadius is 45.
		radar.GetComponent<SphereCollider>().radius = 30;
		radar.GetComponent<EnemyRadar>().expandedRadius = 45;
		PickupSpawn drops = New("Drops", oru.transform, new Vector3(0, 3, 0), typeof(PickupSpawn)).GetComponent<PickupSpawn>();
		drops.dropsZenny = new[] { 0, 2 };
		drops.dropsEnergy = new[] { 1 };
		drops.energyChance = 1;
	}

	static GameObject Explosion () {
		GameObject e = Prefab("Explosion", typeof(Explosion));
		e.GetComponent<Explosion>().sparkSprite = Enumerable.Range(0, 4).Select(i => new Sprite()).ToArray();
		New("explosionCore", e.transform, Vector3.zero, typeof(MeshRenderer));
		New("explosionSparks", e.transform, Vector3.zero, typeof(SpriteRenderer));
		New("explosionHaze", e.transform, Vector3.zero, typeof(SpriteRenderer));
		return e;
	}

	static GameObject Fireball () {
		GameObject f = Prefab("EnemyFireball", typeof(SphereCollider), typeof(EnemyFireball), typeof(MeshRenderer));
		f.GetComponent<SphereCollider>().isTrigger = true;
		f.GetComponent<SphereCollider>().radius = 1;
		return f;
	}

	static GameObject Pickup () {
		// AnimationEvents on this prefab calls Pickup.AnimationEnd once the Animator has run at
		// non-zero speed for collectLength seconds.
		GameObject p = Prefab("Pickup", typeof(Rigidbody), typeof(SphereCollider), typeof(Animator), typeof(Pickup), typeof(AnimationEvents));
		p.GetComponent<Rigidbody>().drag = 1;
		Box(New("pickups", p.transform, Vector3.zero), new Vector3(2, 2, 2), true);
		Pickup pickup = p.GetComponent<Pickup>();
		pickup.energyRend = Enumerable.Range(0, 2).Select(i => Hidden(New("energy" + i, p.transform, Vector3.zero, typeof(MeshRenderer)))).ToArray();
		pickup.zennyRend = Enumerable.Range(0, 5).Select(i => Hidden(New("zenny" + i, p.transform, Vector3.zero, typeof(MeshRenderer)))).ToArray();
		return p;
	}

	static GameObject CaneParticle () {
		GameObject p = Prefab("CaneParticle", typeof(Particle));
		foreach (string n in new[] { "Dust", "Sparks" }) New(n, p.transform, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>().duration = 0.5f;
		return p;
	}

	static GameObject New (string name, Transform parent, Vector3 localPosition, params Type[] types) {
		GameObject g = new GameObject(name, types);
		// SetParent with false keeps local values, so localPosition is then relative to the
		// parent, or in world space when parent is null.
		g.transform.SetParent(parent, false);
		g.transform.localPosition = localPosition;
		return g;
	}

	// Prefabs lie in the scene turned off, as the assets the pools copy.
	static GameObject Prefab (string name, params Type[] types) {
		GameObject g = New(name, null, Vector3.zero, types);
		// The prefab is turned off while the builder still runs, so Sync never wakes it or its
		// children while it stays inactive.
		g.SetActive(false);
		return g;
	}

	static void Pool (string name, GameObject prefab, int size, bool expandable) {
		ObjectPool pool = New(name, null, Vector3.zero, typeof(ObjectPool)).GetComponent<ObjectPool>();
		pool.prefab = prefab;
		pool.poolParent = pool.transform;
		// The pool list starts as size null entries, for example 8 for pickups.
		pool.pool = new List<GameObject>(new GameObject[size]);
		pool.expandable = expandable;
	}

	static GameObject Terrain (string name, Vector3 position, Vector3 size, TerrainType.Surface surface) {
		GameObject g = New(name, null, position, typeof(TerrainType), typeof(MeshRenderer));
		g.GetComponent<TerrainType>().myType = surface;
		g.AddComponent<BoxCollider>().size = size;
		return g;
	}

	static void Box (GameObject g, Vector3 size, bool trigger, float centerY = 0) {
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = size;
		// centerY lifts the box so one of height 2 * centerY rests on the object's origin, for
		// example height 6 and centerY 3 span 0 to 6; the default 0 centres it.
		b.center = new Vector3(0, centerY, 0);
		b.isTrigger = trigger;
	}

	static MeshRenderer Hidden (GameObject g) {
		MeshRenderer r = g.GetComponent<MeshRenderer>();
		r.enabled = false;
		return r;
	}

	static AudioClip[] Clips (string name, int count) {
		// Makes count mono clips named name0 onward, each 22050 samples at 44100 Hz, so half a
		// second long.
		return Enumerable.Range(0, count).Select(i => AudioClip.Create(name + i, 22050, 1, 44100, false)).ToArray();
	}

	static void Music (string scene, int loopPoint) {
		MusicInit m = New("MusicInit", null, Vector3.zero, typeof(MusicInit)).GetComponent<MusicInit>();
		// Each scene's music is a new MusicInit with a 30-second stereo clip, 44100 * 30 samples
		// at 44100 Hz, named after the scene; loopPoint is counted in samples.
		m.bgm = AudioClip.Create(scene, 44100 * 30, 2, 44100, false);
		m.loopPoint = loopPoint;
	}
}
