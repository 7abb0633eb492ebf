using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
public class VehicleCollisionDetector : MonoBehaviour
{
	public Vehicle vehicle;
	
	void OnCollisionEnter2D(Collision2D other)
	{
		//return if game is not in progress
		if (GameManager.gameState != GameState.Playing)
		{
			return;
		}
		
		// Any terrain contact on this collider during play crashes the vehicle, which includes the
		// very first touch.
		if (other.gameObject.tag == "Terrain")
		{
			vehicle.CrashVehicle();
		}
	}
}
