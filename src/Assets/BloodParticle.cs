/*
 * Pushes any rigidbody that these particles hit, adding ten times each collision event's velocity
 * as a force for every event.
 */
using UnityEngine;

public class BloodParticle : MonoBehaviour {
	ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];

	void OnParticleCollision (GameObject other) {
		int safeLength = particleSystem.safeCollisionEventSize;
		// Grows the reused event buffer so GetCollisionEvents can return every event of this
		// collision.
		if (collisionEvents.Length < safeLength) {
			collisionEvents = new ParticleSystem.CollisionEvent[safeLength];
		}

		int numCollisionEvents = particleSystem.GetCollisionEvents (other, collisionEvents);

		for(int i=0; i<numCollisionEvents; i++){
			if(other.rigidbody){
				Vector3 force = collisionEvents[i].velocity * 10f;
				other.rigidbody.AddForce(force);
			}
		}
	}
}
