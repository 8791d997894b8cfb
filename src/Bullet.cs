/*
 * A single pooled projectile. While idle it is parked at (-6000, -6000, 0) with a kinematic
 * rigidbody. ShootBullet moves it to the firing point, turns physics on and pushes it with a
 * force. BulletManager calls UpdateBullet each frame to count down lifeTime. A collision or an
 * expired lifetime calls BulletDead, which restores the saved lifetime and speed and parks it
 * again.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public float speed = 10;
	public float lifeTime = 1.2f;
	private float oldSpeed;
	
	private Vector3 outsidePos = Vector3.zero;
	
	private bool isAlive;

	private float oldLifeTime;
	private bool startLifeDecreasing;

	void Awake()
	{
		// Only instantiated copies, which Unity names with the (Clone) suffix, survive scene
		// loads.
		if(gameObject.name == "Bullet(Clone)") {
           	DontDestroyOnLoad(gameObject);
			
       	}	
	}	
	
	public bool GetBulletAlive()
	{
		return isAlive;
	}
	
	public void SetBulletAlive(bool alive)
	{
		isAlive = alive;
	}
	
	void Start()
	{
		outsidePos.x = -6000;
		outsidePos.y = -6000;
		outsidePos.z = 0;
		
		// The inspector values are captured here so BulletDead can restore them each time the
		// bullet is recycled.
		oldLifeTime = lifeTime;
		oldSpeed = speed;
	}
	
	public bool ShootBullet(Vector3 _positionToShoot, Vector3 movementDirection, Vector3 addedSpeed)
	{
		
		// Returns false without changes while in flight, so the manager tries the next pooled
		// bullet.
		if(!isAlive)
		{
			// Only an exact Vector3.right keeps the default rotation; every other direction turns
			// the bullet 180 degrees about y.
			if(movementDirection == Vector3.right)
			{
				gameObject.transform.localRotation = Quaternion.Euler(0,0,0);
			}
			else
			{
				gameObject.transform.localRotation = Quaternion.Euler(0,180,0);
			}
			
			gameObject.rigidbody.isKinematic = false;
			
			gameObject.transform.position = _positionToShoot;
			gameObject.rigidbody.AddForce(addedSpeed);
			startLifeDecreasing = true;
			isAlive = true;
			return true;
		}
		
		return false;
	}	
	
	
	void BulletMovement()
	{	
		if(isAlive) {
			if(startLifeDecreasing) {
				lifeTime = lifeTime - Time.deltaTime;
			}
			
			if(lifeTime <= 0) {
				BulletDead();
			}
		}
	}
	
	public void UpdateBullet()
	{
		BulletMovement();
	}
	
	void OnCollisionEnter(Collision other)
	{
		BulletDead();
	}
	
	public void BulletDead()
	{
		startLifeDecreasing = false;
		lifeTime = oldLifeTime;
		isAlive = false;
		speed = oldSpeed;
		gameObject.rigidbody.isKinematic = true;
		gameObject.transform.position = outsidePos;
	}
}
