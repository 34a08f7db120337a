/*
 * Exposes a light's position and, when Damage is called, disables the light's object and removes
 * it from the player's visibility-check light list.
 */
using UnityEngine;

public class StealthLight : MonoBehaviour {

    private Transform cachedTransform;
    public Light l;
	
	void Start () {
        cachedTransform = GetComponent<Transform>();
        l = GetComponent<Light>();
	}

    public Vector3 GetPosition(){

        return cachedTransform.position;
    }

    void Damage(){
        gameObject.SetActive(false);
        if(GameController.gc.player.checkVisibility.lights.Contains(this)){
		    GameController.gc.player.checkVisibility.lights.Remove(this);
        }
    }
}
