/*
 * Keeps a screen-space label over a world target. In each LateUpdate where the state is not OFF,
 * PositionHUD projects the target through the game camera into the GUI camera, eases the label
 * there and rebuilds its text from HUDInfo, hit points and optionally distance. SetHUDState
 * recolors the label from GameController's HUD_Color by state and hides it for OFF. The dungeon
 * message handlers save the state and switch to OFF, or restore the saved state.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldHUD : MonoBehaviour
{
	public HUDState State;

	public HUDAdditionalData DisplayType;

	public Transform target;

	public SpriteText Text_Info;

	public string HUDInfo;

	public string HUDHitPoints = string.Empty;

	public Color HUDColor;

	public float Distance = 15f;

	public bool VisibleInsideDungeons;

	public bool ParentToWorld;

	private bool dead;

	private Vector3 screenPos;

	private Vector3 newPos;

	private HUDState previousState;

	public virtual void Awake()
	{
		// Starts hidden and OFF. The renderer is turned back on by PositionHUD, not by
		// SetHUDState.
		State = HUDState.OFF;
		renderer.enabled = false;
	}

	public virtual void Start()
	{
		Messenger.use.Listen("gameplay", this);
		if (ParentToWorld)
		{
			transform.parent = null;
		}
		transform.eulerAngles = new Vector3(0f, 180f, 0f);
	}

	public virtual void LateUpdate()
	{
		if (State != HUDState.OFF && !dead)
		{
			PositionHUD();
		}
	}

	public virtual void OnEnable()
	{
		if (State != HUDState.OFF && !dead)
		{
			PositionHUD();
		}
	}

	public virtual void SetHUDState(HUDState newState)
	{
		State = newState;
		GetHUDState();
	}

	/// <summary>
	/// HUD_Color is indexed by state: 0 is IDLE, 1 SUCCESS, 2 WARNING and 3 OFF. Only OFF also
	/// hides both renderers.
	/// </summary>
	public virtual void GetHUDState()
	{
		HUDState state = State;
		if (state == HUDState.IDLE)
		{
			HUDColor = GameController.Me.HUD_Color[0];
			renderer.material.color = HUDColor;
			Text_Info.Color = HUDColor;
		}
		else if (state == HUDState.SUCCESS)
		{
			HUDColor = GameController.Me.HUD_Color[1];
			renderer.material.color = HUDColor;
			Text_Info.Color = HUDColor;
		}
		else if (state == HUDState.WARNING)
		{
			HUDColor = GameController.Me.HUD_Color[2];
			renderer.material.color = HUDColor;
			Text_Info.Color = HUDColor;
		}
		else if (state == HUDState.OFF)
		{
			HUDColor = GameController.Me.HUD_Color[3];
			renderer.material.color = HUDColor;
			Text_Info.Color = HUDColor;
			renderer.enabled = false;
			Text_Info.renderer.enabled = false;
		}
	}

	public virtual void SetAdditionalData(HUDAdditionalData newType)
	{
		DisplayType = newType;
	}

	public virtual void SetHUDText(string text)
	{
		HUDInfo = text;
	}

	public virtual void SetHUDHitPoints(int hp)
	{
		HUDHitPoints = hp.ToString();
	}

	public virtual void _EnterDungeon(MessageEnterDungeon msg)
	{
		if (!VisibleInsideDungeons)
		{
			// The state before entering is saved so that _ExitDungeon can restore it.
			previousState = State;
			SetHUDState(HUDState.OFF);
		}
	}

	/// <summary>
	/// For HUDs that stay visible in dungeons, leaving one saves the current state and turns them
	/// OFF. Other HUDs get back the state saved on entry.
	/// </summary>
	public virtual void _ExitDungeon(MessageExitDungeon msg)
	{
		if (!VisibleInsideDungeons)
		{
			SetHUDState(previousState);
			return;
		}
		previousState = State;
		SetHUDState(HUDState.OFF);
	}

	public virtual void PositionHUD()
	{
		if (!(GameController.CurrentGameCamera == null) && !(GameController.GUICamera == null))
		{
			// A world-parented HUD whose target is gone destroys itself. Setting dead stops
			// LateUpdate and OnEnable from positioning it again before the destroy takes effect.
			if (ParentToWorld && target == null)
			{
				dead = true;
				UnityEngine.Object.Destroy(gameObject);
				return;
			}
			Vector3 toTarget = (target.position - GameController.CurrentGameCamera.transform.position).normalized;
			// A positive dot product means the target is in front of the camera. Only such targets
			// are projected; a target behind the camera hides the HUD instead.
			if (Vector3.Dot(GameController.CurrentGameCamera.transform.forward, toTarget) > 0)
			{
				screenPos = GameController.CurrentGameCamera.WorldToScreenPoint(target.position);
				// Distance is the depth in front of the GUI camera at which the label is placed.
				newPos = GameController.GUICamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Distance));
				// When first shown, the label jumps straight to the target spot. Later frames ease
				// toward it by Time.deltaTime times 20, for example closing a fifth of the gap in
				// a 0.01-second frame.
				if (!renderer.enabled)
				{
					renderer.enabled = true;
					Text_Info.renderer.enabled = true;
					transform.position = newPos;
				}
				else
				{
					transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * 20f);
				}
				string text = HUDInfo;
				if (HUDHitPoints != string.Empty)
				{
					// Hit points appear as an extra line, for example "hp: 75%" after
					// SetHUDHitPoints(75).
					text = text + ("\nhp: " + HUDHitPoints + "%");
				}
				HUDAdditionalData displayType = DisplayType;
				if (displayType == HUDAdditionalData.NONE)
				{
					Text_Info.Text = text;
				}
				else if (displayType == HUDAdditionalData.DISTANCE)
				{
					Text_Info.Text = text + "\ndist: " + Vector3.Distance(GameController.CurrentGameCamera.transform.position, target.position).ToString("F2") + "m";
				}
			}
			else if (renderer.enabled)
			{
				// Only the frame renderer is turned off here. The text is emptied rather than
				// having its renderer disabled.
				renderer.enabled = false;
				Text_Info.Text = string.Empty;
			}
		}
	}
}
