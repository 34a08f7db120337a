/*
 * Casts a ray from the screen centre every frame. For an Interactable within 1.5 units it shows
 * that object's prompt, and sends it Use when E is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Checkintractability : MonoBehaviour {
	public Text interactableText;
	
	void Update(){
		Ray ray = Camera.main.ViewportPointToRay( new Vector3( 0.5f, 0.5f, 0 ) );
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, 1.5f)){
			Interactable inter = hit.collider.GetComponent<Interactable>();
			
			if(inter){
				interactableText.text = "Press E to " + inter.displayText;

				if(Input.GetKeyDown(KeyCode.E)){
					// SendMessage reaches every component on the hit object that has a Use method,
					// such as Door, Item, Loot or LockKeyCard.
					hit.collider.SendMessage("Use");
				}
			}
			else{
				interactableText.text = string.Empty;
			}
		}
		else{
			interactableText.text = string.Empty;
		}
	}
}
