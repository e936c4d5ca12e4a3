/*
 * Binds a UI slider to an integer stored in PlayerPrefs under GameStateName. Start seeds the
 * default, SetAmount reads the stored value and shows it as slider text and as a fraction of
 * SliderScale, and AddResource changes, clamps and saves the value before refreshing. The debug
 * keys step the value in Update.
 */
using System;
using UnityEngine;

[Serializable]
public class SliderUpdate : MonoBehaviour
{
	public UISlider Slider;

	public SpriteText SliderText;

	public string GameStateName;

	public float SliderScale = 100.0f;

	public float DefaultValue = 50.0f;

	public int TargetValue = 0;

	public string DebugKeyIncrease;

	public string DebugKeyDecrease;

	public virtual void Start()
	{
		if (!PlayerPrefs.HasKey(GameStateName))
		{
			PlayerPrefs.SetInt(GameStateName, (int)DefaultValue);
		}
		// Invoke with a zero delay schedules SetAmount instead of calling it directly here.
		Invoke("SetAmount", 0f);
	}

	public virtual void Update()
	{
		DebugInput();
	}

	public virtual void OnEnable()
	{
		print(gameObject.name);
		Invoke("SetAmount", 0f);
	}

	public virtual void SetAmount()
	{
		TargetValue = PlayerPrefs.GetInt(GameStateName);
		print(TargetValue);
		Slider.Text = string.Empty + TargetValue;
		// With SliderScale 100, a stored 50 becomes a slider value of 0.5.
		float value = TargetValue / SliderScale;
		print(value);
		Slider.Value = value;
	}

	public virtual void AddResource(int amount)
	{
		TargetValue += amount;
		// Keeps the stored value between 0 and SliderScale: 95 plus 10 becomes 100, and 3 minus 5
		// becomes 0.
		TargetValue = (int)Mathf.Clamp(TargetValue, 0f, SliderScale);
		PlayerPrefs.SetInt(GameStateName, TargetValue);
		SetAmount();
	}

	public virtual void DebugInput()
	{
		if (Input.GetKeyDown(DebugKeyDecrease))
		{
			AddResource(-5);
		}
		if (Input.GetKeyDown(DebugKeyIncrease))
		{
			AddResource(10);
		}
	}
}
