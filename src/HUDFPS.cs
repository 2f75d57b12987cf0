using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5F;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    private UnityEngine.UI.Text guiTextObj;

    // Use this for initialization
    void Start()
    {
        timeleft = updateInterval;
        guiTextObj = GetComponent<UnityEngine.UI.Text>();
    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Sums each frame's rate, scaled by timeScale. Frames of 0.02 s and 0.04 s average to (50
        // + 25) / 2 = 37.5.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / (frames);
            string format = System.String.Format("{0:F2} FPS", fps);
            guiTextObj.text = format;

            // Below 10 FPS shows red, below 30 shows yellow, and anything higher shows green.
            if (fps < 10)
                guiTextObj.color = Color.red;
            else if (fps < 30)
                guiTextObj.color = Color.yellow;
            else
                guiTextObj.color = Color.green;

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }

}
