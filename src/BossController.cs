/*
 * Base component for the boss scripts, holding shared sprite, effect, shadow, physics and
 * movement-tuning fields, with empty virtual move, jump and attack hooks a subclass may override.
 */
using UnityEngine;

public class BossController : MonoBehaviour {
	
	public tk2dSpriteAnimator bossAnimation;
    public tk2dSprite bossSprite;
    public tk2dSpriteAnimator bossEffects;
    public tk2dSprite bossEffectsSprite;
    public tk2dSprite shadow;
    public ParticleSystem explosion;
	public float speed;
	public float jumpSpeed;
	public float airControl;
    public CapsuleCollider BossCollider;
    public Rigidbody rigibody;

    public virtual void move()
    {

    }
    public virtual void jump()
    { }

    public virtual void attack()
    { }
}
