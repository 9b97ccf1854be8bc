/*
 * Once per enable, on the first Update, sets the object's local z from its y scale and then leaves
 * it alone.
 */
using UnityEngine;

public class AdjustZAccordingToScale : MonoBehaviour
{
    public float nearZ = 1.0f;
    public float farZ = 10.0f;

    private bool _isSetup;

    void OnEnable()
    {
        _isSetup = false;
    }

    void Update()
    {
        if (!_isSetup)
        {
            // Lerp clamps its input, so a y scale of 0 gives 0.5 and a y scale of 1 gives 0.15; a
            // y scale of 0.5 gives 0.325, which with the defaults puts z at 3.925.
            float t = Mathf.Lerp(0.5f, 0.15f, transform.localScale.y);
            Vector3 p = transform.localPosition;
            p.z = Mathf.Lerp(nearZ, farZ, t);
            transform.localPosition = p;
            _isSetup = true;
        }
    }
}
