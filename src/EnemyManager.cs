/*
 * Keeps an inspector-filled array of enemies and moves them by index. setEnemyPosition places an
 * enemy and resets it, while restartEnemy parks it at a fixed far point and blocks it. Codes
 * outside the array are ignored.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour {
	public EnemyController[] enemies;


    /// <summary>
    /// Parking point that restartEnemy uses for enemies taken out of play.
    /// </summary>
    Vector3 defaultPosition = new Vector3(-4000, -4000, 0);
	
	public static EnemyManager instance;
    public static EnemyManager Instance
	{
		get{
			// Looks for a scene object named EnemyManager first, and creates one only if none is
			// found.
			if(instance == null)
			{
				try{
				instance = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();
					
				}catch{}
			
				if(instance == null)
					instance= new GameObject("EnemyManager").AddComponent<EnemyManager>();
				
				}
				return instance;
		} 
	}

	/// <summary>
	/// Clears the cached reference on quit so the getter does not hand back a destroyed object.
	/// </summary>
	private void OnApplicationQuit()
	{
		instance = null;
	}


    public void setEnemyPosition(Vector3 pos, int code) {

        if (code >= 0 && code < enemies.Length) {
            enemies[code].gameObject.transform.position = pos;
            enemies[code].resetEnemy();
        } 
    }

    public void restartEnemy(int code) {
        if (code >= 0 && code < enemies.Length) {
            enemies[code].gameObject.transform.position = defaultPosition;
            enemies[code].blockEnemy();
        }
    }
}
