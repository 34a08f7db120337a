/*
 * Keycard reader: with the required card, it unlocks its door and removes the listed prompts.
 * Without it, it forwards Use to the door, which plays the locked sound while still locked.
 */
using UnityEngine;

public class LockKeyCard : MonoBehaviour {
	public Inventory.Items requiredKeyCard;
	public Door door;
	public Interactable[] locks;
	
	void Use(){
		if(GameController.gc.player.inventory.ownedItems.Contains(requiredKeyCard)){
			door.Unlock();
			foreach(Interactable inter in locks){
				// Only the Interactable components are destroyed, so the prompts vanish but the
				// objects remain.
				Destroy(inter);
			}
		}
		else{
			door.Use();
		}
	}
}
