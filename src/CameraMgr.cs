using UnityEngine;

public class CameraMgr : MonoBehaviour
{
    /// <summary>
    /// Keeps the visible width at 6.75 world units on any screen shape.
    /// </summary>
    private float FixedWidthUnit = 6.75f;
    private float FixedHeightUnit;
    // Start is called before the first frame update
    private void Start()
    {
        FixedHeightUnit = Screen.height * FixedWidthUnit / Screen.width;
        // Orthographic size is half the visible height: 1080x1920 gives height 12 and size 6.
        Camera.main.orthographicSize = FixedHeightUnit / 2;
    }
}
