// A test for each job of ../shared/JOBS.md, then the rules they rest on, played through the start's levels (layout: README).
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game {
	/// <summary>
	/// These getters look things up on each use, so after a reload they return the new level's
	/// objects; Find throws if no object has the name.
	/// </summary>
	protected static GameController gc => GameController.gc;
	protected static PlayerScript player => gc.player;
	protected static EnemyScript enemy => Find("Enemy").GetComponent<EnemyScript>();
	protected static NavMeshAgent agent => enemy.GetComponent<NavMeshAgent>();
	protected static Vector3 velocity => player.rigidbody.velocity;
	protected static string prompt => player.GetComponent<Checkintractability>().interactableText.text;
	protected static float fade => Levels.fader.GetComponent<Image>().color.a;
	protected static GameObject Find(string name) => Engine.objects.First(o => o.name == name);
	protected static void AssertPlayed(string clip, string source) => Assert.Contains("sound " + clip + " from " + source, Engine.output);

	/// <summary>
	/// Sets the culture as Program.Main does, so values such as Vertical=-0.5 parse with a dot.
	/// </summary>
	protected static void Load(string level, params string[] steps){
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Levels.Register();
		Engine.Load(level);
		Run(steps);
	}

	protected static void Play(params string[] steps) => Load("playScene", steps);

	protected static void AssertRReloadsTheLevel(){
		GameController before = gc;
		// R is pressed on one frame, then 60 frames (1.2 s) run; a reload brings a new
		// GameController, so the check is by reference.
		Run("1 R", "60");
		Assert.NotSame(before, gc);
	}

	protected static void Run(params string[] steps){
		Engine.output.Clear();
		foreach(string step in steps){
			Program.Step(step);
		}
	}
}

/// <summary>
/// Frame counts run at the default 0.02 s, so 50 frames are one second.
/// </summary>
public class JobTests : Game {
	[Fact]
	public void Title_ClickFadesToBlackThenLoadsThePlayScene(){
		Load("title", "60");
		Assert.False(Screen.lockCursor);
		// The click is pressed on the first frame only; 30 frames (0.6 s) later the screen is more
		// than half black, and 30 more reach the play scene.
		Run("1 Mouse0", "30");
		Assert.True(fade > 0.5f);
		Run("30");
		Assert.Equal("playScene", Application.loadedLevelName);
	}

	[Fact]
	public void LevelStart_FadesInLogsStartLocksTheCursorAndFillsTheHud(){
		Screen.lockCursor = false;
		Play("1");
		Assert.Equal(0.98f, fade, 3);
		Assert.Contains("START", Engine.output);
		Assert.True(Screen.lockCursor);
		Assert.Equal("0 / 2 Loot", gc.lootText.text);
		Assert.Equal("6 / 6 Bullets", player.bulletsText.text);
	}

	[Fact]
	public void Moving_WalksRunsCrouchesJumpsFromTheGroundAndLooksWithinLimits(){
		Play("10 Vertical=1");
		Assert.Equal(2, velocity.magnitude, 3);
		Run("10 Vertical=1 LeftShift");
		Assert.Equal(4, velocity.magnitude, 3);
		Run("10 Vertical=1 LeftControl");
		Assert.Equal(1, velocity.magnitude, 3);
		Assert.True(player.head.localPosition.y < 0.1f);
		// at 100 frames a second, pressed on a frame without a physics step
		Time.deltaTime = 0.01f;
		// Each frame adds 0.01 to the physics accumulator and steps while it is above 0: the "1"
		// steps and leaves it at -0.01, so the Space frame gets no FixedUpdate and the next frame
		// does.
		Run("1", "2 Space");
		Time.deltaTime = 0.02f;
		Assert.True(velocity.y > 4);
		// Space again five frames into the jump must not give a fresh jump.
		Run("5", "2 Space");
		Assert.True(velocity.y < 4);
		// Program.Step turns _ into a space, so Mouse_X sets the "Mouse X" axis; 10 frames yield
		// 40 degrees of turn, and 30 frames of Mouse Y end at a 60 degree head pitch.
		Run("10 Mouse_X=1", "30 Mouse_Y=1");
		Assert.Equal(40, player.transform.rotation.eulerAngles.y, 1);
		Assert.Equal(60, player.head.localEulerAngles.x, 1);
	}

