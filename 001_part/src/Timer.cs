/*
 * Shows a minutes-and-seconds clock on a TextMesh and writes it to the static timeLeft each frame.
 * When countDown is false it counts up from countDownSeconds. Otherwise it counts down from
 * countDownSeconds and loads LevelToLoad once the value falls below zero.
 */
using System;
using UnityEngine;

[Serializable]
public class Timer : MonoBehaviour
{
	[NonSerialized]
	public static float timeLeft = 0.0f;

	[NonSerialized]
	public static string lapTime;

	[NonSerialized]
	public static float totalTime = 0.0f;

	public TextMesh Display;

	public float countDownSeconds = 0.0f;

	public bool countDown = true;

	public string LevelToLoad;

	private int startTime = 0;

	private float restSeconds = 0;

	private int displayMinutes = 0;

	private TextMesh DropShadowText;

	public virtual void Start()
	{
		displayMinutes = 0;
		// Time.time is truncated to whole seconds, so elapsed starts anywhere from 0 to just under
		// 1.
		startTime = (int)Time.time;
		if (!countDown)
		{
			countDownSeconds = 0;
		}
	}

	public virtual void Update()
	{
		float elapsed = Time.time - startTime;
		if (!countDown)
		{
			timeLeft = countDownSeconds + elapsed;
			displayMinutes = (int)((elapsed + countDownSeconds) / 60);
		}
		else
		{
			timeLeft = countDownSeconds - elapsed;
			displayMinutes = (int)(timeLeft / 60);
			if (timeLeft < 0)
			{
				Application.LoadLevel(LevelToLoad);
			}
		}
		// Rounds to three decimals, so 12.34567 becomes 12.346.
		float seconds = Mathf.Round(timeLeft * Mathf.Pow(10, 3)) / Mathf.Pow(10, 3);
		if (seconds >= 60)
		{
			// Leaves only the seconds part: 125.4 gives 2 minutes and 5.4, shown as 02:05.4.
			seconds -= 60 * displayMinutes;
		}
		Display.text = string.Format("{0:00}:{1:00.0}", displayMinutes, seconds);
	}

	public Timer()
	{
		countDown = true;
	}
}
