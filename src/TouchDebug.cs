/*
 * Shows one marker per active touch. Each frame it parks all twenty markers at (-10,-10) and then
 * places one marker for each touch at its position scaled to the 0 to 1 screen range.
 */
using UnityEngine;

public class TouchDebug : MonoBehaviour
{
    public Transform fingerDebugPrefab;
    /// <summary>
    /// The array is indexed directly by fingerId, so it covers ids 0 to 19.
    /// </summary>
    Transform[] fingerDebug = new Transform[20];
    Vector2 screenConversionVector;
    Vector2 guiAwayVector = new Vector2(-10, -10);

    // Use this for initialization
    void Start()
    {
        screenConversionVector = new Vector2(1.0f / Screen.width, 1.0f / Screen.height);

        for (int d = 0; d < fingerDebug.Length; d++)
        {
            fingerDebug[d] = (Transform)Instantiate(fingerDebugPrefab, guiAwayVector, Quaternion.identity);
            fingerDebug[d].parent = this.transform;
        }
    }

    void Update()
    {
        // This is recomputed every frame, so the scaling follows changes in screen size. For
        // example, on a 1000-pixel-wide screen, x 500 becomes 0.5.
        screenConversionVector = new Vector2(1.0f / Screen.width, 1.0f / Screen.height);
        for (int d = 0; d < fingerDebug.Length; d++)
        {
            fingerDebug[d].position = guiAwayVector;
        }
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch t = Input.GetTouch(i);
            Vector3 point = t.position;

            point.Scale(screenConversionVector);

            fingerDebug[t.fingerId].position = point;
        }

    }
}