	[Fact]
	public void Prompt_ShowsTheInteractableWithinOneAndAHalfMetres(){
		Play("1");
		Assert.Equal("", prompt);
		// 50 frames to the right bring the loot within 1.5 m, and 13 frames back take it out of
		// reach again.
		Run("50 Horizontal=1");
		Assert.Equal("Press E to take the loot", prompt);
		Run("13 Vertical=-1");
		Assert.Equal("", prompt);
	}

	[Fact]
	public void Loot_IsCollectedWithE(){
		Play("50 Horizontal=1", "1 E");
		Assert.Equal("1 / 2 Loot", gc.lootText.text);
		AssertPlayed("collectSound", "GameController");
		Assert.Single(Engine.objects, o => o.name == "Loot");
	}

	[Fact]
	public void Keycard_IsHeldOnceAndLightsItsIcon(){
		Play("100 Horizontal=1", "1 E");
		Assert.Equal(new[]{ Inventory.Items.KeyCardGreen }, player.inventory.ownedItems);
		Assert.Equal(1, gc.keycardImage[0].color.a);
		Assert.Single(Engine.objects, o => o.name == "Keycard");
		// A second E still leaves one card owned, and by then the Keycard object is gone.
		Run("1 E");
		Assert.Single(player.inventory.ownedItems);
		Assert.DoesNotContain(Engine.objects, o => o.name == "Keycard");
	}

	[Fact]
	public void CardReader_UnlocksItsDoorOnlyWithTheCard(){
		Play("150 Horizontal=1", "1 E");
		Door door = Find("LockedDoor").GetComponent<Door>();
		AssertPlayed("lockedDoor", "LockedDoor");
		Assert.Equal("locked", door.doorRenderer.sharedMaterials[1].name);
		// Back 50 frames to the keycard reached at 100 frames, take it, return to the reader and
		// use it, then one frame more.
		Run("50 Horizontal=-1", "1 E", "50 Horizontal=1", "1 E", "1");
		AssertPlayed("unlockDoor", "LockedDoor");
		Assert.Equal("unlocked", door.doorRenderer.sharedMaterials[1].name);
		Assert.Null(Find("CardReader").GetComponent<Interactable>());
		// 50 frames further to the unlocked door, where E opens it and disables its collider.
		Run("50 Horizontal=1", "1 E");
		Assert.False(door.collider.enabled);
	}

	[Fact]
	public void Door_SlidesOpenWaitsThreeSecondsAndShuts(){
		Play("50 Horizontal=-1", "1 E", "100");
		Door door = Find("Door").GetComponent<Door>();
		AssertPlayed("openDoor", "Door");
		Assert.False(door.collider.enabled);
		Assert.True(door.doorTransform.localPosition.x <= -1.5f);
		// 250 more frames (5 s) cover the three-second wait and the slide back.
		Run("250");
		Assert.True(door.collider.enabled);
		Assert.Equal(0, door.doorTransform.localPosition.x);
	}

	[Fact]
	public void EndDoor_ShowsTheEndStopsThePlayerAndRReloads(){
		Play("125 Horizontal=-1", "1 E");
		Assert.True(gc.gameEndScreen.activeSelf);
		Vector3 stopped = player.transform.position;
		Run("10 Vertical=1");
		Assert.Equal(stopped, player.transform.position);
		AssertRReloadsTheLevel();
	}

	[Fact]
	public void Shooting_SpendsABulletKillsTheEnemyAndRicochetsOffWalls(){
		// 950 idle frames (19 s) let the patrol move on before the 200-frame walk that makes the
		// enemy aware.
		Play("950", "200 Vertical=1");
		Assert.Contains(enemy, gc.awareEnemies);
		Run("1 Mouse0");
		Assert.Equal("5 / 6 Bullets", player.bulletsText.text);
		Assert.Contains("particles 30 from Muzzle", Engine.output);
		AssertPlayed("gunShot", "Player");
		AssertPlayed("deathSounds", "Enemy");
		Assert.True(Find("EnemyBody").rigidbody.velocity.z > 10);
		Assert.DoesNotContain(enemy, gc.awareEnemies);
		// A fresh level: the shot hits a wall, and the hit particle sits at z 1.8.
		Play("75 Horizontal=-1", "1 Mouse0", "1");
		Assert.Equal(1.8f, Find("HitParticle").transform.position.z, 3);
		AssertPlayed("ricochetSounds", "HitParticle");
		AssertPlayed("awarePlayer", "Enemy");
	}

