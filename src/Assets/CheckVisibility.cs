/*
 * Estimates how lit the player is by sampling the baked lightmap of the floor just below them each
 * frame and handing the average brightness to the player's SetVisibility. When no collider is
 * within reach below, visibility is set to full.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckVisibility : MonoBehaviour {
	Transform t;
	public List<StealthLight> lights = new List<StealthLight>();
	
	void Start(){
		t = GameController.gc.player.transform;
	}

	void OnTriggerEnter(Collider hit){
		lights.Add(hit.GetComponent<StealthLight>());
	}
	
	void OnTriggerExit(Collider hit){
		lights.Remove(hit.GetComponent<StealthLight>());
	}

	void Update(){
		RaycastHit hit;
		// The ray starts half a unit below the player's transform and reaches 2 units down, so
		// only floor close beneath the player is sampled.
		if(Physics.Raycast(t.position + new Vector3(0, -0.5f, 0), Vector3.down, out hit, 2f)){
			if(hit.collider.CompareTag("Floor")){
				Renderer rend = hit.collider.renderer;
				// With no renderer, or an index above 253, the frame returns early and the player
				// keeps the visibility set on an earlier frame.
				if(rend == null || rend.lightmapIndex > 253){
					return;
				}
				LightmapData ld = LightmapSettings.lightmaps[rend.lightmapIndex];
				Texture2D lightTex = ld.lightmapFar;
				Vector2 coord = hit.lightmapCoord;
				Color lightColor = lightTex.GetPixelBilinear(coord.x, coord.y);
				// Averages the three channels, so a sample of (0.6, 0.3, 0.0) gives 0.3.
				float visibility = (lightColor.r + lightColor.g + lightColor.b) / 3f;
				GameController.gc.player.SetVisibility(visibility);
			}
		}
		else{
			GameController.gc.player.SetVisibility(1f);
		}
	}
}
