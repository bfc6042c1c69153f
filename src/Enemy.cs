/*
 * Moves an enemy toward the object named Viking and ends the run once it comes within 0.5 units.
 * In FixedUpdate it reads the player's Attack component: while the player is attacking or berserk,
 * an enemy within 1.75 units on the side the player faces dies. A kill adds score and raises the
 * shared special meter, or lowers it during berserk. Each time the score reaches a multiple of
 * 100, the enemy's speed range grows by 20%.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	public GameObject blood;

	public float speedMin = 1.5f;
	public float speedMax = 2.0f;

	private int scoreValue = 10;
	private Animator anim;

	private AudioSource source;
	private bool isDestroyed;
	private bool canUpgrade;

	private GameObject player;

	void Start () {

		source = GetComponent<AudioSource>();
		player = GameObject.Find ("Viking");
		anim = GetComponent<Animator> ();
		isDestroyed = false;
		canUpgrade = false;
		// Overrides the inspector values, so speedMin starts at 1.3 whatever the field default
		// says.
		speedMin = 1.3f;
		speedMax = 2.0f;
	}

	void Update () {

		if (Vector3.Distance (transform.position, player.transform.position) >= 0.5f && !isDestroyed)
		{
			transform.position += transform.forward * Random.Range(speedMin, speedMax) * Time.deltaTime;
		}

		if (Vector3.Distance (transform.position, player.transform.position) <= 0.5f  && !isDestroyed)
		{
			Attack.isDead = true;
		}

		// canUpgrade is only re-armed while the score is off a multiple of 100. A score that sits
		// at 100 therefore speeds the enemy up once, not every frame; for example 1.3 becomes
		// 1.56. At score 0 on start nothing happens, because canUpgrade begins false.
		if (ScoreManager.score % 100 == 0 && canUpgrade) {
			speedMin *= 1.2f;
			speedMax *= 1.2f;
			canUpgrade = false;
		}

		else if (ScoreManager.score % 100 != 0) {
			canUpgrade = true;
		}
	}

	void FixedUpdate () {

		if (player.GetComponent<Attack> ().isAttacking || player.GetComponent<Attack>().isBerserk)
		{
			if (Vector3.Distance (transform.position, player.transform.position) < 1.75f  && !isDestroyed)
			{
				// Positive x is treated as the non-left side, so only an enemy on the side the
				// player faces is hit.
				if ((transform.position.x > 0 && !player.GetComponent<Attack> ().isLeft) || 
					(transform.position.x < 0 && player.GetComponent<Attack> ().isLeft))
				{
					isDestroyed = true;
					GameObject newBlood = Instantiate (blood, transform.position, transform.rotation)as GameObject;
					ScoreManager.score += scoreValue;
					Destroy (newBlood, 2.0f);
					Destroy (gameObject, 2.0f);
					anim.SetBool ("IsDead", true);

					if (MainMenu.sound)
					{
						source.pitch = Random.Range(0.8f, 1.8f);
						source.PlayOneShot(source.clip, Random.Range(0.8f, 1.8f));
					}

					if (GameController.special <= 1 && !player.GetComponent<Attack> ().isBerserk)
					{
						GameController.special += 0.05f;
					}

					else if(player.GetComponent<Attack> ().isBerserk)
					{
						GameController.special -= 0.1f;
					}
				}
			}
		}
	}
}
