/*
 * Moves to a hit point facing along the surface normal, plays a random ricochet clip and emits 30
 * particles. Enemies whose trigger touches it hear the impact position.
 */
using UnityEngine;

public class HitParticle : MonoBehaviour {
	ParticleSystem p;
	Transform t;
	AudioSource a;
	
	void Start(){
		p = GetComponent<ParticleSystem>();
		t = GetComponent<Transform>();
		a = GetComponent<AudioSource>();
	}
	
	public void Hit(Vector3 hitPos, Vector3 normalDir){
		t.position = hitPos;
		t.rotation = Quaternion.LookRotation(normalDir);
		a.PlayOneShot(GameController.gc.ricochetSounds[Random.Range(0, GameController.gc.ricochetSounds.Length)]);
		p.Emit(30);
	}
	
	void OnTriggerEnter(Collider hit){
		if(hit.CompareTag("Enemy")){
			// EnemyScript is fetched from the root object because the tagged collider may sit on a
			// child.
			hit.transform.root.GetComponent<EnemyScript>().Heard(t.position);
		}
	}
}
