/*
 * Unlocks the cursor, then a left click fades into the play scene.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour {
    public LevelFader fader;

    void Start() {
        Screen.lockCursor = false;

    }

    void Update() {
		if(Input.GetMouseButtonDown(0)){
			fader.LoadLevel ("playScene");
        }
    }
   
}
