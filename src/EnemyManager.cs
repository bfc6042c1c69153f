/*
 * Spawns the enemy prefab at a random spawn point on a repeating timer while the player is alive.
 * Each time the score reaches a multiple of 100, the interval is divided by 1.05 and the timer
 * restarted; for example 0.6 becomes about 0.571.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour {

	public GameObject enemy;
	public Transform[] spawnPoints;
	public float spawnTime = 0.6f;

	private bool canUpgrade;
	
	void Start () {

		spawnTime = 0.6f;
		InvokeRepeating ("Spawn", spawnTime, spawnTime);
		canUpgrade = false;
	}
	
	void Update () {
		
		if(ScoreManager.score % 100 == 0 && canUpgrade)
		{
			spawnTime /= 1.05f;

			CancelInvoke("Spawn");
			InvokeRepeating ("Spawn", spawnTime, spawnTime);
			canUpgrade = false;
		}

		else if(ScoreManager.score % 100 != 0)
		{
			canUpgrade = true;
		}
	}

	void Spawn () {

		if (Attack.isDead == false) {

			// Random spawner point
			int spawnPointIndex = Random.Range (0, spawnPoints.Length);

			// Create the enemy
			Instantiate (enemy, spawnPoints [spawnPointIndex].position, spawnPoints [spawnPointIndex].rotation);

		}
	}
}
