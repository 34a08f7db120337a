/*
 * Passes Use from the interaction ray on to the player's StealthKill method.
 */
using UnityEngine;

public class StealthKill : MonoBehaviour {
	void Use(){
		GameController.gc.player.StealthKill();
	}
}
