/*
 * Bubble particles drift sideways with the level's scroll speed: the ChangeScrollingSpeed
 * notification sets a horizontal speed, and every LateUpdate rewrites each live particle's
 * velocity from it.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class BubblesParticleSystem : MonoBehaviour
{
    #region Serialize fields + constants
    public float ySpeed = 1.0f;
    public float xSpeedFactor = 1.0f;
    #endregion
	
    #region Private members
	private ParticleSystem _particlesEmitter;
	private float _xSpeed = 1.0f;
	#endregion
	
    void Awake()
    {
        // Until the first ChangeScrollingSpeed note arrives, the horizontal speed is the base 1
        // scaled by xSpeedFactor.
        _xSpeed *= xSpeedFactor;
        _particlesEmitter = GetComponent<ParticleSystem>();

        GenericNotificationCenter<NotificationType, Notification>.AddListener(OnChangeScrollingSpeed, NotificationType.ChangeScrollingSpeed);
    }

    void OnDestroy()
    {
        GenericNotificationCenter<NotificationType, Notification>.RemoveListener(OnChangeScrollingSpeed, NotificationType.ChangeScrollingSpeed);
    }
    
    
    private void OnChangeScrollingSpeed(Notification note)
    {
        var xSpeed = (float)note.data;

        if (xSpeed > 1)
        {
            // Only the part above 1 is doubled, e.g. 1.5 becomes 1 + 0.5 * 2 = 2.0, while 0.8
            // stays 0.8; xSpeedFactor then scales the result.
            xSpeed = 1 + (xSpeed - 1) * 2;
        }
		
        _xSpeed = xSpeed * xSpeedFactor;
    }

    void LateUpdate()
    {
        // move the particles with the scrolling speed and upwards by their size
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[_particlesEmitter.particleCount];
        int particlesCount = _particlesEmitter.GetParticles(particles);

        for (int i = 0; i < particlesCount; i++)
        {
            // The whole velocity is replaced, so any velocity the particle system itself gave a
            // particle is lost; larger particles move faster along z.
            particles[i].velocity = new Vector3(_xSpeed, 0, ySpeed * particles[i].size);
        }
		
        // write settings back
        _particlesEmitter.SetParticles(particles, particlesCount);
    }
}
