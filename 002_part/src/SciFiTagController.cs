/*
 * Draws an animated callout for one target in the garage inspect screen: a line from the target's
 * screen position to a label that shows a typed-out stat string. Update follows the menu state,
 * activating or deactivating the tag, and runs a small state machine. The first line segment grows
 * from the target, the horizontal underline and label box widen, then the text types out.
 * LateUpdate turns the resulting guiRect into the label's world position and scale. All phases
 * share m_activateStartTime as their clock, and a static counter keeps one typing sound playing
 * while any tag is typing.
 */
using System;
using UnityEngine;
using Vectrosity;

public class SciFiTagController : MonoBehaviour
{
#region ENUM
	/// <summary>
	/// Animation phases in playing order; NONE is also the steady state once all phases have
	/// finished.
	/// </summary>
	private enum ETagAnimState
	{
		NONE,
		BUILD_LINE_1,
		BUILD_LINE_2,
	};
#endregion
	
#region VARIABLES
	//--  from BaseHexTag
	public static int 			ActiveTags = 0;			//how many tags are active currently to support sound system
	private 	float 			m_labelWidth;
	private 	float 			m_labelHeight;
	
	[Header("Cameras")]
	public 		Camera			cam3D;					//the camera that contains the hexes
	public 		Camera			guiCam;					//the gui nguicamera
	
	[Header("Target")]
	public 		Transform		target;					//a hexagon tile
	public 		EVehicleStat	eVehicleStat;			//the specific stat that this tag should be showing
	
	[Header("Label")]
	public 		EZGUILabel		labelObjects;			//the gui label
	
	public 		string			label					= string.Empty;			//contains the string representation of the hex contents
	public 		string			infoName				= string.Empty;			//contains the base info
	public 		string			vehicleID				= string.Empty;			//the vehicle id for the current target
	
	public 		float			xViewportCenterOffset;			//range [-1,1], -1 is center of left edge
	public 		float			yViewportCenterOffset;			//range [-1,1], -1 is center of bottom edge
	
	public 		float			widthPerCharacterRatioToFontSize		= 0.75f;
	public 		float			heightPerLineRatioToFontSize			= 1.0f;
	private 	float			m_widthPerCharacter						= 10.0f;
	private 	float			m_heightPerLine							= 200.0f;
	
	public 		float			leftMargin				= 0.1f;
	public 		float			topMargin				= 0.1f;
	
	public 		Vector2			bgScaleMult				= Vector2.one;
	
	[Range(0.01f, 4.0f)]
	public 		float			labelLineThickness		= 2.0f;
	private 	Rect			guiRect					= new Rect(0,0,0,0);	//this contains the gui coordinates where the label should be drawn
	
	[Header("Line")]
	public 		Color			lineColor								= Color.white;
	public		float			firstSegmentPercentageLength			= 0.25f;
	
	[Range(0.01f, 4.0f)]
	public 		float			lineThickness			= 2.0f;
	
	[Header("Animation")]
	public 		float			animateFirstLineTime	= 0.3f;
	public 		float			animateSecondLineTime	= 0.1f;
	
	public 		float			animateTextTime			= 2.0f;
	
	private 	string			m_infoString			= string.Empty;
	private 	ETagAnimState	m_eAnimState			= ETagAnimState.NONE;
	private 	float			m_activateStartTime;
	
	//--
	private 	bool			m_active;
	/// <summary>
	/// Starts as the inspector target and is replaced by NewTile.
	/// </summary>
	private 	Transform		m_targetTransform;
	
	private 	VectorLine		m_lineToTarget;
	
	private 	bool			m_textActive;
	private 	bool			m_isAudioPlaying;
#endregion
	
#region UNITY_CALLBACK
	void Awake()
	{
		m_targetTransform = target;
	}
	
