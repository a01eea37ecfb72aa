/*
 * Awake resets the shared results. Update counts frames and time, publishing the running average
 * and the lowest rate of any full one-second window.
 */
using UnityEngine;

// Замер FPS в бою по немасштабированному времени кадров.
public class FpsWatcher : MonoBehaviour
{
    public static bool Availible { get; private set; }
    public static float AverageFps { get; private set; }
    public static float SecondMinFps { get; private set; }

    private float _time;
    private int _frames;
    private float _secondTime;
    private int _secondFrames;

    void Awake()
    {
        Availible = false;
        AverageFps = 0;
        SecondMinFps = float.MaxValue;
    }

    void Update()
    {
        float dt = Time.unscaledDeltaTime;
        _time += dt;
        _frames++;
        _secondTime += dt;
        _secondFrames++;

        if (_secondTime >= 1f)
        {
            // Example: 58 frames over 1.02 s gives about 56.9 FPS. Until the first full second,
            // SecondMinFps stays at float.MaxValue.
            SecondMinFps = Mathf.Min(SecondMinFps, _secondFrames / _secondTime);
            _secondTime = 0;
            _secondFrames = 0;
        }

        if (_time > 0)
            AverageFps = _frames / _time;
        // Becomes true after 5 seconds of measuring and stays true until the next Awake.
        if (_time >= 5f)
            Availible = true;
    }
}
