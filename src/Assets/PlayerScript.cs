/*
 * Controls the first-person player: mouse look, crouch, walk and run speeds with camera height,
 * rigidbody movement with jumping, a hitscan gun with a limited clip, and death on Damage. Shot
 * and jump input are read in Update, movement is applied in FixedUpdate, and look and speed mode
 * are handled in LateUpdate. Movement therefore uses the speedMultiplier from the latest
 * LateUpdate. Enemies read visibility, which SetVisibility sets, and GetPosition to judge sight
 * and aim.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerScript : MonoBehaviour {
	public float crouchSpeed = 1f;
	public float walkSpeed = 2f;
	public float runSpeed = 4f;
	[Range(0.1f, 1f)]
	public float visibility = 0.1f;
	float speedMultiplier;
	bool jump;
	Rigidbody r;
	Transform t;
	public CheckVisibility checkVisibility;
	public Transform head;
	public bool crouching;
	public bool running;
	public Inventory inventory;
	public Animator FPSanim;
	public ParticleSystem muzzleParticle;
	public LayerMask mask;
	public AudioSource gunSound;
	public int clipSize = 6;
	public int bullets = 6;
	public Text bulletsText;
	public bool dead;
	
	void Start(){
		r = GetComponent<Rigidbody>();
		t = GetComponent<Transform>();
		bullets = clipSize;
		UpdateBulletText();
	}
	
	void Update(){
		if(dead || GameController.gc.gameOver){
			return;
		}
		
		if(Input.GetMouseButtonDown(0) && !running){
			Shoot();
		}
		// The jump press is kept with |= so a press in any frame since the last physics step isn't
		// lost. Movement clears it.
		jump |= Input.GetKeyDown(KeyCode.Space);
	}
	
	void FixedUpdate(){
		if(dead || GameController.gc.gameOver){
			return;
		}
		
		Movement();
	}
	
	void LateUpdate(){
		if(dead || GameController.gc.gameOver){
			return;
		}
		
		LookRotation();
		RunControl();
	}

	void LookRotation(){
		//Мышката
		Vector3 playerRot = r.rotation.eulerAngles;
		playerRot.y += Input.GetAxis("Mouse X") * 4f;
		t.rotation = Quaternion.Euler(playerRot);
		
		Vector3 headRot = head.localEulerAngles;
		headRot.x += Input.GetAxis("Mouse Y") * 4f;
		// Pitch is held as 0–360 degrees. Values from 200 to 280 snap to 280 and values from 60 to
		// 100 snap to 60, which keeps pitch between -80 and 60 degrees.
		if(headRot.x < 280 && headRot.x > 200){
			headRot.x = 280;
		}
		else if(headRot.x > 60 && headRot.x < 100){
			headRot.x = 60;
		}
		headRot.y = 180f;
		headRot.z = 0;
		head.localRotation = Quaternion.Euler(headRot);
	}
	
	void RunControl(){
		if(Input.GetKey(KeyCode.LeftControl)){
			crouching = true;
			running = false;
			speedMultiplier = crouchSpeed;
		}
		else if(Input.GetKey(KeyCode.LeftShift)){
			running = true;
			crouching = false;
			speedMultiplier = runSpeed;
		}
		else{
			running = false;
			crouching = false;
			speedMultiplier = walkSpeed;
		}
		
		if(crouching){
			// Lerping by 10 × deltaTime each frame eases the head toward crouch height (0) or
			// standing height (0.65).
			head.localPosition = Vector3.Lerp(head.localPosition, new Vector3(0,0f,0), Time.deltaTime * 10f); 
		}
		else{
			head.localPosition = Vector3.Lerp(head.localPosition, new Vector3(0,0.65f,0), Time.deltaTime * 10f);
		}
	}
	
	void Movement(){
		Vector3 velocity = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		// Input is scaled by speed in local space and keeps the rigidbody's current vertical
		// velocity, so gravity and jumps carry through. It is then turned into world space.
		velocity *= speedMultiplier;
		velocity.y = r.velocity.y;
		velocity = t.TransformDirection(velocity);
		r.velocity = velocity;
		FPSanim.SetFloat("speed", new Vector3(velocity.x, 0f, velocity.z).magnitude);

		// A jump happens only when a 1-unit ray straight down from the player's origin hits
		// something.
		if(jump && IsGrounded(t.position, 1f)){
			r.AddForce(0f, 5f, 0f, ForceMode.VelocityChange);
		}
		jump = false;
	}
	
	
	public void StealthKill(){
		Shoot(false);
	}
	
	/// <summary>
	/// Shoot(false) is the stealth kill: it uses no bullet and kills an enemy without pushing its
	/// body, and it ignores non-enemy hits. Both kinds cast 100 units from the screen centre.
	/// </summary>
	void Shoot(bool shot = true){
		if(shot && bullets <= 0){
			return;
		}
		
		if(shot){
			Debug.Log("Shot!");
			muzzleParticle.Emit(30);
			gunSound.Play();
			bullets--;
			UpdateBulletText();
		}
		else{
			gunSound.PlayOneShot(GameController.gc.stealthKill);		
		}
		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 100f, mask)){
			if(hit.collider.CompareTag("Enemy")){
				hit.transform.root.GetComponent<EnemyScript>().Death(hit.rigidbody, hit.point, shot);
			}
			else if(shot){
				hit.collider.SendMessage("Damage");
				GameController.gc.hitParticle.Hit(hit.point, hit.normal);
			}
		}
	}
	
	void UpdateBulletText(){
		bulletsText.text = bullets.ToString() + " / " + clipSize.ToString() + " Bullets";
	}
	
	/// <summary>
	/// Moving while running multiplies v by 1.5, and crouching multiplies it by 0.8. The result is
	/// then clamped to 0.1–1, with a floor of 0.5 while running, so 0.2 while running becomes 0.3
	/// and then 0.5.
	/// </summary>
	public void SetVisibility(float v){
		if(running && r.velocity.magnitude > 0.1f){
			v *= 1.5f;
		}
		else if(crouching){
			v *= 0.8f;
		}
		if(v <= 0.5f && running){
			v = 0.5f;
		}
		else if(v <= 0.1f){
			v = 0.1f;
		}
		else if(v > 1f){
			v = 1f;
		}
		visibility = v;
	}
	
	/// <summary>
	/// Only the first hit counts; later calls return at once because dead is set.
	/// </summary>
	public void Damage(){
		if(dead){
			return;
		}
		FPSanim.SetTrigger("dead");
		StartCoroutine(GameController.gc.GameOver());
		gunSound.PlayOneShot(GameController.gc.deathSounds[Random.Range(0, GameController.gc.deathSounds.Length)]);
		dead = true;
	}
	
	/// <summary>
	/// Returns a point 0.5 units above the player's origin, which enemies look toward and shoot at.
	/// </summary>
	public Vector3 GetPosition(){
		Vector3 pos = t.position;
		pos.y += 0.5f;
		return pos;
	}
	
	bool IsGrounded(Vector3 pos, float length){
		return Physics.Raycast(pos, Vector3.down, length);
	}
}
