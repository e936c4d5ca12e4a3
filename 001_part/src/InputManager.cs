/*
 * Gathers per-frame input from Rewired actions, touch callbacks and desktop extras into static
 * vectors and flags. Update zeroes both sticks and returns early while paused or dead. Otherwise
 * it reads the move and look axes and the fire buttons, then layers touch or mouse input,
 * aim-assist damping and desktop additions from InputManagerFPS. Last, it smooths the look delta
 * into yaw and pitch. The touch Start, Update and End callbacks write temporary stick values that
 * UpdateTouchScreen adds in. Static Me points at the most recently awakened instance, and the
 * static helpers depend on it.
 */
using Rewired;
using System;
using UnityEngine;

[System.Serializable]
public class InputManager : MonoBehaviour
{
	public static InputTypes InputType = InputTypes.TOUCH;
	public static Vector3 prevPos = Vector3.zero;
	public bool ControllerOverride;
	public LayerMask touchMask;
	public GameObject GUIObject;
	public Camera GUICam;
	public GameObject Gun;
	public Vector4 rectscale;
	private Rect rect;
	public GameObject ThumbStickButton;
	public GameObject ThumbStickButtonBG;
	public Renderer ShootButtonHover;
	public Renderer ShootButtonGAV;
	public Renderer ShootButtonFoot;
	public Vector2 RightTouchScale;
	public float lockedOnMult;
	public Vector2 LeftTouchScale;
	public Vector2 RightTouchScalePC;
	public bool FixedThumbstick;
	public bool CanTimeOut;
	public Vector2 MouseSensitivity;
	public int MouseSmoothSteps;
	public float MouseSmoothWeight;
	public bool MouseAcceleration;
	public float MouseAccelerationThreshold;
	private Vector2 m_MouseMove;
	/// <summary>
	/// Recent look deltas, newest last; GetCameraVector keeps at most MouseSmoothSteps+1 entries.
	/// </summary>
	private System.Collections.Generic.List<Vector2> m_MouseSmoothBuffer;
	private float m_Yaw;
	private float m_Pitch;
	public Vector2 RotationPitchLimit;
	public Vector2 RotationYawLimit;
	public float MaxMovement;
	public bool forceDeviceControlStyle;
	public SpriteText debug;
	private Vector2 RightTouchStartPos;
	private Vector2 LeftTouchStartPos;
	/// <summary>
	/// Aim-assist scale for the look stick: it snaps to 0.5 while locked on and eases back toward 1
	/// afterward.
	/// </summary>
	private float controlModifier;
	public static Vector2 TouchScreenPos;
	private Vector2 TouchEndPos;
	public static Vector3 TouchWorldPos;
	private Vector3 SwipeWorldPos;
	private Vector3 BurstSwipeDir;
	private float BurstStartTime;
	private float DelaySteeringTime;
	private Vector2 OldSwipePos;
	private bool CanSwipe;
	private bool SwipeStarted;
	private Transform SwipeIndicator;
	private bool TouchingScreen;
	private UnityScript.Lang.Array SwipeArray;
	private int SwipeStep;
	private float DelayedSteerRate;
	private float NextDelayedSteerStep;
	private Vector3 dir;
	private float leftThumbStickX;
	private float leftThumbStickZ;
	private Vector2 StrategyPos;
	/// <summary>
	/// Written by the touch callbacks, added into the stick vectors in UpdateTouchScreen, and
	/// zeroed when the touch ends.
	/// </summary>
	private Vector2 TempRightThumbStickVector;
	private Vector2 TempLeftThumbStickVector;
	private bool ButtonDown_U;
	private Vector3 SelectedNodePos;
	/// <summary>
	/// Whether on-screen controls are shown. Rewired stick input hides them, and a new touch start
	/// shows them again.
	/// </summary>
	private bool touchControlsOn;
	public static Vector2 LeftThumbStickVector;
	public static Vector2 RightThumbStickVector;
	public static Vector2 RightThumbStickDelta;
	public static Vector2 CameraLookVector;
	public static bool Firing;
	public static bool FiringSpecial;
	public static Vector3 toTarget;
	public static bool UseController;
	public static bool shootButtonDown;
	public static bool missileButtonDown;
	public static bool leftTouchDown;
	public static bool rightTouchDown;
	public static Vector2 TouchScreenDelta;
	private Vector2 PreviousPosition;
	/// <summary>
	/// Idle deadline. Only Start and the touch callbacks move it forward, each by 20 seconds.
	/// </summary>
	private float TimeOut;
	/// <summary>
	/// Bounds that map the 0-1 sensitivity setting onto RightTouchScale.
	/// </summary>
	private Vector2 m_sensitivityRange;
	public static InputManager Me;
	private int playerId;
	private Rewired.Player player;
	
