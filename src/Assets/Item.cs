/*
 * Keycard pickup: on Use it adds its card to the player's inventory if not already owned, lights
 * the HUD icon, and is destroyed in both cases.
 */
using UnityEngine;

public class Item : MonoBehaviour {
	public Inventory.Items item;
	
	void Use(){
		if(!GameController.gc.player.inventory.ownedItems.Contains(item)){
			GameController.gc.player.inventory.ownedItems.Add(item);
			GameController.gc.CollectedKeycard(item);
		}
		Destroy(gameObject);
	}
}
