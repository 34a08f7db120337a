/*
 * Door that, when used, slides open and closes again, ends the game, or plays a locked sound if
 * locked. Unlock clears the lock and swaps the status material shown on the door.
 */
using UnityEngine;
using System.Collections;

public class Door : MonoBehaviour {
	public bool locked;
	public Material[] statusMaterials;
	public Renderer doorRenderer;
	public Transform doorTransform;
	AudioSource a;
	public AudioClip openDoor;
	public AudioClip lockedDoor;
	public AudioClip unlockDoor;
	public bool endGameDoor;
	
	void Start(){
		a = GetComponent<AudioSource>();
		UpdateMaterials();
	}
	
	/// <summary>
	/// Material slot 1 shows the lock state: statusMaterials[1] while locked, statusMaterials[0]
	/// otherwise.
	/// </summary>
	void UpdateMaterials(){
		Material[] doorMats = doorRenderer.sharedMaterials;
		
		if(locked){
			doorMats[1] = statusMaterials[1];
		}
		else{
			doorMats[1] = statusMaterials[0];
		}
		
		doorRenderer.sharedMaterials = doorMats;
	}
	
	public void Use(){
		if(!locked){
			if(!endGameDoor){
				StartCoroutine("Open");
			}
			else{
				GameController.gc.EndGame();
			}
		}
		else{
			audio.PlayOneShot(lockedDoor);
		}
	}
	
	public void Unlock(){
		audio.PlayOneShot(unlockDoor);
		locked = false;
		UpdateMaterials();
	}
	
	
	
	/// <summary>
	/// Slides the door 1.5 units along local x at one unit per second, waits 3 seconds, then slides
	/// it back. The collider stays off the whole time so the player can pass through, and the final
	/// step snaps the door to local zero to remove the overshoot from per-frame steps.
	/// </summary>
	IEnumerator Open(){
		collider.enabled = false;
		a.PlayOneShot(openDoor);
		while(doorTransform.localPosition.x > -1.5f){
			Vector3 newPos = doorTransform.localPosition;
			newPos.x -= Time.deltaTime;
			doorTransform.localPosition = newPos;
			yield return null;
		}
		
		yield return new WaitForSeconds(3f); 
		a.PlayOneShot(openDoor);
		while(doorTransform.localPosition.x < 0){
			Vector3 newPos = doorTransform.localPosition;
			newPos.x += Time.deltaTime;
			doorTransform.localPosition = newPos;
			yield return null;
		}
		doorTransform.localPosition = Vector3.zero;
		collider.enabled = true;
    }
}
