using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5F;
	public Text text;
	float accum = 0;
	int frames = 0;
	float timeleft;

	void Start()
	{
		timeleft = updateInterval;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		// Sums each frame's rate scaled by timeScale. A half-second window at steady 60 fps
		// averages to 60.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 ) {
			// display two fractional digits (f2 format)
			float fps = accum / frames;
			text.text = System.String.Format("{0:F2} FPS",fps);
				
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
