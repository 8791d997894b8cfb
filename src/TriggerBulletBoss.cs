/*
 * Holds the shot angle and strength TankBoss reads from this trigger.
 */
using UnityEngine;

public class TriggerBulletBoss : MonoBehaviour {

	public float angleShoot = 1.2f;
	public float potention = 1f;

}