	public InputManager()
	{
		lockedOnMult = 0.5f;
		MouseSensitivity = new Vector2(5f, 5f);
		MouseSmoothSteps = 10;
		MouseSmoothWeight = 0.5f;
		MouseAccelerationThreshold = 0.4f;
		m_MouseMove = Vector2.zero;
		m_MouseSmoothBuffer = new System.Collections.Generic.List<Vector2>();
		RotationPitchLimit = new Vector2(-90, 90);
		RotationYawLimit = new Vector2(-360, 360);
		MaxMovement = 360;
		controlModifier = 1f;
		SwipeArray = new UnityScript.Lang.Array();
		DelayedSteerRate = 0.04f;
		dir = Vector3.zero;
		m_sensitivityRange = new Vector2(0.0005f, 0.01f);
	}
	
	public static void SetPrevPos()
	{
		prevPos = Input.mousePosition;
	}
	
	/// <summary>
	/// Inverts SetSensitivity's lerp without clamping. With the range 0.0005-0.01 and the stored
	/// default 0.0052, it returns 0.0047/0.0095 ≈ 0.495. Requires Me, which Awake sets.
	/// </summary>
	public static float GetSensitivity()
	{
		return (Me.RightTouchScale.x - Me.m_sensitivityRange.x) / (Me.m_sensitivityRange.y - Me.m_sensitivityRange.x);
	}
	
	/// <summary>
	/// Mathf.Lerp clamps val to 0-1 and maps it linearly, so 0.5 gives 0.00525. The result goes to
	/// this instance and InputManagerFPS and is saved under the key Awake reads back.
	/// </summary>
	public static void SetSensitivity(float val)
	{
		float rScale = Mathf.Lerp(Me.m_sensitivityRange.x, Me.m_sensitivityRange.y, val);
		Me.RightTouchScale = new Vector2(rScale, rScale);
		InputManagerFPS.Instance.RightTouchScale = new Vector2(rScale, rScale);
		PlayerPrefs.SetFloat("GameplaySettings:Sensitivity", rScale);
	}
	
	/// <summary>
	/// Static flags outlive any one instance, so Awake clears them to avoid carrying a held button
	/// into a new one.
	/// </summary>
	public static void InitializeStaticVariables()
	{
		shootButtonDown = false;
		missileButtonDown = false;
		leftTouchDown = false;
		rightTouchDown = false;
	}
	
	public virtual void Awake()
	{
		player = ReInput.players.GetPlayer(playerId);
		Me = this;
		InitializeStaticVariables();
		touchControlsOn = true;
		m_Yaw = 0;
		m_Pitch = 0;
		// A first run stores a default, so the read below always finds the key.
		if (!PlayerPrefs.HasKey("GameplaySettings:Sensitivity"))	PlayerPrefs.SetFloat("GameplaySettings:Sensitivity", 0.0052f);
		float rScale = PlayerPrefs.GetFloat("GameplaySettings:Sensitivity");
		RightTouchScale = new Vector2(rScale, rScale);
	}
	
	public virtual void Start()
	{
		TouchingScreen = false;
		LeftThumbStickVector = Vector2.zero;
		SwipeIndicator = null;
		CanSwipe = true;
		TimeOut = (Time.time + 20);
		Screen.lockCursor = true;
		// A fixed thumbstick is placed and shown. A floating one stays hidden until LeftStartTouch
		// puts it under the finger.
		if (FixedThumbstick)	Invoke("PositionThumbstick", 0);
		else {
			ThumbStickButton.renderer.enabled = false;
			ThumbStickButtonBG.renderer.enabled = false;
		}
		Messenger.use.Listen("gameplay", this);
	}
	