	void	Update()
	{
		// An inactive tag becomes active as soon as the menu enters INSPECT, and an active one
		// tears itself down when the menu leaves it.
		if(m_active)
		{
			//stop displaying the tag if we've left the inspect state
			if(GUIControllerGarage.Instance.eMenuState != EMenuState.INSPECT)
			{
				Deactivate();
				
				return;
			}
			
			Vector3 targetScreenPos				= cam3D.WorldToScreenPoint(m_targetTransform.position);
			
			Vector2 targetPosition				= new Vector2(targetScreenPos.x, targetScreenPos.y);
			
			Vector2 labelTopLeftCornerPosition	= new Vector2(targetScreenPos.x-m_labelWidth/2, targetScreenPos.y-m_labelHeight/2);
			
			// Offsets are fractions of the screen, so 0.1 on a 1000 pixel wide screen moves the
			// label 100 pixels.
			Vector2 labelOffsetPosition				= labelTopLeftCornerPosition + new Vector2(xViewportCenterOffset*Screen.width, 	
																							   yViewportCenterOffset*Screen.height);
			Vector2 labelEndRight				= new Vector2(labelOffsetPosition.x, labelOffsetPosition.y);
			
			// The elbow sits on the label's y, at a fraction of the way from label to target:
			// label x 100, target x 500 and 0.25 give 100 + 400 * 0.75 = 400.
			Vector2 firstSegmentEndPoint		= labelEndRight + new Vector2((targetPosition.x - labelEndRight.x) * (1.0f - firstSegmentPercentageLength), 
											  						 		  0.0f);
			
			Vector2 lineTargetPosition 			= new Vector2(targetPosition.x, targetPosition.y);
			
			switch(m_eAnimState)
			{
			case ETagAnimState.NONE:
				DrawAll(firstSegmentEndPoint, lineTargetPosition);
				break;
				
			case ETagAnimState.BUILD_LINE_1:
				AnimateDrawFirstLine(firstSegmentEndPoint, lineTargetPosition);
				break;
				
			case ETagAnimState.BUILD_LINE_2:
				AnimateDrawSecondLine(firstSegmentEndPoint, lineTargetPosition);
				break;
			}
		}
		else if(GUIControllerGarage.Instance.eMenuState == EMenuState.INSPECT)
		{
			Activate();
		}
	}
	
	void	LateUpdate()
	{
		DrawEZGUILabel();
	}
	
	void	OnEnable()
	{
		if(GUIControllerGarage.Instance != null && GUIControllerGarage.Instance.eMenuState == EMenuState.INSPECT)
		{
			Activate();
		}
		else
		{
			Deactivate();
		}
	}
	
	void	OnDisable()
	{
		Deactivate();
	}
#endregion
	
#region BaseHexTag	
	//DrawLabel
	private void	DrawAll(Vector2 firstSegmentEndPoint, Vector2 lineTargetPosition)
	{
		Rect newRect	=	new Rect(firstSegmentEndPoint.x, 
									 firstSegmentEndPoint.y,
									 m_labelWidth,
									 m_labelHeight);
	
		guiRect			= 	newRect;
		
		// Points 1 and 2 are the same elbow, so the diagonal from the target and the underline
		// meet there; the underline runs 5% past the label width.
		m_lineToTarget.points2[0]	=	lineTargetPosition;
		m_lineToTarget.points2[1]	=	new Vector2(firstSegmentEndPoint.x, firstSegmentEndPoint.y);
		m_lineToTarget.points2[2]	=	new Vector2(firstSegmentEndPoint.x, firstSegmentEndPoint.y);
		m_lineToTarget.points2[3]	=	new Vector2(firstSegmentEndPoint.x + m_labelWidth*1.05f,firstSegmentEndPoint.y);
		
		m_lineToTarget.Draw();
	}
	
