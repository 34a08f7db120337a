/*
 * Drives an enemy that walks its waypoints back and forth, heads toward noises reported through
 * Heard, and chases and shoots the player once IsPlayerVisible finds a clear line of sight. Each
 * frame, Update picks one mode from seenPlayer and aware: GoToPlayer, AwareOfPlayer or
 * WaypointPatrol. awarenessTimer sets how long those modes last after the player is lost. The
 * enemy joins GameController.gc.awareEnemies when it spots the player and leaves the list when it
 * forgets or dies. Between ShootStart and ShootEnd navigation is off and Update does nothing, and
 * Death turns the body into a ragdoll and starts Bleed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyScript : MonoBehaviour {
	public float walkSpeed = 1f;
	public float runSpeed = 3f;
	public float seeDistance = 20f;
	public Transform head;
	NavMeshAgent nav;
	Animator anim;
	Rigidbody[] ragdoll;
	bool dead;
	bool shooting;
	public bool running;
	int dir = 1;
	public Transform[] wayPoints;
	public int curWayPoint;
	public float[] waitTimes;
	public GameObject bloodPrefab;
	Transform t;
	bool aware;
	public bool seenPlayer;
	Vector3 seenPos;
	public float awarenessTimer;
	public GameObject stealthKillTrigger;
	public AudioSource headAudio;
	public ParticleSystem muzzleParticle;
	public Transform shotPos;
	float playerDistance;
	public LayerMask mask;
	
	void Start(){
		t = GetComponent<Transform>();
		// The enemy snaps to waypoint 0 and then heads for wayPoints[curWayPoint], so wayPoints
		// must not be empty.
		t.position = wayPoints[0].position;
		
		anim = GetComponent<Animator>();
		nav = GetComponent<NavMeshAgent>();
		nav.SetDestination(wayPoints[curWayPoint].position);
		
		// An empty waitTimes array gets one random pause of 1.5 to 5 seconds per waypoint. Only
		// Move reads these pauses.
		if(waitTimes.Length == 0){
			waitTimes = new float[wayPoints.Length];
			for(int i=0; i<waitTimes.Length; i++){
				waitTimes[i] = Random.Range(1.5f, 5f);
			}
		}
		
		// Every rigidbody on this object and its children is made kinematic, so the animator and
		// agent move the body until Death hands it to physics.
		ragdoll = GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody r in ragdoll){
			r.isKinematic = true;
		}
	}
	
	void Update(){
		if(dead || shooting){
			return;
		}
		
		if(!running){
			nav.speed = walkSpeed;
		}
		else{
			nav.speed = runSpeed;
		}
		anim.SetFloat("speed", nav.velocity.magnitude);
		
		// Sight range is set every frame, to 30 while aware and 20 otherwise, so any inspector
		// value is replaced on the first Update.
		if(aware){
			seeDistance = 30f;
		}
		else{
			seeDistance = 20f;
		}
		
		if(seenPlayer){
			GoToPlayer();
		}
		else if(!seenPlayer && aware){
			AwareOfPlayer();
		}
		else{
			WaypointPatrol();
		}
	}
	
	/// <summary>
	/// While aware but not yet seeing the player, the enemy walks toward the heard point. Spotting
	/// the player sets seenPlayer, and the next Update switches to GoToPlayer. Otherwise the timer
	/// started by Heard runs out and sends the enemy back to its current waypoint.
	/// </summary>
	void AwareOfPlayer(){
		if(dead || seenPlayer){
			return;
		}
		
		if(IsPlayerVisible()){
			nav.SetDestination(seenPos);
			if(!seenPlayer){
				headAudio.PlayOneShot(GameController.gc.seenPlayer[Random.Range(0, GameController.gc.seenPlayer.Length)]);
			}
			if(!GameController.gc.awareEnemies.Contains(this)){
				GameController.gc.awareEnemies.Add(this);
			}
			seenPlayer = true;
		}
		
		//stop aware
		awarenessTimer -= Time.deltaTime;
		if(awarenessTimer <= 0){
			aware = false;
			nav.SetDestination(wayPoints[curWayPoint].position);
		}
	}
	
	/// <summary>
	/// While the player is visible, the timer is reset to 5 seconds every frame. Within 10 units
	/// the shoot trigger is set; farther away the enemy runs to the last seen point. Once the
	/// player is out of sight, the timer runs down only after the enemy reaches that point, so it
	/// waits there about 5 seconds before forgetting.
	/// </summary>
	void GoToPlayer(){
		bool playerVisible = IsPlayerVisible();

		if(playerVisible){
			running = true;
			awarenessTimer = 5f;
			aware = true;
			Vector3 playerPos = GameController.gc.player.GetPosition();
			playerDistance = Vector3.Distance(t.position, playerPos);
			
			if(playerDistance <= 10f){
				anim.SetTrigger("shoot");
			}
			else{
				nav.SetDestination(seenPos);
			}
		}
		else{
			if(nav.remainingDistance <= 0.1f){
				running = false;
				awarenessTimer -= Time.deltaTime;
				//stop seeing player
				if(awarenessTimer <= 0){
					headAudio.PlayOneShot(GameController.gc.forgotPlayer[Random.Range(0, GameController.gc.forgotPlayer.Length)]);
					if(GameController.gc.awareEnemies.Contains(this)){
						GameController.gc.awareEnemies.Remove(this);
					}
					aware = false;
					seenPlayer = false;
				}
			}
		}
	}
	
	/// <summary>
	/// The player position is flattened to the enemy's height so the enemy turns only around the
	/// vertical axis. Disabling the agent keeps it from moving the body during the shot.
	/// </summary>
	void ShootStart(){
		shooting = true;
		Vector3 playerPos = GameController.gc.player.GetPosition();
		playerPos.y = t.position.y;
		t.rotation = Quaternion.LookRotation(playerPos - t.position);
		nav.enabled = false;
	}
	
	void Shoot(){
		headAudio.PlayOneShot(GameController.gc.gunShot);
		muzzleParticle.Emit(30);
		RaycastHit hit;
		
		// The ray starts at shotPos but follows the head-to-player direction and reaches up to 20
		// units. A hit on anything other than the player spawns a hit effect.
		if(Physics.Raycast(shotPos.position, (GameController.gc.player.GetPosition() - head.position).normalized, out hit, 20f, mask)){	
			if(hit.collider.CompareTag("Player")){
				hit.collider.SendMessage("Damage");
			}
			else{
				GameController.gc.hitParticle.Hit(hit.point, hit.normal);
			}
		}
	}
	
	void ShootEnd(){
		nav.enabled = true;	
		shooting = false;
	}
	
	
	/// <summary>
	/// Heard is ignored once the enemy is dead or already chasing. The target height is flattened
	/// to the enemy's own, and 5 seconds of awareness begin.
	/// </summary>
	public void Heard(Vector3 hearPos){
		if(dead || seenPlayer){
			return;
		}
		aware = true;
		hearPos.y = t.position.y;
		headAudio.PlayOneShot(GameController.gc.awarePlayer[Random.Range(0, GameController.gc.awarePlayer.Length)]);
		nav.SetDestination(hearPos);
		awarenessTimer = 5f;
	}
	
	void WaypointPatrol(){
		bool playerVisible = IsPlayerVisible();
		
		// Patrol goes back and forth: at index 0 the step becomes +1 and at the last index -1.
		// With 3 waypoints the order is 0, 1, 2, 1, 0.
		if(!playerVisible && nav.remainingDistance <= 0.1f){
			if(curWayPoint == 0){
				dir = 1;
			}
			else if(curWayPoint == wayPoints.Length - 1){
				dir = -1;		
			}
			
			curWayPoint += dir;
			nav.SetDestination(wayPoints[curWayPoint].position);
		}
		else if(playerVisible){
			nav.SetDestination(seenPos);
			if(!seenPlayer){
				headAudio.PlayOneShot(GameController.gc.seenPlayer[Random.Range(0, GameController.gc.seenPlayer.Length)]);
			}
			if(!GameController.gc.awareEnemies.Contains(this)){
				GameController.gc.awareEnemies.Add(this);
			}
			seenPlayer = true;
		}
		
		
	}
	
	/// <summary>
	/// The enemy only looks within 90 degrees of its body's forward direction. Ray length is sight
	/// range times player visibility, for example 20 × 0.5 = 10 units, and the added 0.0001 keeps
	/// that length above zero. The first masked hit must be tagged Player, so anything in between
	/// blocks sight, and seenPos changes only on success.
	/// </summary>
	bool IsPlayerVisible(){
		Vector3 playerPos = GameController.gc.player.GetPosition();
		Vector3 dir = (playerPos - head.position).normalized;
		float a = Vector3.Angle(dir, t.forward);
		
		if(a < 90f){
			Debug.DrawRay(head.position, dir * seeDistance * GameController.gc.player.visibility, Color.red);
			RaycastHit hit;
			if(Physics.Raycast(head.position, dir, out hit, seeDistance * (GameController.gc.player.visibility + 0.0001f), mask)){
				if(hit.collider.CompareTag("Player")){
					seenPos = hit.point;
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Coroutine form of the patrol that pauses waitTimes[curWayPoint] at each waypoint. It ends
	/// once dead, aware or seenPlayer is true.
	/// </summary>
	IEnumerator Move(){
		while(!dead && !aware && !seenPlayer){
			if(nav.remainingDistance <= 0.1f){
				if(curWayPoint == 0){
					dir = 1;
				}
				else if(curWayPoint == wayPoints.Length - 1){
					dir = -1;		
				}
				yield return new WaitForSeconds(waitTimes[curWayPoint]);
				curWayPoint += dir;
				nav.SetDestination(wayPoints[curWayPoint].position);
			}
			
			yield return null;
		}	
	}
	
	/// <summary>
	/// Death runs only once, and the ragdoll takes over from the agent and animator. With addForce,
	/// the hit body gets a velocity change of 50 along the camera-to-hit direction.
	/// </summary>
	public void Death(Rigidbody r, Vector3 pos, bool addForce){
		if(dead){
			return;
		}
		dead = true;
		StopAllCoroutines();
		nav.enabled = false;
		anim.enabled = false;
		foreach(Rigidbody rb in ragdoll){
			rb.isKinematic = false;
		}
		Vector3 dir = (pos - Camera.main.transform.position).normalized;
		if(addForce){
			r.AddForceAtPosition(dir * 50, pos, ForceMode.VelocityChange);
		}
		stealthKillTrigger.SetActive(false);
		StartCoroutine(Bleed(pos, dir, r.transform));
		if(GameController.gc.awareEnemies.Contains(this)){
			GameController.gc.awareEnemies.Remove(this);
		}
		headAudio.PlayOneShot(GameController.gc.deathSounds[Random.Range(0, GameController.gc.deathSounds.Length)]);
	}
	
	/// <summary>
	/// The blood is parented to the hit body part so it follows the ragdoll. After 5 seconds,
	/// emission stops and every ragdoll body is frozen kinematic where it lies.
	/// </summary>
	IEnumerator Bleed(Vector3 pos, Vector3 dir, Transform parent){
		GameObject bloodGO = (GameObject)Instantiate(bloodPrefab, pos, Quaternion.LookRotation(-dir));
		bloodGO.transform.parent = parent;
		ParticleSystem blood = bloodGO.GetComponent<ParticleSystem>();
		blood.Play();
		yield return new WaitForSeconds(5f);
		blood.Stop();
		foreach(Rigidbody r in ragdoll){
			r.isKinematic = true;
		}
	}
	
	/// <summary>
	/// Draws editor lines between consecutive waypoints, skipping pairs whose next entry is null.
	/// </summary>
	void OnDrawGizmosSelected(){
		if(wayPoints.Length > 0){
			Gizmos.color = Color.blue;
			for(int i=0; i<wayPoints.Length - 1; i++){
				if(wayPoints.Length >= i + 1 && wayPoints[i + 1] != null){
					Gizmos.DrawLine(wayPoints[i].position, wayPoints[i + 1].position);
				}
			}
		}
	}
}