	/// <summary>
	/// Centres the knob on its background and records that centre in screen space as the origin
	/// LeftUpdateTouch measures from. It then pushes the knob 1 unit along z and shows both.
	/// </summary>
	public virtual void PositionThumbstick()
	{
		ThumbStickButton.transform.position = ThumbStickButtonBG.transform.position;
		LeftTouchStartPos = (Vector2)GUICam.WorldToScreenPoint(ThumbStickButtonBG.transform.position);
		float zPosition = ThumbStickButton.transform.position.z + 1;
		ThumbStickButton.transform.position = new Vector3(ThumbStickButton.transform.position.x, ThumbStickButton.transform.position.y, zPosition);
		ThumbStickButton.renderer.enabled = true;
		ThumbStickButtonBG.renderer.enabled = true;
	}
	
	public virtual void Update()
	{
		// Cleared first, so paused or dead frames leave both sticks at zero.
		LeftThumbStickVector = Vector2.zero;
		RightThumbStickVector = Vector2.zero;
		if (GameController.State == GameState.PAUSED || GameController.IsPlayerDead)	return;
		// With CanTimeOut set, passing the idle deadline loads the garage scene.
		if (CanTimeOut && !((Time.time <= TimeOut)))	Application.LoadLevel("UI_MissionGarage");
		LeftThumbStickVector.x = player.GetAxis("Move Horizontal");
		LeftThumbStickVector.y = player.GetAxis("Move Vertical");
		RightThumbStickVector.x = player.GetAxis("Look Horizontal");
		RightThumbStickVector.y = player.GetAxis("Look Vertical");
		// The first Rewired stick input hides the on-screen controls, and they stay hidden until a
		// touch starts.
		if (touchControlsOn)	if (RightThumbStickVector.sqrMagnitude > 0 || LeftThumbStickVector.sqrMagnitude > 0) {
			touchControlsOn = false;
			SetVirtualControlVisibility();
		}
		Firing = player.GetButton("Fire");
		FiringSpecial = player.GetButton("Special Fire");
		// On touch platforms the look delta is copied before aim assist scales
		// RightThumbStickVector. Elsewhere, aim assist scales the stick first and the undamped
		// mouse motion is added to form the delta.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player) {
			UpdateTouchScreen();
			ApplyAimAssist();
		}
		else {
			ApplyAimAssist();
			UpdateMouseKeyboardControls();
		}
		// Added after RightThumbStickDelta was set, so these desktop additions reach the stick
		// vectors but not the smoothed camera input.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			RightThumbStickVector += InputManagerFPS.RightPosition;
			LeftThumbStickVector += InputManagerFPS.LeftPosition;
		}
		GetCameraVector();
	}
	
	/// <summary>
	/// Locked on, the look vector is halved. After release the multiplier lerps toward 1 by
	/// deltaTime*3, so at 60 fps it goes from 0.5 to 0.525 in the first frame.
	/// </summary>
	public virtual void ApplyAimAssist()
	{
		if (PlayerOsiris.isLockedOn) {
			if ((controlModifier != 0.5f))	controlModifier = 0.5f;
			RightThumbStickVector *= controlModifier;
		}
		else {
			controlModifier = Mathf.Lerp(controlModifier, 1f, Time.deltaTime * 3);
			RightThumbStickVector *= controlModifier;
		}
	}
	
	public virtual void UpdateMouseKeyboardControls()
	{
		m_MouseMove.x = player.GetAxis("Mouse Horizontal");
		m_MouseMove.y = -player.GetAxis("Mouse Vertical");
		RightThumbStickDelta = m_MouseMove + RightThumbStickVector;
		// Mouse buttons can only turn firing on; they never clear a Rewired Fire press.
		if (!Firing)	Firing = player.GetButton("Mouse Fire");
		if (!FiringSpecial)	FiringSpecial = player.GetButton("Mouse Special Fire");
		PlayerOsiris.SetShooting(Firing);
		// The Y key toggles cursor lock.
		if (Input.GetKeyDown("y"))	if (Screen.lockCursor)	Screen.lockCursor = false;
		else	Screen.lockCursor = true;
	}
	
	public virtual void UpdateTouchScreen()
	{
		// Route is handed this instance and InputManagerFPS.Instance. The Temp values added below
		// come from the touch callbacks.
		TouchHalves.Route(this, InputManagerFPS.Instance);
		RightThumbStickVector += TempRightThumbStickVector;
		LeftThumbStickVector += TempLeftThumbStickVector;
		RightThumbStickDelta = RightThumbStickVector;
		// The on-screen shoot button is combined with Rewired Fire by OR, and PlayerOsiris gets
		// the combined state.
		if (!Firing)	Firing = shootButtonDown;
		PlayerOsiris.SetShooting(Firing);
	}
	
	public virtual void GetCameraVector()
	{
		// Re-clamped on every call, so inspector values stay within 1-20 steps and a 0-1 weight.
		MouseSmoothSteps = Mathf.Clamp(MouseSmoothSteps, 1, 20);
		MouseSmoothWeight = Mathf.Clamp01(MouseSmoothWeight);
		while (m_MouseSmoothBuffer.Count > MouseSmoothSteps) m_MouseSmoothBuffer.RemoveAt(0);
		// After trimming and this add, the buffer holds at most MouseSmoothSteps+1 deltas.
		m_MouseSmoothBuffer.Add(RightThumbStickDelta);
		float smoothWeight = 1;
		Vector2 smoothOffset = Vector2.zero;
		float weightSum = 0;
		// Walks from newest to oldest but stops before index 0, so the oldest entry never counts.
		// Each older sample's weight is the previous one times MouseSmoothWeight/(deltaTime*60).
		// At 60 fps with weight 0.5, a buffer 2,4,6 gives (6·1+4·0.5)/1.5 ≈ 5.33.
		for (int i = m_MouseSmoothBuffer.Count - 1; i > 0; --i)
		{
			smoothOffset += m_MouseSmoothBuffer[i] * smoothWeight;
			weightSum += 1f * smoothWeight;
			smoothWeight *= MouseSmoothWeight / (Time.deltaTime * 60f);
		}
		// Clamp weightSum to 1 so that normal smoothing doesn't take affect when less samples than expected exist.
		weightSum = Mathf.Max(1, weightSum);
		// With a single buffered sample the loop does not run, so the result is zero.
		Vector2 smoothMouse = smoothOffset / weightSum;
		float curAcceleration = 0;
		float absMouseX = Mathf.Abs(smoothMouse.x);
		float absMouseY = Mathf.Abs(smoothMouse.y);
		if (MouseAcceleration)
		{
			// Smoothed speed normalised to a 60 fps frame. For example, (0.3,0.4) at 60 fps gives
			// 0.5, which passes the default 0.4 threshold and adds 0.5 to each sensitivity. Below
			// the threshold it adds nothing.
			curAcceleration = Mathf.Sqrt(absMouseX * absMouseX + absMouseY * absMouseY) / (Time.deltaTime * 60f);
			curAcceleration = curAcceleration > MouseAccelerationThreshold ? curAcceleration : 0;
		}
		// Angles accumulate and then clamp; the constructor values keep yaw within ±360 and pitch
		// within ±90.
		m_Yaw += smoothMouse.x * (MouseSensitivity.x + curAcceleration);
		m_Pitch += smoothMouse.y * (MouseSensitivity.y + curAcceleration);
		m_Yaw = Mathf.Clamp(m_Yaw, RotationYawLimit.x, RotationYawLimit.y);
		m_Pitch = Mathf.Clamp(m_Pitch, RotationPitchLimit.x , RotationPitchLimit.y);
	}
	
	/// <summary>
	/// In fixed mode the knob follows the touch but stays within 2 units of its background, and the
	/// origin stays at the background centre. In floating mode the background and knob jump under
	/// the finger at depths 5 and 4, and the touch point becomes the origin.
	/// </summary>
	public virtual void LeftStartTouch(Vector2 TouchPos)
	{
		if (GameController.IsPlayerDead)	return;
		if (FixedThumbstick) {
			Vector3 curPos = GUICam.ScreenToWorldPoint(new Vector3(TouchPos.x, TouchPos.y, 4));
			Vector3 butPos = ThumbStickButtonBG.transform.position;
			ThumbStickButton.transform.position = butPos + Vector3.ClampMagnitude(curPos - butPos, 2);
			LeftTouchStartPos = (Vector2)GUICam.WorldToScreenPoint(ThumbStickButtonBG.transform.position);
		}
		else {
			LeftTouchStartPos = TouchPos;
			Vector3 bgPos = GUICam.ScreenToWorldPoint(new Vector3(TouchPos.x, TouchPos.y, 5));
			Vector3 curPos = GUICam.ScreenToWorldPoint(new Vector3(TouchPos.x, TouchPos.y, 4));
			ThumbStickButtonBG.transform.position = bgPos;
			ThumbStickButton.transform.position = curPos;
			ThumbStickButton.renderer.enabled = true;
			ThumbStickButtonBG.renderer.enabled = true;
		}
		leftTouchDown = true;
		float zPosition = ThumbStickButton.transform.position.z + 1;
		ThumbStickButton.transform.position = new Vector3(ThumbStickButton.transform.position.x, ThumbStickButton.transform.position.y, zPosition);
		TimeOut = (Time.time + 20);
		if (!touchControlsOn) {
			touchControlsOn = true;
			SetVirtualControlVisibility();
		}
	}
	
	/// <summary>
	/// Stores the origin for look offsets and the starting point for per-move deltas.
	/// </summary>
	public virtual void RightStartTouch(Vector2 TouchPos)
	{
		if (GameController.IsPlayerDead)	return;
		rightTouchDown = true;
		RightTouchStartPos = TouchPos;
		PreviousPosition = TouchPos;
		TimeOut = (Time.time + 20);
		if (!touchControlsOn) {
			touchControlsOn = true;
			SetVirtualControlVisibility();
		}
	}
	
	/// <summary>
	/// Scales a rect authored for an 800x600 layout to the current screen. For example, x=400 and
	/// width=200 on a 1600-wide screen become 800 and 400.
	/// </summary>
	public virtual Rect ResizeGUI(Rect _rect)
	{
		float FinalRectWidth = (_rect.width / 800) * Screen.width;
		float FinalRectHeight = (_rect.height / 600) * Screen.height;
		float FinalRectX = (_rect.x / 800) * Screen.width;
		float FinalRectY = (_rect.y / 600) * Screen.height;
		return new Rect(FinalRectX, FinalRectY, FinalRectWidth, FinalRectHeight);
	}
	
	/// <summary>
	/// Look value is the offset from the touch origin times RightTouchScale, multiplied by
	/// lockedOnMult while the shoot button is held, clamped to -1..1, with y negated. A 100 px drag
	/// right at scale 0.0052 gives 0.52, or 0.26 while shooting.
	/// </summary>
	public virtual void RightUpdateTouch(Vector2 TouchPos)
	{
		if (GameController.IsPlayerDead)	return;
		TempRightThumbStickVector.x = Mathf.Clamp((TouchPos.x - RightTouchStartPos.x) * RightTouchScale.x * ((!shootButtonDown) ? 1f : lockedOnMult), -1, 1);
		TempRightThumbStickVector.y = -Mathf.Clamp((TouchPos.y - RightTouchStartPos.y) * RightTouchScale.y * ((!shootButtonDown) ? 1f : lockedOnMult), -1, 1);
		// Previous minus current, so the delta points opposite to the finger's motion.
		TouchScreenDelta = PreviousPosition - TouchPos;
		PreviousPosition = TouchPos;
		TimeOut = (Time.time + 20);
	}
	
	/// <summary>
	/// Caps the swipe delta at ±30 horizontally and ±20 vertically.
	/// </summary>
	public virtual void UpdateSwipe(Vector2 delta)
	{
		TouchScreenDelta = delta;
		TouchScreenDelta.x = Mathf.Clamp(TouchScreenDelta.x, -30, 30);
		TouchScreenDelta.y = Mathf.Clamp(TouchScreenDelta.y, -20, 20);
	}
	
	/// <summary>
	/// Move value is the offset from the origin times LeftTouchScale, clamped per axis to -1..1.
	/// The knob is kept within 2 units of the background in fixed mode, or of the start point in
	/// floating mode.
	/// </summary>
	public virtual void LeftUpdateTouch(Vector2 TouchPos)
	{
		if (GameController.IsPlayerDead)	return;
		TempLeftThumbStickVector.x = Mathf.Clamp((TouchPos.x - LeftTouchStartPos.x) * LeftTouchScale.x, -1, 1);
		TempLeftThumbStickVector.y = Mathf.Clamp((TouchPos.y - LeftTouchStartPos.y) * LeftTouchScale.y, -1, 1);
		if (FixedThumbstick) {
			Vector3 currPos = GUICam.ScreenToWorldPoint(new Vector3(TouchPos.x, TouchPos.y, 4));
			ThumbStickButton.transform.position = ThumbStickButtonBG.transform.position + Vector3.ClampMagnitude(currPos - ThumbStickButtonBG.transform.position, 2);
		}
		else {
			Vector3 currPos = GUICam.ScreenToWorldPoint(new Vector3(TouchPos.x, TouchPos.y, 4));
			Vector3 startPos = GUICam.ScreenToWorldPoint(new Vector3(LeftTouchStartPos.x, LeftTouchStartPos.y, 4));
			ThumbStickButton.transform.position = startPos + Vector3.ClampMagnitude(currPos - startPos, 2);
		}
		float zPosition = ThumbStickButton.transform.position.z + 2;
		ThumbStickButton.transform.position = new Vector3(ThumbStickButton.transform.position.x, ThumbStickButton.transform.position.y, zPosition);
		TimeOut = (Time.time + 20);
	}
	
	/// <summary>
	/// Lifting the look finger clears the look stick, both button flags and the delta, and stops
	/// shooting.
	/// </summary>
	public virtual void RightEndTouch(Vector2 TouchPos)
	{
		TempRightThumbStickVector = Vector2.zero;
		rightTouchDown = false;
		shootButtonDown = false;
		missileButtonDown = false;
		PlayerOsiris.SetShooting(false);
		TouchScreenDelta = Vector2.zero;
	}
	
	/// <summary>
	/// A fixed thumbstick recentres on its background, while a floating one is hidden until the
	/// next touch. Shooting is also stopped.
	/// </summary>
	public virtual void LeftEndTouch(Vector2 TouchPos)
	{
		TempLeftThumbStickVector = Vector2.zero;
		if (FixedThumbstick)	ThumbStickButton.transform.position = ThumbStickButtonBG.transform.position;
		else {
			ThumbStickButton.renderer.enabled = false;
			ThumbStickButtonBG.renderer.enabled = false;
		}
		leftTouchDown = false;
		PlayerOsiris.SetShooting(false);
		float zPosition = ThumbStickButton.transform.position.z + 1;
		ThumbStickButton.transform.position = new Vector3(ThumbStickButton.transform.position.x, ThumbStickButton.transform.position.y, zPosition);
	}
	
	/// <summary>
	/// Turns all five on-screen control renderers on or off together.
	/// </summary>
	public virtual void SetVirtualControlVisibility()
	{
		ThumbStickButton.renderer.enabled = touchControlsOn;
		ThumbStickButtonBG.renderer.enabled = touchControlsOn;
		ShootButtonHover.enabled = touchControlsOn;
		ShootButtonGAV.enabled = touchControlsOn;
		ShootButtonFoot.enabled = touchControlsOn;
	}
	
	/// <summary>
	/// Ends both touches on the current instance as if the fingers lifted; it does nothing when Me
	/// is null.
	/// </summary>
	public static void Kill()
	{
		if (Me == null)	return;
		Me.RightEndTouch(Vector2.zero);
		Me.LeftEndTouch(Vector2.zero);
	}
}
