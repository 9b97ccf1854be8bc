/*
 * Emits particles from one shared, persistent ParticleSystem for projectiles and explosions.
 * Callers pass world positions, and both methods move them onto the emitter's z so every particle
 * lands on the same depth plane.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ProjectileParticleSystem : MonoBehaviour
{
    private static ProjectileParticleSystem _instance;
    /// <summary>
    /// Finds and caches the scene's instance on first access; logs an error and returns null if
    /// none exists.
    /// </summary>
    public static ProjectileParticleSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ProjectileParticleSystem)) as ProjectileParticleSystem;
                if (_instance == null)
                {
                    AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new System.Diagnostics.StackFrame().GetMethod().DeclaringType));
                }
            }

            return _instance;
        }
    }

    private ParticleSystem _particlesEmitter;
    private Transform _particlesEmitterTransform;
    
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
            Destroy(gameObject);

            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        _particlesEmitter = GetComponent<ParticleSystem>();
        _particlesEmitterTransform = transform;
    }

    public void Emit(Vector3 position, Vector3 velocity, float size, float life)
    {
        // Only z is replaced; x, y and the given velocity, size and lifetime pass through
        // unchanged.
        position.z = _particlesEmitterTransform.position.z;
        _particlesEmitter.Emit(position, velocity, size, life, Color.white);
    }

    /// <summary>
    /// Sprays 40 white particles, each with a random direction in the XY plane, lifetime 1.
    /// </summary>
    public void Explode(Vector3 position)
    {
        position.z = _particlesEmitterTransform.position.z;

        const int numberOfParticles = 40;
        for (int i = 0; i < numberOfParticles; i++)
        {
            float angle = Random.Range(0, Mathf.PI * 2);
            // Speed 0.4 to 2 and size 0.05 to 0.2 are drawn per particle. At angle pi/2 and speed
            // 1 the velocity is (0, 1, 0).
            float speed = Random.Range(0.4f, 2f); 
            float size = Random.Range(0.05f, 0.2f);
            Vector3 velocity = new Vector3(speed * Mathf.Cos(angle), speed * Mathf.Sin(angle), 0);

            _particlesEmitter.Emit(position, velocity, size, 1f, Color.white);
        }
    }
}
