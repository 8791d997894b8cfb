using UnityEngine;

#region Enemy Factory

/// <summary>
/// Enemy Factory class: This class instantiates an Enemy with the enemy controller and its type.
/// </summary>

public class EnemyFactory : MonoBehaviour 
{
	//Singletone
	#region Enemy Factory Singletone Class

	/// <summary>
	/// The _instance.
	/// </summary>
	static EnemyFactory _instance = null;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static EnemyFactory Instance
	{
		get
		{
			// Created on demand if no factory is in the scene.
			if (_instance == null)
			{
				GameObject go = new GameObject ("EnemyFactory");
				_instance = go.AddComponent<EnemyFactory>();
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	void OnApplicationQuit()
	{
		// Clears the static field so that a destroyed instance is not handed out after quitting.
		_instance = null;
	}
	#endregion
	
	/// <summary>
	/// Instantiates the enemy by selecting its type/
	/// </summary>
	/// <returns>Enemy to be assigned to the controller.</returns>
	/// <param name="enemy">Enemy enemy to be asigned by the case.</param>
	/// <param name="name">Name, which comes from the enemy Controller object Name.</param>
	public Enemy createEnemy(Enemies enemy, string name)
	{
		switch (enemy)
		{
			case Enemies.Chunk:
				GameObject.Find(name).AddComponent<ChunkEnemy>();
				break;
			case Enemies.Sloth:
				GameObject.Find(name).AddComponent<SlothEnemy>();
				break;
			case Enemies.Crow:
				GameObject.Find(name).AddComponent<CrowEnemy>();
				break;
		}
		return GameObject.Find (name).GetComponent<Enemy>();
	}
}
#endregion
