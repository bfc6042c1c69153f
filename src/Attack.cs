/*
 * Turns mouse clicks into axe attacks and keeps an Animator in step with the player's state. When
 * the game is not paused, Update reads the base layer state: outside Idle the player counts as
 * attacking, and in Idle it does not. In both cases the three attack bools are cleared, so a click
 * sets at most one of them. A click on one half of the screen turns the character toward that half
 * and starts a random attack. In berserk mode clicks are ignored and Turn flips the facing on a
 * timer. The static isDead flag, set by Enemy, overrides all of this.
 */
using UnityEngine;

public class Attack : MonoBehaviour {

	public bool isAttacking;
	public bool isLeft;
	/// <summary>
	/// Static and shared: Enemy sets it on contact, and EnemyManager and GameController read it.
	/// Start resets it for each run.
	/// </summary>
	public static bool isDead;
	public AudioClip axeSound;

	public bool isBerserk;
	/// <summary>
	/// Tracks berserk transitions. It is false while berserk is running and true once the exit has
	/// been handled, so InvokeRepeating and CancelInvoke each run once per change.
	/// </summary>
	private bool isBerkFirst;

	private Animator anim;
	private AudioSource source;
    private int idleHash = Animator.StringToHash("Base Layer.Idle");
	
	void Start () {

		anim = GetComponent<Animator>();
		isAttacking = false;
		isLeft = false;
		isDead = false;
        isBerserk = false;
        // Starting false sends the first non-berserk Update into the exit branch, so clicks are
        // only read from the next frame on.
        isBerkFirst = false;
		source = GetComponent<AudioSource>();
	}

	void FixedUpdate () {
	
	}

	void Update () {

        if (!GameController.isPaused)
        {
            AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);

            if(isDead)
            {
                isAttacking = false;
                anim.SetBool("IsDead", true);
            }

            else
            {
                anim.SetBool("IsDead", false);

                if (stateInfo.fullPathHash == idleHash)
                {
                    isAttacking = false;
                    anim.SetBool("Attack_1", false);
                    anim.SetBool("Attack_2", false);
                    anim.SetBool("Attack_3", false);
                }

                if(stateInfo.fullPathHash != idleHash)
                {
                    isAttacking = true;
                    anim.SetBool("Attack_1", false);
                    anim.SetBool("Attack_2", false);
                    anim.SetBool("Attack_3", false);
                }

                if(isBerserk)
                {
                    // Berserk clears isAttacking, but Enemy treats isBerserk alone as enough to
                    // kill enemies within reach.
                    isAttacking = false;

                    if (isBerkFirst)
                    {
                        isBerkFirst = false;
                        // Flips the facing every 0.25 s until the non-berserk branch cancels it.
                        InvokeRepeating("Turn", 0.25f, 0.25f);
                    }

                    anim.SetBool("Berserk", true);

                }

                else
                {
                    
                    if(!isBerkFirst)
                    {
                        CancelInvoke("Turn");

                        isBerkFirst = true;
                        anim.SetBool("Berserk", false);

                    }

                    else
                    {
                        if (Input.GetKeyDown(KeyCode.Mouse0))
                        {
                            // Turns only when the click is on the half opposite the current
                            // facing. From a rounded yaw of 90, a left-half click rotates to 270
                            // and sets isLeft. A click exactly at Screen.width / 2 turns neither
                            // way.
                            if ((Input.mousePosition.x < Screen.width / 2) && (Mathf.Round(transform.eulerAngles.y) == 90))
                            {
                                transform.Rotate(0.0f, 180.0f, 0.0f);
                                isLeft = true;
                            }

                            else if ((Input.mousePosition.x > Screen.width / 2) && (Mathf.Round(transform.eulerAngles.y) == 270))
                            {
                                transform.Rotate(0.0f, 180.0f, 0.0f);
                                isLeft = false;
                            }

                            // With int arguments the upper bound is excluded, so vAtt is 1, 2 or
                            // 3. The float value goes to PlayOneShot's second argument, its volume
                            // scale.
                            int vAtt = Random.Range(1, 4);
                            float pit = Random.Range(0.8f, 1.8f);

                            if (vAtt == 1)
                            {
                                if (MainMenu.sound)
                                {
                                    source.PlayOneShot(axeSound, pit);
                                }

                                anim.SetBool("Attack_1", true);
                            }

                            else if (vAtt == 2)
                            {
                                if (MainMenu.sound)
                                {
                                    source.PlayOneShot(axeSound, pit);
                                }

                                anim.SetBool("Attack_2", true);
                            }

                            else if (vAtt == 3)
                            {
                                if (MainMenu.sound)
                                {
                                    source.PlayOneShot(axeSound, pit);
                                }

                                anim.SetBool("Attack_3", true);

                                if (MainMenu.sound)
                                {
                                    // The third attack also plays the AudioSource's own clip after
                                    // 0.5 s.
                                    source.PlayDelayed(0.5f);
                                }
                            }

                            isAttacking = true;
                        }
                    }
                }
            }
        }
	}

    /// <summary>
    /// Runs on the berserk timer and uses the same rounded-yaw tests as clicks. A yaw that rounds
    /// to neither 90 nor 270 is left as it is.
    /// </summary>
    private void Turn()
    {
        if (Mathf.Round(transform.eulerAngles.y) == 90)
        {
            transform.Rotate(0.0f, 180.0f, 0.0f);
            isLeft = true;
        }

        else if (Mathf.Round(transform.eulerAngles.y) == 270)
        {
            transform.Rotate(0.0f, 180.0f, 0.0f);
            isLeft = false;
        }
    }
}
