// Stand-in for the EZGUI package: the text, slider, button and panel-manager controls.
using System.Collections;
using System.Reflection;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string Text = "";
	public Color Color = Color.white;
	public float characterSize = 1f;
}

public class UISlider : MonoBehaviour
{
	public Color Color = Color.white;
	public SpriteText spriteText;
	float value;
	string text = "";

	public float Value
	{
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}

	public string Text
	{
		get { return text; }
		set
		{
			text = value;
			if (spriteText != null) spriteText.Text = value;
		}
	}
}

public class UIButton : MonoBehaviour
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public string Text = "";

	// For the host: a press calls methodToInvoke on scriptWithMethodToInvoke; an IEnumerator result runs as a coroutine.
	public void Click()
	{
		if (scriptWithMethodToInvoke == null || string.IsNullOrEmpty(methodToInvoke)) return;
		MethodInfo method = scriptWithMethodToInvoke.GetType().GetMethod(methodToInvoke,
			BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
		if (method == null)
		{
			Debug.LogError("UIButton: no method " + methodToInvoke + " on " + scriptWithMethodToInvoke.GetType().Name);
			return;
		}
		object result = method.Invoke(scriptWithMethodToInvoke, BindingFlags.DoNotWrapExceptions, null, null, null);
		IEnumerator routine = result as IEnumerator;
		if (routine != null) scriptWithMethodToInvoke.StartCoroutine(routine);
	}
}

// Panels are the manager's children, found by name; the one brought in is active, the others it showed are hidden.
public class UIPanelManager : MonoBehaviour
{
	public Transform CurrentPanel;

	public void BringIn(string panelName)
	{
		Transform panel = transform.Find(panelName);
		if (panel == null)
		{
			Debug.LogWarning("UIPanelManager: no panel " + panelName);
			return;
		}
		if (CurrentPanel != null && CurrentPanel != panel) CurrentPanel.gameObject.SetActive(false);
		panel.gameObject.SetActive(true);
		CurrentPanel = panel;
	}

	public void Dismiss()
	{
		if (CurrentPanel != null) CurrentPanel.gameObject.SetActive(false);
		CurrentPanel = null;
	}
}
