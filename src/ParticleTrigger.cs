using UnityEngine;

/// <summary>
/// An effect that a coin asks for. ParticlesManager is one, so the scene's manager can fill the
/// coin's field itself; any other one hands the effect on to the scene's manager.
/// </summary>
public class ParticleTrigger : MonoBehaviour
{
    public virtual void setParticle(int index, Vector3 position)
    {
        ParticlesManager.Instance.setAnimation(index, position);
    }
}
