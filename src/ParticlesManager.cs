using UnityEngine;

/// <summary>
/// The level's effects (broken walls, coins): effect number index is moved to where it happens
/// and played there.
/// </summary>
public class ParticlesManager : ParticleTrigger
{
    public ParticleSystem[] particles;

    public static ParticlesManager instance = null;
    public static ParticlesManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject manager = GameObject.Find("ParticlesManager");
                if (manager)
                {
                    instance = manager.GetComponent<ParticlesManager>();
                }
                if (instance == null)
                {
                    instance = new GameObject("ParticlesManager").AddComponent<ParticlesManager>();
                }
            }
            return instance;
        }
    }

    void OnApplicationQuit()
    {
        instance = null;
    }

    /// <summary>
    /// Plays effect number index at position; a number without an effect is ignored.
    /// </summary>
    public void setAnimation(int index, Vector3 position)
    {
        if (particles == null || index < 0 || index >= particles.Length || particles[index] == null)
        {
            return;
        }
        ParticleSystem effect = particles[index];
        effect.transform.position = position;
        effect.Play();
    }
}
