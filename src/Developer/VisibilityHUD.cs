/*
 * Shades the image from black at zero visibility to white at one.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisibilityHUD : MonoBehaviour {

    public Image image;

    void Update(){
        image.color = Color.Lerp(Color.black, Color.white, GameController.gc.player.visibility);
    }

}
