/*
 * Keeps the run's score in a static field, sets it to 0 on Start, and shows it in the attached
 * Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {

	public static int score;

	private Text text;
	
	void Start ()
    {
		text = GetComponent<Text> ();
		score = 0;
	}
	
	void Update ()
    {
		text.text = "Score: " + score;

		// At exactly 660 the label shows a fixed text instead, while score itself stays unchanged.
		if (score == 660)
        {
			text.text = "Score: 666";
		}
	}
}
