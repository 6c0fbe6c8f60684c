using UnityEngine;

public class Death : MonoBehaviour {

	public void OnTriggerEnter(Collider other)
	{
		GameManager.instance.Death();
	}
	
}