	private void	AnimateDrawFirstLine(Vector2 firstSegmentEndPoint, Vector2 lineTargetPosition)
	{
		// Not clamped, but Vector3.Lerp clamps t to 0..1, so overshooting the phase time just pins
		// the end at the elbow.
		float timeMod			= (Time.time-m_activateStartTime)/animateFirstLineTime;
		
		Vector3 anim_firstSegmentEnd  	= Vector3.Lerp(lineTargetPosition, firstSegmentEndPoint, timeMod);
		
		m_lineToTarget.points2[0]	=	lineTargetPosition;
		m_lineToTarget.points2[1]	=	anim_firstSegmentEnd;
		m_lineToTarget.points2[2]	=	anim_firstSegmentEnd;
		m_lineToTarget.points2[3]	=	anim_firstSegmentEnd;
		
		m_lineToTarget.Draw();
		
		// Restarting the shared clock makes the next phase begin at zero.
		if(timeMod >= 1.0f)
		{
			m_eAnimState			= ETagAnimState.BUILD_LINE_2;
			m_activateStartTime 	= Time.time;
		}
	}
	
	private void	AnimateDrawSecondLine(Vector2 firstSegmentEndPoint, Vector2 lineTargetPosition)
	{
		float timeMod			= (Time.time-m_activateStartTime)/animateSecondLineTime;
	
		Vector3 anim_lineEnd  	= Vector3.Lerp(firstSegmentEndPoint, new Vector2(firstSegmentEndPoint.x + m_labelWidth*1.05f, firstSegmentEndPoint.y), timeMod);
		
		m_lineToTarget.points2[0]	=	lineTargetPosition;
		m_lineToTarget.points2[1]	=	firstSegmentEndPoint;
		m_lineToTarget.points2[2]	=	firstSegmentEndPoint;
		m_lineToTarget.points2[3]	=	anim_lineEnd;
		
		m_lineToTarget.Draw();
		
		// The label box widens with the underline; guiRect is what DrawEZGUILabel reads in
		// LateUpdate.
		Rect newRect	=	new Rect(firstSegmentEndPoint.x, 
									 firstSegmentEndPoint.y,
									 m_labelWidth * timeMod,
									 m_labelHeight);
	
		guiRect			= newRect;
		
		// Hands over to the text phase, which resets the clock again inside ActivateText.
		if(timeMod >= 1.0f)
		{
			m_eAnimState			= ETagAnimState.NONE;
			m_activateStartTime 	= Time.time;
			
			ActivateText();
		};
	}
	
	/// <summary>
	/// Converts guiRect from screen pixels into the GUI camera's world space, so the label follows
	/// every animation frame.
	/// </summary>
	private void	DrawEZGUILabel()
	{
#region LABEL_POSITION/SCALE
		//label position in screen coords
		Vector3 tempGuiPosition 	= new Vector3(guiRect.x + guiRect.width/2, guiRect.y + guiRect.height/2 - m_heightPerLine, 
												  18.0f);
		
		//move the label GUI with the animations (even if its visibility is 0)
		labelObjects.container.position	= guiCam.ScreenToWorldPoint(tempGuiPosition);
		
		//face the label away from camera
		labelObjects.container.forward	= guiCam.transform.forward;
		
		//set the new label scale
		Vector3 localScale 				= new Vector3(guiCam.orthographicSize/5.0f*((float)Screen.width/(float)Screen.height)*guiRect.width/Screen.width, 
															1, 
														  guiCam.orthographicSize/5.0f*guiRect.height/Screen.height);
#endregion
		
		Vector3 labelScale				= localScale;
		labelScale.x					*=	bgScaleMult.x;
		labelScale.z					*=	bgScaleMult.y;
		// The background scale is zero while guiRect is empty, because Activate resets it to a
		// zero rect.
		labelObjects.bg.localScale		= labelScale;
		
		//since the label starts out with scale 0, make sure to add it when it expands
		if(guiRect.width > 0 && labelObjects.bg.renderer.enabled == false)
		{
			labelObjects.bg.renderer.enabled = true;
		}
		
#region LABEL_TEXT
		if(m_textActive)
		{
			labelObjects.spriteText.transform.localPosition = new Vector3(localScale.x * -5.0f + leftMargin, 
															   			  localScale.z *  5.0f - topMargin, 
															   			  -1.0f);
			
			float 	elapsedTimePerc 		= (Time.time-m_activateStartTime)/animateTextTime;
			
			// Mathf.Lerp clamps, so the length never exceeds the string: 20 characters halfway
			// through animateTextTime gives 10.
			int 	currentStringLength	 	= Mathf.RoundToInt(Mathf.Lerp(0, m_infoString.Length, elapsedTimePerc));
			string 	subString 				= m_infoString.Substring(0, currentStringLength);
			labelObjects.spriteText.Text	= subString;
			
			// Typing is finished, so this tag gives up its share of the shared sound.
			if(elapsedTimePerc >= 1.0f && m_isAudioPlaying)
			{
				m_isAudioPlaying = false;
				DeactivateSound();
			}
		}
#endregion
	}
	
	
	private void	ActivateText()
	{
		m_textActive			= true;
		m_activateStartTime		= Time.time;
		
		// The flag keeps each tag from counting twice in ActiveTags.
		if(!m_isAudioPlaying)
		{
			m_isAudioPlaying = true;
			ActivateSound();
		}
	}
	
