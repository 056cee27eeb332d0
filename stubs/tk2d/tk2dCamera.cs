// Stand-in for 2D Toolkit's camera: gives the native resolution and makes its orthographic camera show the
// native width across the screen (one world unit is one native pixel).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 1536;
    public int nativeResolutionHeight = 2048;

    public Vector2 NativeResolution
    {
        get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); }
    }

    void Awake()
    {
        Fit();
    }

    // Again each frame, so a native resolution or screen size set after Awake still holds.
    void Update()
    {
        Fit();
    }

    void Fit()
    {
        Camera cam = GetComponent<Camera>();
        if (cam == null)
            cam = gameObject.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = (float)nativeResolutionWidth * Screen.height / Screen.width / 2f;
    }
}
