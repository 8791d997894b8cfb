/*
 * Owns a fixed pool of Maxbullets bullets, all created off-screen at Start. StartShoot hands out
 * shots subject to a fire-rate cooldown, and Update ticks each bullet's lifetime every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletManager : MonoBehaviour
{
	private List<Bullet> bulletList;
	
	public GameObject prefabBullet;

	[HideInInspector]
	public float nextShot;
	public int Maxbullets = 5;
	public float fireRateAllowed = 1.0f;
	
	void Start ()
	{
		Vector3 outsidePos = new Vector3(-6000, -6000, 0);
		
		bulletList = new List<Bullet>();
		
		for(int i = 0; i < Maxbullets; i++)
		{
			Bullet newBullet;
			GameObject newBulletGameObject = (GameObject)Instantiate(prefabBullet,outsidePos,Quaternion.identity);
			newBullet = newBulletGameObject.GetComponent<Bullet>();
			bulletList.Add(newBullet);		
		}
	}
	
	public bool StartShoot(Vector3 pos, Vector3 _rotation, Vector3 _addedSpeed)
	{
		//check if the player can do another shot
		float time = Time.time - nextShot;
		
		// Because nextShot starts at 0, no shot is accepted until Time.time reaches
		// fireRateAllowed. The timestamp is reset even when every bullet is busy, so a refused
		// shot still starts a new wait.
		if(time >= fireRateAllowed)
		{	
			nextShot = Time.time;
			
			for(int i = 0; i < bulletList.Count; i++)
			{
				Bullet b = bulletList[i];
			
				if(b.ShootBullet(pos, _rotation, _addedSpeed))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only the alive flag is cleared; each bullet keeps its position and rigidbody state.
	/// </summary>
	public void disabledBullets()
	{
		foreach (Bullet bullet in bulletList) {
			bullet.SetBulletAlive(false);
		}
	}
	
	 void Update ()
	{
		for(int i = 0; i < bulletList.Count; i++)
		{
			Bullet b = bulletList[i];
			
			b.UpdateBullet();
		}
	}
}