	[Fact]
	public void StealthKill_FromBehindKillsSilentlyWithoutABullet(){
		Play("118 Vertical=1");
		Assert.False(enemy.seenPlayer);
		Assert.Equal("Press E to kill him silently", prompt);
		Run("1 E");
		AssertPlayed("stealthKill", "Player");
		AssertPlayed("deathSounds", "Enemy");
		Assert.Equal("6 / 6 Bullets", player.bulletsText.text);
		// No bullet push: the body is released from kinematic but keeps zero forward speed.
		Rigidbody body = Find("EnemyBody").rigidbody;
		Assert.False(body.isKinematic);
		Assert.Equal(0, body.velocity.z);
	}

	[Fact]
	public void Visibility_FollowsTheLightmapUnderThePlayer(){
		Play("5 Vertical=1 LeftShift");
		Assert.Equal(0.5f, player.visibility);
		Play("125 Horizontal=1", "200 Vertical=1", "5");
		float lit = player.visibility;
		Assert.InRange(lit, 0.5f, 0.65f);
		Assert.Equal(lit, Find("VisibilityImage").GetComponent<Image>().color.r, 3);
		// Against the lit value: crouching scales it by 0.8, and moving while running by 1.5.
		Run("5 LeftControl");
		Assert.Equal(lit * 0.8f, player.visibility, 3);
		Run("5 LeftShift Horizontal=1");
		Assert.Equal(lit * 1.5f, player.visibility, 3);
		Play("75 Vertical=-1");
		Assert.Equal(1, player.visibility);
	}

	[Fact]
	public void Patrol_WalksTheWaypointsBackAndForthAtWalkSpeed(){
		Play("50");
		// After 1 s the enemy stands at z -2; 1000 frames (20 s) later it is at z 13.8.
		Assert.Equal(-2, enemy.transform.position.z, 1);
		Assert.Equal(enemy.walkSpeed, agent.speed);
		Run("1000");
		Assert.Equal(13.8f, enemy.transform.position.z, 1);
	}

	[Fact]
	public void Sight_TheEnemyRunsAtTheSeenPlayerRaisesTheAlarmAndShootsHim(){
		Play("950", "200 Vertical=1");
		AssertPlayed("seenPlayer", "Enemy");
		Assert.True(enemy.running);
		Assert.Contains(enemy, gc.awareEnemies);
		// 100 frames (2 s) are enough for the alarm to rise past half volume and for the enemy to
		// shoot.
		Run("100");
		Assert.True(gc.alarmSound.volume > 0.5f);
		AssertPlayed("gunShot", "Enemy");
		Assert.True(player.dead);
	}

	[Fact]
	public void Hearing_TheEnemyGoesWhereItHeardThePlayerAndReturnsAfterFiveSeconds(){
		Play("1");
		SphereCollider sound = Find("SoundTrigger").GetComponent<SphereCollider>();
		// The radius is 2 after the first frame, 4 while running and 0 while crouching.
		Assert.Equal(2, sound.radius);
		// crouch on the frame that the enemy hears, so that it turns to a quiet player in the dark
		Run("12 Vertical=1 LeftShift");
		Assert.Equal(4, sound.radius);
		Run("1 LeftControl Vertical=1");
		AssertPlayed("awarePlayer", "Enemy");
		Assert.Equal(player.transform.position.z, agent.destination.z, 3);
		// 260 frames are 5.2 s, just past the five seconds after which the enemy heads back to z
		// 16.
		Run("260 LeftControl Horizontal=1 Vertical=-0.5");
		Assert.Equal(0, sound.radius);
		Assert.False(enemy.seenPlayer);
		Assert.Equal(16, agent.destination.z);
	}

	[Fact]
	public void LosingThePlayer_TheEnemyForgetsHimAtTheLastSeenSpot(){
		Play("75 Horizontal=-1", "265 Vertical=1", "640");
		Assert.True(enemy.seenPlayer);
		// back behind the wall before the enemy comes within 10 m, and crouch there
		Run("25 Vertical=-1", "500 LeftControl");
		AssertPlayed("forgotPlayer", "Enemy");
		Assert.False(enemy.seenPlayer);
		Assert.DoesNotContain(enemy, gc.awareEnemies);
		Assert.Equal(16, agent.destination.z);
		// 500 more frames (10 s) bring the alarm back to alarmVol.
		Run("500 LeftControl");
		Assert.Equal(gc.alarmVol, gc.alarmSound.volume, 2);
	}

