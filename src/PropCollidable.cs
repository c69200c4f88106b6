/*
 * A prop the cars can hit. Its speed and impact settings are read by the car that hits it; after
 * a hit its collider turns off, so the car goes through instead of hitting it again.
 */
using UnityEngine;

public class PropCollidable : Collidable
{
	public override void Collided()
	{
		Collider collider = GetComponent<Collider>();
		if (collider != null)
		{
			collider.enabled = false;
		}
	}
}
