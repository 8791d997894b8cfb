using UnityEngine;

/// <summary>
/// Base Class for the Enemies Controller, all the enemies must have this component including the Enemy Controller.
/// </summary>

#region Base Class Enemy
public abstract class Enemy : MonoBehaviour 
{
	public EnemyController enemy;
	public float tempTime;
	public float tempAlertTime;
	public EnemyState enemyState;
	public LayerMask layerMask;
	public Vector3 direction = Vector3.right;
	
	/// <summary>
	/// Turns the controller's relative times into absolute times. An elapsedTime of 20 at Time.time
	/// 5 becomes 25.
	/// </summary>
	void Awake () 
	{
		enemy = gameObject.GetComponent(typeof(EnemyController)) as EnemyController;
		tempTime = enemy.elapsedTime;
		enemy.elapsedTime = tempTime + Time.time;
		tempAlertTime = enemy.alertTime;
		enemy.alertTime = tempAlertTime + Time.time;
		// Layer 29 is the layer the player-contact code checks for.
		layerMask = 1 << 29;
	}

	/// <summary>
	/// This method Affects the state of the Enemy movement
	/// </summary>
	public virtual void move()
	{
		
	}
	
	/// <summary>
	/// This method Affects the state of the Enemy Attack.
	/// </summary>
	public virtual void attack ()
	{
		
	}
	
	/// <summary>
	/// This method Affects the state of the Enemy Death
	/// </summary>
	public virtual void death()
	{
		
	}
	
	/// <summary>
	/// This Method Affects the state of the Enemy Alert
	/// </summary>
	public virtual void alert()
	{
		
	}
	
	/// <summary>
	/// This Method Restarts the Enemy state to Normal, setting the basis parameters for the enemy.
	/// </summary>
	public virtual void restart()
	{
		
	}
	
	/// <summary>
	/// This method Resets the Default Timer on the Enemy, in order to change the enemy Direction or action by time.
	/// </summary>
	public void resetTimer()
	{
		enemy.elapsedTime = tempTime + Time.time;
	}

	/// <summary>
	/// This method Sets the Enemy direction to another.
	/// </summary>
	public void changeEnemyDirection()
	{
		if (enemy.transform.eulerAngles == Vector3.zero)
		{
			enemy.transform.eulerAngles = new Vector3 (0, 180f, 0f);
			direction = Vector3.left;
		}
		else
		{
			enemy.transform.eulerAngles = new Vector3 (0, 0, 0f);
			direction = Vector3.right;
		}
	}
}
#endregion
