/*
 * Steps a displayed number from TextStartValue toward TextEndValue on a SpriteText, adding or
 * subtracting TickIncrement at most once per TickRate seconds. BeginTicker resets the value and
 * starts ticking. It runs either from Awake when StartOnLevelLoad is set, or from TickerSetUp,
 * which also picks the direction from the two end values. Update stops once the end value is
 * reached or passed, and clamps to it.
 */
using System;
using UnityEngine;

[Serializable]
public class TextTicker : MonoBehaviour
{
	public TickerType type = TickerType.CountDown;

	public float TickRate = 0.01f;

	public int DecimalPoints;

	public SpriteText TextObj;

	public float TickIncrement = 1f;

	public float TextStartValue;

	public float TextEndValue;

	public bool StartOnLevelLoad;

	private float TextValue;

	private float NextTick;

	public bool TickerActive;

	public virtual void Awake()
	{
		TextObj.Text = string.Empty + TextValue;
		// Display precision is limited to 0, 1 or 2 decimals, and values outside that range are
		// clamped here.
		DecimalPoints = Mathf.Clamp(DecimalPoints, 0, 2);
		if (StartOnLevelLoad)
		{
			BeginTicker();
		}
	}

	public virtual void BeginTicker()
	{
		TextValue = TextStartValue;
		TickerActive = true;
	}

	public virtual void Update()
	{
		if (TickerActive)
		{
			// NextTick starts at 0, so the first active frame ticks at once. After that, ticks are
			// at least TickRate apart, with at most one tick per frame.
			if (!(Time.time <= NextTick))
			{
				NextTick = Time.time + TickRate;
				TickerType tickerType = type;
				if (tickerType == TickerType.CountUp)
				{
					TextValue += TickIncrement;
					// Overshoot is snapped back: with start 0, end 10 and step 3, the values are
					// 3, 6 and 9, then 12 becomes 10 and ticking stops.
					if (TextValue >= TextEndValue)
					{
						TickerActive = false;
						TextValue = TextEndValue;
					}
				}
				else if (tickerType == TickerType.CountDown)
				{
					TextValue -= TickIncrement;
					if (TextValue <= TextEndValue)
					{
						TickerActive = false;
						TextValue = TextEndValue;
					}
				}
				TimeSpan timeSpan = TimeSpan.FromSeconds((double)TextValue);
				float tenths = Mathf.Floor(timeSpan.Milliseconds / 100);
				this.TextObj.Text = string.Format("{0:D1}:{1:D2}.{2:0}", timeSpan.Minutes, timeSpan.Seconds, tenths);
				int decimalPoints = DecimalPoints;
				if (decimalPoints == 0)
				{
					this.TextObj.Text = this.TextValue.ToString("F0");
				}
				else if (decimalPoints == 1)
				{
					this.TextObj.Text = this.TextValue.ToString("F1");
				}
				else if (decimalPoints == 2)
				{
					this.TextObj.Text = this.TextValue.ToString("F2");
				}
			}
		}
	}

	public virtual void TickerSetUp(float newStartValue, float newEndValue, bool StartTicker)
	{
		TextStartValue = newStartValue;
		TextEndValue = newEndValue;
		// Equal values count as CountDown. The first tick then subtracts TickIncrement, passes the
		// end value, snaps back to it and stops.
		if (newStartValue >= newEndValue)
		{
			this.type = TickerType.CountDown;
		}
		else
		{
			this.type = TickerType.CountUp;
		}
		if (StartTicker)
		{
			BeginTicker();
		}
	}
}