	[Fact]
	public void Death_ShowsGameOverAfterThreeSecondsAndRReloads(){
		Play("950", "200 Vertical=1", "100");
		Assert.Contains("dead", player.FPSanim.triggers);
		AssertPlayed("deathSounds", "Player");
		Assert.False(gc.gameOverScreen.activeSelf);
		// 150 frames are the three seconds before the game-over screen shows.
		Run("150");
		Assert.True(gc.gameOverScreen.activeSelf);
		AssertRReloadsTheLevel();
	}

	[Fact]
	public void Escape_TogglesTheCursorLock(){
		Play("1", "1 Escape");
		Assert.False(Screen.lockCursor);
		Run("1 Escape");
		Assert.True(Screen.lockCursor);
	}

	[Fact]
	public void FpsCounter_ShowsTheFramesPerSecondEveryHalfSecond(){
		Play("20");
		Assert.Equal("", Levels.fps.text);
		// 20 frames are 0.4 s, too soon; after 30 (0.6 s) the count has passed half a second and
		// shows 1 / 0.02 = 50.
		Run("10");
		Assert.Equal("50.00 FPS", Levels.fps.text);
	}

	[Fact]
	public void Footsteps_PlayARunClipWhenRunningElseAWalkClip(){
		Play("30 Horizontal=1 LeftShift");
		AssertPlayed("footStepsRun", "Player");
		AssertPlayed("footStepsWalk", "Enemy");
		Run("30 Horizontal=1");
		AssertPlayed("footStepsWalk", "Player");
	}

	[Fact]
	public void StealthLight_IsListedAroundThePlayerAndGoesDarkWhenShot(){
		Play("175 Horizontal=-1", "1");
		StealthLight light = Find("Lamp").GetComponent<StealthLight>();
		Assert.Equal(new[]{ light }, player.checkVisibility.lights);
		Run("1 Mouse0");
		Assert.False(light.gameObject.activeSelf);
		Assert.Empty(player.checkVisibility.lights);
	}

	[Fact]
	public void Blood_PushesTheBodyItHits(){
		Play("1 Mouse0", "1");
		GameObject body = Find("EnemyBody");
		ParticleSystem blood = Find("Blood(Clone)").GetComponent<ParticleSystem>();
		blood.collisions[body] = new[]{ new ParticleSystem.CollisionEvent { velocity = new Vector3(0, 0, 1) } };
		float before = body.rigidbody.velocity.z;
		blood.gameObject.SendMessage("OnParticleCollision", body);
		// The expected rise is 10 times deltaTime, 0.2 at the default step.
		Assert.Equal(before + 10 * Time.deltaTime, body.rigidbody.velocity.z, 4);
	}
}

public class RuleTests : Game {
	[Theory]
	[InlineData(true, 0, 0.6f, 0.6f)]
	[InlineData(true, 1, 0.8f, 1)]
	public void SetVisibility_ScalesOnlyAMovingRunnerAndClampsToOne(bool running, float speed, float light, float expected){
		// Running and moving: 0.8 times 1.5 = 1.2, clamped to 1; running while standing still
		// leaves 0.6.
		Play("1");
		player.running = running;
		player.rigidbody.velocity = new Vector3(speed, 0, 0);
		player.SetVisibility(light);
		Assert.Equal(expected, player.visibility, 4);
	}

	[Fact]
	public void Shooting_NeedsABulletAndNoRunning(){
		// The first click comes while running and must not fire; then 7 clicks on separate frames
		// give 6 "Shot!" lines, Run clearing the output only once for all 7.
		Play("1 LeftShift", "1 LeftShift Mouse0", "1");
		Assert.Equal("6 / 6 Bullets", player.bulletsText.text);
		Run(Enumerable.Repeat("1 Mouse0", 7).ToArray());
		Assert.Equal(6, Engine.output.Count(line => line == "Shot!"));
		Assert.Equal("0 / 6 Bullets", player.bulletsText.text);
	}

	[Fact]
	public void Sight_IsCutInTheDarkAndByTheWall(){
		// in the dark, 6 m ahead of the enemy
		Play("1850");
		// The enemy faces -z, towards the player, yet the dark hides him.
		Assert.True(enemy.transform.forward.z < 0);
		Assert.False(enemy.seenPlayer);
		// lit and in range behind the wall, then seen once the enemy has passed it
		Play("75 Horizontal=-1", "213 Vertical=1", "1160");
		Assert.False(enemy.seenPlayer);
		Run("80");
		Assert.True(enemy.seenPlayer);
	}
}
