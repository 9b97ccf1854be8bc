/*
 * Makes a transitioned UI element drift around its start position with Perlin noise while shown,
 * and from Start pulses its scale in a looping ping-pong tween. It hooks the UIElementTransition's
 * OnShowComplete and OnHiding events. After a show it blends into the noise path over 0.8 seconds
 * and then follows that path each frame; hiding disables it. Awake disables the component so
 * nothing drifts before the first show completes.
 */
using UnityEngine;

// Wobble anim gives elements making them moove slightly to perlin noise directions

// Usage:
// Attach this to a GameObject, and set appropriate values in the editor for scale
public class WobbleAnim : MonoBehaviour
{
    private const float MAX_DISPLACEMENT = 20f; // in pixels
    private const float NOISE_SPEED = 0.7f;
    private const float Y_OFFSET = 100f;

    private Vector3 _originalPosition;
    private float _noiseX;
    private float _noiseY;

    public UIElementTransition elementTransition;
    private bool isWobbling;

    private void Awake()
    {
        if (elementTransition == null)
        {
            // Look for the transition right on the object
            elementTransition = GetComponent<UIElementTransition>();
        }

        AVDebug.Assert(elementTransition != null,
            "WobbleAnim is assumed to be on a UI element which is transitioned. UIElementTransition component not found on " + name);
        elementTransition.OnHiding += OnHiding;
        elementTransition.OnShowComplete += OnShowComplete;

        enabled = false;

        _originalPosition = transform.localPosition;
        // A random noise row for each element keeps several wobbling elements out of sync.
        _noiseY = Random.value * 300;
    }

    private void OnDestroy()
    {
        if (elementTransition != null)
        {
            elementTransition.OnHiding -= OnHiding;
            elementTransition.OnShowComplete -= OnShowComplete;
        }
    }

    private void Start()
    {
        iTween.ScaleTo(gameObject, iTween.Hash(
                "islocal", true,
                "time", Random.Range(0.5f, 0.8f),
                "y", 0.95f * transform.localScale.y,
                "x", 1.05f * transform.localScale.x,
                "easetype", iTween.EaseType.easeInOutSine,
                "looptype", iTween.LoopType.pingPong
        ));
    }

    private void Update()
    {
        if (isWobbling)
        {
            transform.localPosition = GetNextWobblyPosition();
        }
    }

    private void OnHiding()
    {
        enabled = false;
        isWobbling = false;
    }

    private void OnShowComplete()
    {
        enabled = true;
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0,
                "to", 1f,
                "time", 0.8f,
                "easetype", iTween.EaseType.linear,
                "onupdate", "OniTweenTransitToWobbling",
                "onupdatetarget", gameObject
        ));
    }

    private Vector3 GetNextWobblyPosition()
    {
        _noiseX += NOISE_SPEED * Time.deltaTime;
        // PerlinNoise returns roughly 0 to 1, so subtracting 0.5 centres it; scaled by 20, that
        // gives about ±10 pixels.
        float xDisplacement = Mathf.PerlinNoise(_noiseX, _noiseY) - 0.5f;
        // Sampling 100 units away keeps the y motion from mirroring the x motion.
        float yDisplacement = Mathf.PerlinNoise(_noiseX, _noiseY + Y_OFFSET) - 0.5f;

        return _originalPosition + new Vector3(xDisplacement * MAX_DISPLACEMENT, yDisplacement * MAX_DISPLACEMENT);
    }

    private void OniTweenTransitToWobbling(float f)
    {
        // Combine the initial transition to wobbling
        if (f == 1)
        {
            // Once the blend reaches 1, Update takes over following the noise path.
            isWobbling = true;
        }
        else
        {
            // Each step moves the current position toward the noise path by f; at f = 0.5 it lands
            // halfway between them.
            transform.localPosition = transform.localPosition * (1 - f) + GetNextWobblyPosition() * f;
        }
    }
}
