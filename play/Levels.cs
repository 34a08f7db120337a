// The title and play levels that Unity's scenes would hold, built in code (layout: README); clips are blank, named after their fields.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the title and play levels in code; the two static fields keep objects from the last build
/// so the printing code in Program can read them.
/// </summary>
public static class Levels {
	/// <summary>
	/// Set by every Fader call, so it points at the fader of whichever level was built last, since
	/// both Title and Play make one.
	/// </summary>
	public static LevelFader fader;
	/// <summary>
	/// Assigned only in Play, so building the title leaves it at its earlier value.
	/// </summary>
	public static Text fps;

	/// <summary>
	/// Main calls this before Engine.Load("title"), so that level name must already be in the table
	/// when loading starts.
	/// </summary>
	public static void Register(){
		Engine.levels["title"] = Title;
		Engine.levels["playScene"] = Play;
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are taken relative to the parent when
	/// one is given.
	/// </summary>
	static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null){
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	// a box, with an Interactable where it has a text
	static GameObject Thing(string name, float x, float y, float z, float width, float height, float depth, string text = null, Transform parent = null){
		GameObject o = Make(name, x, y, z, parent);
		o.AddComponent<BoxCollider>().size = new Vector3(width, height, depth);
		if(text != null){
			o.AddComponent<Interactable>().displayText = text;
		}
		return o;
	}

	static void Trigger(GameObject o, float radius, int layer){
		SphereCollider sphere = o.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = true;
		o.layer = layer;
	}

	/// <summary>
	/// Each call makes a separate new object with no parent and adds a single component of type T
	/// to it.
	/// </summary>
	static T UI<T>(string name) where T : Component, new() => Make(name).AddComponent<T>();

	/// <summary>
	/// Fields are read from the static type T, not from the runtime type. Every AudioClip field
	/// gets a new clip named after the field, and every AudioClip[] field gets a one-element array
	/// holding such a clip. A clip is built for other fields too, but it is never stored.
	/// </summary>
	static T Clips<T>(T script){
		foreach(FieldInfo field in typeof(T).GetFields()){
			AudioClip clip = new AudioClip { name = field.Name };
			if(field.FieldType == typeof(AudioClip)){
				field.SetValue(script, clip);
			}
			if(field.FieldType == typeof(AudioClip[])){
				field.SetValue(script, new[]{ clip });
			}
		}
		return script;
	}

	static LevelFader Fader(){
		Image image = UI<Image>("Fader");
		image.color = Color.black;
		return fader = image.gameObject.AddComponent<LevelFader>();
	}

	/// <summary>
	/// All doors share y 1.5, z -6.6 and a 1.2 × 3 × 0.2 box, and differ only in x. The renderer
	/// starts with two empty material slots. statusMaterials holds "unlocked" at index 0 and
	/// "locked" at index 1.
	/// </summary>
	static Door Door(string name, float x, bool locked){
		GameObject o = Thing(name, x, 1.5f, -6.6f, 1.2f, 3, 0.2f, "open the door");
		o.AddComponent<AudioSource>();
		Door door = Clips(o.AddComponent<Door>());
		door.locked = locked;
		door.doorTransform = Make(name + "Panel", 0, 0, 0, o.transform).transform;
		door.doorRenderer = o.AddComponent<Renderer>();
		door.doorRenderer.sharedMaterials = new Material[2];
		door.statusMaterials = new[]{ new Material { name = "unlocked" }, new Material { name = "locked" } };
		return door;
	}

	static void Title(){
		UI<TitleScreen>("TitleScreen").fader = Fader();
	}

	static void Play(){
		Thing("Loot", 2, 1.55f, -6.7f, 0.4f, 0.4f, 0.4f, "take the loot").AddComponent<Loot>();
		Thing("Loot", 6, 1.55f, 10, 0.4f, 0.4f, 0.4f, "take the loot").AddComponent<Loot>();
		// Clips runs here, before the player's gun sound copies gc.gunShot further down.
		GameController gc = Clips(UI<GameController>("GameController"));
		gc.collectAudio = gc.gameObject.AddComponent<AudioSource>();
		gc.alarmSound = UI<AudioSource>("Alarm");
		// The chained assignment gives both alarmVol and the alarm's volume the value 0.1.
		gc.alarmVol = gc.alarmSound.volume = 0.1f;
		gc.lootText = UI<Text>("LootText");
		gc.keycardImage = new[]{ UI<Image>("GreenKeycard"), UI<Image>("YellowKeycard"), UI<Image>("RedKeycard") };
		foreach(Image icon in gc.keycardImage){
			// An alpha of 0.3 leaves the green, yellow and red icons dimmed.
			icon.color = new Color(1, 1, 1, 0.3f);
		}
		gc.fader = Fader();
		gc.gameOverScreen = Make("GameOverScreen");
		// Shown prints GAME OVER or THE END from activeSelf, so both screens start inactive.
		gc.gameOverScreen.SetActive(false);
		gc.gameEndScreen = Make("GameEndScreen");
		gc.gameEndScreen.SetActive(false);
		// The same FPSText is the HUDFPS's text and Levels.fps.
		fps = UI<HUDFPS>("FPS").text = UI<Text>("FPSText");
		UI<VisibilityHUD>("VisibilityHUD").image = UI<Image>("VisibilityImage");
		GameObject hit = Make("HitParticle", 0, -50);
		hit.AddComponent<ParticleSystem>();
		hit.AddComponent<AudioSource>();
		Trigger(hit, 5, 2);
		gc.hitParticle = hit.AddComponent<HitParticle>();

		// The box spans x from -10 to 10 and z from -10 to 18, with its top at y 0. The player
		// below is centred at 0.9 with a height of 1.8, so its feet rest at 0.
		GameObject floor = Thing("Floor", 0, -0.5f, 4, 20, 1, 28);
		floor.tag = "Floor";
		// lightmapIndex 0 points at the single entry set on the next line.
		floor.AddComponent<Renderer>().lightmapIndex = 0;
		LightmapSettings.lightmaps = new[]{ new LightmapData { lightmapFar = new Texture2D { width = 1, height = 3, pixels = new[]{ new Color(0.1f, 0.1f, 0.1f), Color.white, Color.white } } } };
		Thing("Wall", -3, 1.5f, 2, 2, 3, 0.4f);

		GameObject player = Thing("Player", 0, 0.9f, -8, 0.6f, 1.8f, 0.6f);
		player.tag = "Player";
		player.AddComponent<Rigidbody>();
		PlayerScript ps = gc.player = player.AddComponent<PlayerScript>();
		ps.inventory = player.AddComponent<Inventory>();
		ps.checkVisibility = player.AddComponent<CheckVisibility>();
		player.AddComponent<Checkintractability>().interactableText = UI<Text>("Prompt");
		player.AddComponent<Steps>().p = ps;
		ps.gunSound = player.AddComponent<AudioSource>();
		ps.gunSound.clip = gc.gunShot;
		ps.FPSanim = player.AddComponent<Animator>();
		ps.FPSanim.clips["speed"] = new[]{ (0.5f, "Step") };
		ps.bulletsText = UI<Text>("BulletsText");
		// 1 << 2 | 1 << 8 is 260, so the mask keeps every layer except 2 and 8. Layer 2 holds the
		// hit particle and the sound trigger, and layer 8 holds the stealth kill trigger. The
		// enemy reuses the same mask.
		ps.mask = ~(1 << 2 | 1 << 8);
		// PlayerScript turns the head around, so the camera turns back
		ps.head = Make("Head", 0, 0.65f, 0, player.transform).transform;
		ps.head.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
		GameObject camera = Make("Camera", 0, 0, 0, ps.head);
		// A local 180° under a head at 180° gives 360°, so the camera faces the player's forward
		// while the head is unturned.
		camera.transform.localRotation = ps.head.localRotation;
		camera.AddComponent<Camera>();
		ps.muzzleParticle = Make("Muzzle", 0, 0, 0, camera.transform).AddComponent<ParticleSystem>();
		GameObject sound = Make("SoundTrigger", 0, 0, 0, player.transform);
		Trigger(sound, 0, 2);
		sound.AddComponent<SoundTrigger>();

		// The enemy starts at z -3, which is the first waypoint. The second waypoint is at z 16.
		GameObject enemy = Make("Enemy", 0, 0, -3);
		EnemyScript es = enemy.AddComponent<EnemyScript>();
		enemy.AddComponent<NavMeshAgent>();
		Animator animator = enemy.AddComponent<Animator>();
		animator.clips["shoot"] = new[]{ (0f, "ShootStart"), (0.3f, "Shoot"), (0.6f, "ShootEnd") };
		// The enemy's animator shares the player's speed entry as the same array object.
		animator.clips["speed"] = ps.FPSanim.clips["speed"];
		es.headAudio = enemy.AddComponent<AudioSource>();
		enemy.AddComponent<Steps>().e = es;
		es.wayPoints = new[]{ Make("WayPoint", 0, 0, -3).transform, Make("WayPoint", 0, 0, 16).transform };
		es.waitTimes = new float[0];
		es.mask = ps.mask;
		es.head = Make("EnemyHead", 0, 1.6f, 0, enemy.transform).transform;
		es.shotPos = Make("ShotPosition", 0, 1.5f, 0.2f, enemy.transform).transform;
		es.muzzleParticle = es.shotPos.gameObject.AddComponent<ParticleSystem>();
		GameObject body = Thing("EnemyBody", 0, 1, 0, 0.6f, 2, 0.6f, null, enemy.transform);
		body.tag = "Enemy";
		body.AddComponent<Rigidbody>().isKinematic = true;
		es.bloodPrefab = Make("Blood");
		es.bloodPrefab.AddComponent<ParticleSystem>();
		es.bloodPrefab.AddComponent<BloodParticle>();
		// It is taken out of Engine.objects after its components are added, so it is reached only
		// through es.bloodPrefab.
		Engine.objects.Remove(es.bloodPrefab);
		// Local z -0.8 places this trigger box just behind the enemy's centre.
		es.stealthKillTrigger = Thing("StealthKillTrigger", 0, 1, -0.8f, 1, 2, 1, "kill him silently", enemy.transform);
		es.stealthKillTrigger.layer = 8;
		es.stealthKillTrigger.GetComponent<BoxCollider>().isTrigger = true;
		es.stealthKillTrigger.AddComponent<StealthKill>();

		foreach(float z in new[]{ -6.8f, -6.6f }){
			Thing("Keycard", 4, 1.55f, z, 0.2f, 0.2f, 0.2f, "take the keycard").AddComponent<Item>();
		}
		GameObject reader = Thing("CardReader", 6, 1.55f, -6.7f, 0.3f, 0.3f, 0.3f, "use the card reader");
		LockKeyCard lockKeyCard = reader.AddComponent<LockKeyCard>();
		lockKeyCard.door = Door("LockedDoor", 8, true);
		// The reader's own Interactable is the only lock listed for the locked door.
		lockKeyCard.locks = new[]{ reader.GetComponent<Interactable>() };
		Door("Door", -2, false);
		Door("EndDoor", -5, false).endGameDoor = true;
		GameObject lamp = Thing("Lamp", -7, 1.55f, -6.7f, 0.2f, 0.2f, 0.2f);
		lamp.AddComponent<Light>();
		// Layer 0 leaves the lamp's 1.5 radius trigger inside the masks that exclude layers 2 and
		// 8.
		Trigger(lamp, 1.5f, 0);
		lamp.AddComponent<StealthLight>();
	}
}
