/*
 * Draws a frame-time and FPS readout in the top-left corner via OnGUI while enabled. DummyManager
 * toggles the flag, and Start sets it from GameManager's visibleDummy.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    private float deltaTime = 0f;

    public static FPSDisplay SP;

    public Color textColor;

    // font sizes
    public int fontSize;

    // enable debug
    public bool enable = true;

    void Awake()
    {
        SP = this;
    }

    void Start()
    {
        fontSize = (int)(Screen.height * 0.04);

        enable = Singleton<GameManager>.instance.visibleDummy;
    }

    void Update()
    {
        // Exponential smoothing: each frame moves the average 10% toward the latest frame time, so
        // at a steady 60 fps it settles near 16.7 ms.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        if (!enable)
            return;

        // Hidden while the game is paused by a zero time scale.
        if (Time.timeScale == 0f)
            return;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, Screen.width, Screen.height * 0.02f);

        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = fontSize;
        style.normal.textColor = textColor;
		
		float ms = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		
		string debugText = string.Format("{0:0.0} ms ({1:0.} fps)", ms, fps);

        GUI.Label(rect, debugText, style);
    }
}
