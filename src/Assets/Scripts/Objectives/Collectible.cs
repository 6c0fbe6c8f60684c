using UnityEngine;

/// <summary>
/// A check-up object that has to be picked up
/// </summary>
public class Collectible :ObjectiveItem{
	
	bool collected;

	public void OnTriggerEnter(Collider other)
	{
		// Destroy takes effect at the end of the frame. Without this flag, a second trigger in the
		// same frame would complete the objective twice.
		if (collected) return;
		collected = true;
		Complete();
		Destroy(this.gameObject);
	}
	
	public void Update () {
		// Spins 30 degrees per second about the vertical axis.
		transform.Rotate(-Vector3.up * 30 * Time.deltaTime );		
	}
}
