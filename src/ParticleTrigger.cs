using UnityEngine;

/// <summary>
/// An effect that a coin asks for, played by the scene's ParticlesManager (a ParticleTrigger
/// itself, so it can fill the coin's field).
/// </summary>
public class ParticleTrigger : MonoBehaviour
{
    public void setParticle(int index, Vector3 position)
    {
        ParticlesManager.Instance.setAnimation(index, position);
    }
}
