/*
 * Each frame, Update rebuilds static move and look vectors and fire flags from one Rewired
 * player's axes and buttons, then adds input for the platform. On iPhone, Android and WP8 it adds
 * drag offsets kept by the Left and Right touch handlers. On other platforms it adds mouse axes at
 * half strength and the mouse fire buttons. On Metro it then replaces both vectors with the static
 * LeftPosition and RightPosition. The touch handlers keep their offsets in temporary fields that
 * last across frames until the matching end handler clears them.
 */
using UnityEngine;
using Rewired;


public class InputManagerFPS : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; Kill dereferences it, so calling Kill before any instance has awakened throws
    /// a NullReferenceException.
    /// </summary>
    public static InputManagerFPS Instance = null;
	public enum InputTypesFPS {PC,TOUCH};
    public int playerId;
    private Player player;
    public static InputTypesFPS InputTypeFPS = InputTypesFPS.TOUCH;
    public static bool IsPlayerDead;
	public static Vector2 TouchScreenDelta;
	public static Vector2 RightThumbStickVector;
	public static Vector2 LeftThumbStickVector;
    public static bool shootButtonDown;
	//These are the values sent for movement and camera rotation
	public static Vector2 LeftPosition;
	public static Vector2 RightPosition;
	//Raw values
	public static Vector2 LeftPositionRaw;
	public static Vector2 RightPositionRaw;
	//these are the scaled movement values for each challenged panel
	public Vector2 LeftTouchScale;
	public Vector2 RightTouchScale;
	private GameObject GameController;

    public Camera GUICam;
	public float lockedOnMult = 0.5f;
	//Holds player touch position
	private Vector2 RightTouchStartPos = Vector2.zero;
    private Vector2 LeftTouchStartPos = Vector2.zero;

    public GameObject ThumbStickButton;
    public GameObject ThumbStickButtonBG;

	public static bool Firing = false;
	public static bool FiringSpecial = false;
	private Vector2 TempRightThumbStickVector;
	private Vector2 TempLeftThumbStickVector;

	// Use this for initialization
	private void Awake () 
	{
        // get the Rewired Player object for this player
        player = ReInput.players.GetPlayer(playerId);
        // Static flags outlive scene loads, so they are cleared here to avoid carrying a held fire
        // state into the new scene before the first Update.
        Firing = false;
        FiringSpecial = false;

        Instance = this;
    }
    void Start () 
    {
        GameController = GameObject.Find("Mission_GUI");
    }
	
	void Update()
	{
        LeftThumbStickVector = Vector2.zero;
        RightThumbStickVector = Vector2.zero;

        LeftThumbStickVector.x = player.GetAxis("Move Horizontal");
        LeftThumbStickVector.y = player.GetAxis("Move Vertical");
        RightThumbStickVector.x = player.GetAxis("Look Horizontal");
        RightThumbStickVector.y = player.GetAxis("Look Vertical");
		
        // Rewired gives the base fire state; the platform branches below only turn it on from
        // other sources and never turn it off.
        Firing = player.GetButton("Fire");

        FiringSpecial = player.GetButton("Special Fire");

		//using touch screen
		if(Application.platform == RuntimePlatform.IPhonePlayer || 
           Application.platform == RuntimePlatform.Android ||
           Application.platform == RuntimePlatform.WP8Player
           )
        {
			UpdateTouchScreen();
        }else{
		    UpdateMouseKeyboardControls();
        }

		// This check is separate from the branch above, so on Metro the mouse and keyboard update
		// runs first and is then overwritten.
		if(Application.platform == RuntimePlatform.MetroPlayerARM||Application.platform == RuntimePlatform.MetroPlayerX86)
		{
			UpdateTouchWinApp();
		}
    }

    private void UpdateMouseKeyboardControls()
    {
        // Mouse look is added at half strength: a look axis of 0.2 with a mouse axis of 1.0 gives
        // 0.2 + 0.5 = 0.7.
        RightThumbStickVector.x += player.GetAxis("Mouse Horizontal") * 0.5f;
        RightThumbStickVector.y += player.GetAxis("Mouse Vertical") * 0.5f;
        // The mouse button is read only when Fire is false, so pressing either one keeps firing
        // true.
        if (!Firing)
        {
            Firing = player.GetButton("Mouse Fire");
        }
        if (!FiringSpecial)
        {
            FiringSpecial = player.GetButton("Mouse Special Fire");
        }
    }

    private void UpdateTouchScreen()
    {
        // The stored offsets are added every frame the finger stays down, so a held drag keeps
        // moving or turning without any further finger motion.
        LeftThumbStickVector      += TempLeftThumbStickVector;
        RightThumbStickVector     += TempRightThumbStickVector;

        if (!Firing)
        {
            // shootButtonDown is cleared only in RightEndTouch, so touch firing lasts until the
            // right touch ends or Kill runs.
            Firing = shootButtonDown;
        }
    }
	
	//for windows touchscreen
	private void UpdateTouchWinApp()
	{
		RightThumbStickVector  = RightPosition;
		LeftThumbStickVector = LeftPosition;
		
	}

	private void LeftStartTouch(Vector2 TouchPos)
	{
		// The left offset is measured from the thumb-stick background's screen position, not from
		// where the finger landed; TouchPos is not used here.
		LeftTouchStartPos =  GUICam.WorldToScreenPoint(ThumbStickButtonBG.transform.position);
		
	}
	
	private void LeftUpdateTouch(Vector2 TouchPos)
	{
	    // Example: background at (100,100), touch at (130,90) and scale (0.02,0.02) give a stick
	    // vector of (0.6,-0.2).
	    TempLeftThumbStickVector.x = ((TouchPos.x- LeftTouchStartPos.x) * LeftTouchScale.x);
		TempLeftThumbStickVector.y = ((TouchPos.y- LeftTouchStartPos.y) * LeftTouchScale.y );
	}

	private void LeftEndTouch(Vector2 TouchPos)
	{
		TempLeftThumbStickVector = Vector2.zero;
	}

	private void RightStartTouch(Vector2 TouchPos)
    {
        // Unlike the left stick, the right offset is measured from the point where the finger
        // first touched.
        RightTouchStartPos = TouchPos;

	//this is position used to calculated delta value to rotation touch cam
	}
	
	private void RightUpdateTouch(Vector2 TouchPos)
	{
	    TempRightThumbStickVector.x = ((TouchPos.x- RightTouchStartPos.x) * RightTouchScale.x);
		TempRightThumbStickVector.y = ((TouchPos.y- RightTouchStartPos.y) * RightTouchScale.y);
	}

	private void RightEndTouch(Vector2 TouchPos)
	{
		// Clearing the offset stops the look input and the firing in the same call.
		TempRightThumbStickVector = Vector2.zero;
        shootButtonDown = false;
	}

    public static void Kill()
    {
        // Ends the right touch so looking and touch firing stop before the death flag is set.
        Instance.RightEndTouch(Vector2.zero);
        IsPlayerDead = true;
    }
}
