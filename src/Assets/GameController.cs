/*
 * Central game state reached through the static gc field. It counts loot, lights keycard icons and
 * fades the alarm depending on whether any enemy is in awareEnemies. It also shows the game-over
 * or end screen, after which R reloads the current level through the fader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so other scripts can rely on it from their Start onward.
	/// </summary>
	public static GameController gc;
	public PlayerScript player;
	public AudioClip[] seenPlayer;
	public AudioClip[] awarePlayer;
	public AudioClip[] forgotPlayer;
	public AudioClip[] deathSounds;
	public AudioClip[] footStepsWalk;
	public AudioClip[] footStepsRun;
	public AudioClip[] ricochetSounds;
	public AudioClip collectSound;
	public AudioClip gunShot;
	public AudioClip stealthKill;
	public AudioSource collectAudio;
	public float alarmVol;
	public AudioSource alarmSound;
	public List<EnemyScript> awareEnemies = new List<EnemyScript>();
	/// <summary>
	/// lootCount is raised by each Loot in its Start, and collectedLoot by CollectedLoot.
	/// </summary>
	public int lootCount;
	public int collectedLoot;
	public Text lootText;
	public Image[] keycardImage;
	public HitParticle hitParticle;
	public GameObject HUD;
	public GameObject gameOverScreen;
	public GameObject gameEndScreen;
	public LevelFader fader;
	public bool gameOver;
	
	void Awake(){
		gc = this;
		Screen.lockCursor = true;
	}
	
	void Start(){
		Debug.Log("START");
		lootText.text = collectedLoot.ToString() + " / " + lootCount.ToString() + " Loot";
	}
	
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			Screen.lockCursor = !Screen.lockCursor;
		}
		
		if(gameOver){
			if(Input.GetKeyDown(KeyCode.R)){
				fader.LoadLevel(Application.loadedLevelName);
			}
		}
		
		// Any aware enemy pulls the alarm volume toward 0.6 fast; with none, it eases back to
		// alarmVol at a quarter of that rate. At 60 fps, the first case closes about 3.3% of the
		// gap each frame.
		if(awareEnemies.Count > 0){
			alarmSound.volume =  Mathf.Lerp(alarmSound.volume, 0.6f, Time.deltaTime * 2f);
		}
		else{
			alarmSound.volume =  Mathf.Lerp(alarmSound.volume, alarmVol, Time.deltaTime * 0.5f);			
		}
	}
	
	/// <summary>
	/// Makes the matching HUD icon fully opaque; green, yellow and red map to keycardImage 0, 1 and
	/// 2.
	/// </summary>
	public void CollectedKeycard(Inventory.Items item){
		switch(item){
			case Inventory.Items.KeyCardGreen :
				Color col = keycardImage[0].color;
				col.a = 1f;
				keycardImage[0].color = col;
				break;
			case Inventory.Items.KeyCardYellow :
				col = keycardImage[1].color;
				col.a = 1f;
				keycardImage[1].color = col;
				break;
			case Inventory.Items.KeyCardRed :
				col = keycardImage[2].color;
				col.a = 1f;
				keycardImage[2].color = col;
				break;
		}
	}
	
	
	/// <summary>
	/// Run as a coroutine: player collision and physics stop at once, but the gameOver flag, and
	/// with it the R restart, only come after 3 seconds.
	/// </summary>
	public IEnumerator GameOver(){
		player.collider.enabled = false;
		player.rigidbody.isKinematic = true;
		yield return new WaitForSeconds(3f);
		gameOver = true;
		gameOverScreen.SetActive(true);
	}
	
	/// <summary>
	/// Like GameOver but immediate, and it shows the end screen instead.
	/// </summary>
	public void EndGame(){
		player.collider.enabled = false;
		player.rigidbody.isKinematic = true;
		gameOver = true;
		gameEndScreen.SetActive(true);
	}
	
	public void CollectedLoot(){
		collectedLoot ++;
		lootText.text = collectedLoot.ToString() + " / " + lootCount.ToString() + " Loot";
	}
}