	private void 	DeactivateText()
	{
		m_textActive			= false;
		
		//stop audio
		if(m_isAudioPlaying)
		{
			m_isAudioPlaying = false;
			DeactivateSound();
		}
	}
	
	private string	GetStatDetails()
	{
		int tempStat	= 1;
		
		Fighter 	fighter			= BaseGlobals.GetVehicleInfo(vehicleID) as Fighter;
		
		int maxValue				= 0;
		int value					= 0;
					
		return infoName + ": " + value + '/' + maxValue;
	}
#endregion
	
	
#region EZGUILabel
	/// <summary>
	/// Restarts the whole animation from the first line phase. The line object is built only when
	/// the tag was inactive, so calling this again while active reuses it.
	/// </summary>
	private	void	Activate()
	{
		if(labelObjects.container == null)
		{
			Debug.Log(this.gameObject.name);
		}
		//detach labelobjects from parent
		labelObjects.container.parent		= null;
		
		// The container is detached so it can be placed in world space independently of the
		// target's hierarchy.
		labelObjects.container.localScale	= Vector3.one;
		
		//hide the label by default
		labelObjects.bg.renderer.enabled	= false;
		
		//set the text to be blank
		labelObjects.spriteText.Text		= string.Empty;
		
		//enable the label
		labelObjects.container.gameObject.SetActive(true);
		
		//make sure the GUI is properly sized
		DynamicallyResizeGUI();
		
		// Must follow DynamicallyResizeGUI, because ResizeLabel measures with the per-character
		// and per-line sizes set there.
		NewInfo(label + '\n' + GetStatDetails());
		
		//then the vectorline is initialized	
		if(m_active == false)
		{
			VectorLine.canvas.renderMode	= RenderMode.ScreenSpaceCamera;
			VectorLine.canvas.planeDistance	= 15.0f;
			VectorLine.SetCanvasCamera(guiCam);

			m_lineToTarget					= new VectorLine("LineToTarget", new Vector2[4], null, lineThickness);
			
			m_active						= true;
		}
		
		m_lineToTarget.SetColor(lineColor);
		
		//update the GUI rect
		guiRect								= new Rect(0, 0, 0, 0);
		
		// Stops any typing and sound left over from a previous activation before the animation
		// restarts.
		DeactivateText();

		m_eAnimState		= ETagAnimState.BUILD_LINE_1;
		m_activateStartTime	= Time.time;
	}
	
	/// <summary>
	/// Leaves m_active false, so the next Activate builds a new line object.
	/// </summary>
	private	void	Deactivate()
	{
		//first the gui is deactivated
		if(labelObjects.container != null)
		{
			labelObjects.container.gameObject.SetActive(false);
		}
		
		//then the vectorline is destroyed
		if(m_lineToTarget != null)
		{
			// Destroy takes the field by reference, and the null check guards repeated calls from
			// Update, OnEnable and OnDisable.
			VectorLine.Destroy(ref m_lineToTarget);
		}
		
		DeactivateText();
		
		m_active				= false;
		
		m_eAnimState 			= ETagAnimState.NONE;
	}

