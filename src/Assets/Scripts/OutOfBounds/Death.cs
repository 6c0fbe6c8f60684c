/*
 * Reports a death to GameManager at most once per frame.
 */
using UnityEngine;

public class Death : MonoBehaviour {

	float lastDeath = -1;

	public void OnTriggerEnter(Collider other)
	{
		if (lastDeath == Time.time) return;
		lastDeath = Time.time;
		GameManager.instance.Death();
	}
	
}
