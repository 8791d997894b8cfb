/*
 * Generic singleton base for attack types, built the same way as IMovementBehavior. Instance finds
 * or adds the T component on the Player-tagged object, and Init caches PlayerController,
 * AnimationManager, BulletManager and SoundsManager from that GameObject. Subclasses override
 * attack. setEffectPosition here only sets the shadow's alpha and does not move any sprites.
 */
using UnityEngine;

public abstract class IPlayerAttack<T> : MonoBehaviour where T : IPlayerAttack<T>
{
	   
	[HideInInspector]
	public AnimationManager animationManager;
	[HideInInspector]
	public PlayerController player;
	[HideInInspector]
	public BulletManager bulletManager;
	[HideInInspector]
	public SoundsManager soundsManager;
	
	public static T instance;
	    
	
	public static T Instance
    {
        get
        {
            if (IPlayerAttack<T>.instance == null)
            {
                IPlayerAttack<T>.instance = FindObjectOfType(typeof(T)) as T;
                if (IPlayerAttack<T>.instance == null)
                {
					IPlayerAttack<T>.instance = GameObject.FindGameObjectWithTag("Player").AddComponent<T>();
					
					if(IPlayerAttack<T>.instance == null) {
						Debug.LogError("Error getting the instance of: " + typeof(T));	
					}
                }
				
				IPlayerAttack<T>.instance.Init();
            }

            return IPlayerAttack<T>.instance;
        }
    }
	
	public void Init() {
		player = GetComponent<PlayerController>();
		animationManager = GetComponent<AnimationManager>();
		// The BulletManager must be on the player object itself, because it is read with
		// GetComponent and every shot goes through it.
		bulletManager = GetComponent<BulletManager>();
		soundsManager = GetComponent<SoundsManager>();
	}
	
	void Awake()
	{
		// The first attack of each type to wake claims that type's static slot.
		if (IPlayerAttack<T>.instance == null) 
		{
			IPlayerAttack<T>.instance = this as T;
			IPlayerAttack<T>.instance.Init();
		}
	}
	    
	private void OnApplicationQuit() {
        IPlayerAttack<T>.instance = null;
	}
	
	public virtual void attack() {
		
	}
	
	public virtual void setEffectPosition(float alpha) {
		player.shadow.color = new Color(player.shadow.color.r, player.shadow.color.g, player.shadow.color.b, alpha);
	}
}
