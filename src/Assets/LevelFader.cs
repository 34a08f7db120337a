/*
 * Full-screen image whose alpha fades from opaque to clear when the scene starts, and back to
 * opaque before another level loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelFader : MonoBehaviour {
	Image image;
	bool loading;
	
	void Start(){
		image = GetComponent<Image>();
		StartCoroutine("FadeIn");
	}
	
	/// <summary>
	/// Only the first call has any effect. StopAllCoroutines halts a fade-in still running, so two
	/// fades never change alpha at once.
	/// </summary>
	public void LoadLevel(string name){
		if(loading){
			return;
		}
		loading = true;
		StopAllCoroutines();
		StartCoroutine("FadeOut", name);
	}
	
	IEnumerator FadeIn(){
		Color c = image.color;
		c.a = 1f;
		image.color = c;
		
		// Alpha drops by one per second, so the fade takes about a second; the loop stops near
		// 0.01 and exact zero is set afterwards.
		while(image.color.a > 0.01f){
			c = image.color;
			c.a -= Time.deltaTime;
			image.color = c;
			yield return null;			
		}
		c = image.color;
		c.a = 0f;
		image.color = c;
	}
	
	IEnumerator FadeOut(string name){
		while(image.color.a < 0.99f){
			Color c = image.color;
			c.a += Time.deltaTime;
			image.color = c;
			yield return null;
		}
		Color col = image.color;
		col.a = 1f;
		image.color = col;
		// The level loads only once the screen is fully covered.
		Application.LoadLevel(name);
	}
}
