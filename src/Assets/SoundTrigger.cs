/*
 * Resizes a sphere trigger each frame to match the player's noise: radius 4 running, 2 walking, 0
 * crouching. Enemies entering the sphere hear this object's position.
 */
using UnityEngine;

public class SoundTrigger : MonoBehaviour {
	Transform t;
	SphereCollider c;
	
	void Start(){
		t = GetComponent<Transform>();
		c = GetComponent<SphereCollider>();
	}
	
	void Update(){
		float radius = 0f;
		PlayerScript ps = GameController.gc.player;
		// Running is checked first, so it wins if both flags are set.
		if(ps.running){
			radius = 4f;
		}
		else if(ps.crouching){
			radius = 0f;
		}
		else{
			radius = 2f;
		}
		
		c.radius = radius;
	}
	
	void OnTriggerEnter(Collider hit){
		if(hit.CompareTag("Enemy")){
			hit.transform.root.GetComponent<EnemyScript>().Heard(t.position);
		}
	}
}
