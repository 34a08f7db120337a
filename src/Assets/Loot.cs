/*
 * Collectible that adds itself to the level's loot total on start. On Use it counts as collected,
 * plays the pickup sound and is destroyed.
 */
using UnityEngine;

public class Loot : MonoBehaviour {
	void Start(){
		GameController.gc.lootCount++;
	}
	
	void Use(){
		GameController.gc.CollectedLoot();
		GameController.gc.collectAudio.PlayOneShot(GameController.gc.collectSound);
		Destroy(gameObject);
	}
}