	private void	DynamicallyResizeGUI()
	{
		// Scales with the screen size, so label sizes stay proportional across resolutions.
		m_widthPerCharacter		= labelObjects.spriteText.characterSize * Screen.width * 	widthPerCharacterRatioToFontSize;
		m_heightPerLine		= labelObjects.spriteText.characterSize * Screen.height * 	heightPerLineRatioToFontSize;
	}
	
	private void 	ResizeLabel()
	{
		// Only one leading and one trailing newline are stripped, so the trailing one added by
		// NewInfo(string[]) creates no empty line.
		if(m_infoString.Length > 0 && m_infoString[0] == '\n')
		{
			m_infoString	= m_infoString.Substring(1);
		}
		
		if(m_infoString.Length > 0 && m_infoString[m_infoString.Length-1] == '\n')
		{
			m_infoString	= m_infoString.Substring(0, m_infoString.Length-1);
		}
		
		// An empty string still gives one empty line: the label is then one line high and zero
		// wide.
		string[] 	lines 			= m_infoString.Split(new char[]{'\n'});
		
		m_labelHeight				= lines.Length * m_heightPerLine;
		
		float	maxLength			= -1.0f;
		
		foreach(string s in lines)
		{
			float charCount			= 0.0f;
			
			foreach(char c in s)
			{
				// Width is estimated per character: "Hp: 12" weighs 1.4 + 1.0 + 0.35 + 0.35 + 1.4
				// + 1.4 = 5.9 character widths.
				if(c == ' ' || c == ':')
					charCount 	+= 0.35f;
				else if(Char.IsUpper(c) || Char.IsDigit(c))
					charCount	+=	1.4f;
				else
					charCount 	+= 1.0f;
	
			}
			
			if(maxLength == -1.0f || charCount > maxLength)
			{
				maxLength 		= charCount;
			}
		}
		
		m_labelWidth				= maxLength * m_widthPerCharacter;
	}
	
	private	void	ActivateBorder()
	{
		if(m_lineToTarget != null)
		{
			m_lineToTarget.SetColor(lineColor);
		}
	}
	
	private void	DeactivateBorder()
	{
		if(m_lineToTarget != null)
		{
			Color newColor = lineColor;
			// Keeps the configured colour but drops its alpha to dim the line.
			newColor.a = 0.15f;
			m_lineToTarget.SetColor(newColor);
		}
	}

	//NEW_TAGS//
	public	void	NewTile(Transform newTile)
	{
		// Activate resets the line and label, so the callout animates again toward the new tile.
		m_targetTransform 		= newTile;
		
		Activate();
	}
	
	public	void	NewInfo(string[] info)
	{
		// A null array leaves the previous text and size in place.
		if(info != null)
		{
			m_infoString	= string.Empty;
			
			foreach( string s in info)
			{
				m_infoString	+= s + '\n';
			}
			
			ResizeLabel();
		}
	}
	
	public	void	NewInfo(string info)
	{
		if(info != null)
		{
			m_infoString		= info;
			ResizeLabel();
		}
	}
	
	public	void	ReactivateTag(EVehicleStat eStat)
	{
		// Only tags showing the given stat restart; the others ignore the call.
		if(eVehicleStat == eStat)
		{
			Activate();	
		}
	}
	
	public	void	DeactivateTag()
	{
		Deactivate();
	}
#endregion
	
#region SOUND
	private static void	ActivateSound()
	{
		// Only the first typing tag starts the sound; the rest just add to the count.
		if(ActiveTags == 0)
		{
			SoundManager.PlaySFX("SFX_Typing");
		}
		
		++ActiveTags;
	}

	private static void	DeactivateSound()
	{
		// The count cannot go below zero, so extra stop calls are harmless.
		ActiveTags = Mathf.Max(ActiveTags-1, 0);
		
		if(ActiveTags == 0)
		{
			SoundManager.StopSFX("SFX_Typing");
		}
	}
#endregion
}
