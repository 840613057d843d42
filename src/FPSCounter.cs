/*
 * Draws a two-line frame-time readout with the immediate-mode GUI: a current value refreshed every
 * refreshRate seconds and a running average of those samples. Update accumulates timing each
 * frame, and OnGUI places the labels by anchor and takes a sample when the timer expires.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {

    public Color textColor;
    public float refreshRate;

    public FPSCounterAnchor anchor;

    private string fpsText = "";
    private float timer;
    private float deltaTime;

    private string averageText;
    private float averageFPS;
    private float averageMs;
    private int refreshed;

    private float fps;

    void Update()
    {
        // Exponential smoothing: each frame moves deltaTime 10% toward the latest frame time, so
        // the ms figure lags behind spikes.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

        timer += Time.deltaTime * 1;

        // Unsmoothed, so the fps shown comes from the single latest frame.
        fps = 1.0f / Time.deltaTime;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // Integer arithmetic makes the row height 2% of screen height rounded down, e.g. 1080
        // gives 21 rather than 21.6.
        float posY = h * 2 / 100;

        Rect text = new Rect();
        Rect averageText = new Rect();

        if (anchor == FPSCounterAnchor.TopLeft)
        {
            text = new Rect(5, 0, w, posY);
            averageText = new Rect(5, posY, w, posY);
        }
        else if (anchor == FPSCounterAnchor.BottomLeft)
        {
            text = new Rect(5, h - (posY * 2 + 5), w, posY);
            averageText = new Rect(5, h - (posY + 5), w, posY);
        }

        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = textColor;
        float msec = deltaTime * 1000.0f;

        if (timer >= refreshRate)
        {
            fpsText = string.Format("Current: {0:0.0} ms ({1:0.} fps)", msec, fps);
            refreshed++;
            averageMs += msec;
            averageFPS += fps;
            timer = 0;
        }

        this.averageText = string.Format("Average: {0:0.0} ms ({1:0.} fps)", averageMs / refreshed, averageFPS / refreshed);

        GUI.Label(text, fpsText, style);
        GUI.Label(averageText, this.averageText, style);
    }
}
