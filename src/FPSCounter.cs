/*
 * Shows a frame rate on a text mesh by averaging per-frame rates over half-second windows, then
 * tints the text red, yellow or green by the result.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {

    public tk2dTextMesh txt;

    float updateInterval = 0.5F;

    float accum = 0.0F;
    int frames = 0;
    float timeleft;

    private void fpsCounter()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds its own rate scaled by the time scale; e.g. three 0.02 s frames at scale
        // 1 add 50 each, so the window shows 150 / 3 = 50.00 FPS.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            txt.text = format;

            if (fps < 10)
                txt.color = Color.red;
            else if (fps < 30)
                txt.color = Color.yellow;
            else
                txt.color = Color.green;
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
            txt.Commit();
        }
    }
	// Use this for initialization
	void Start () {
        // The counter starts hidden, so Update runs only once something reactivates this object.
        gameObject.SetActive(false);
        timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update () {
        fpsCounter();
	}
}
