using System;
using UnityEngine;
using Vectrosity;

public class SimpleInfoTag : MonoBehaviour
{
#region VARIABLES
	//--  from BaseHexTag
	private 	float 			m_labelWidth;
	private 	float 			m_labelHeight;
	private 	bool			m_isAnimatingLabelContainer;
	private 	bool			m_isAnimatingText;
	
	/// <summary>
	/// The container was detached in Activate, so it has to be destroyed explicitly; destroying
	/// this object alone would leave it behind.
	/// </summary>
	public bool destroyOnDisable;						//set true if this component is being created each time
	public bool isHexTag;								//grey itself out if the target is behind another hexagon tile
	public bool isMoonTag;								//grey itself out if the target is behind a planet
	public Transform parentPlanet;						//the parent
	
	[Header("Cameras")]
	public 		Camera			cam3D;					//the camera that contains the hexes
	public 		Camera			guiCam;					//the gui nguicamera
	
	[Header("Target")]
	public 		Transform		target;					//a hexagon tile
	
	[Header("Label")]
	public 		EZGUILabel		labelObjects;			//the gui label
	
	public 		bool 			activateOnEnable		= true;		//useful for constructing guis from a different script
	public 		float		 	approximatePlanetRadius	= 100.0f;	//set only if this is a moon tag
	[Header("Text")]
	public 		string			label					= string.Empty;			//contains the string representation of the hex contents
	
	public 		float			xViewportCenterOffset;			//range [-1,1], -1 is center of left edge
	public 		float			yViewportCenterOffset;			//range [-1,1], -1 is center of bottom edge
	
	public 		float			widthPerCharacterRatioToFontSize		= 0.75f;
	public 		float			heightPerLineRatioToFontSize			= 1.0f;
	private 	float			m_widthPerCharacter						= 10.0f;
	private 	float			m_heightPerLine							= 200.0f;
	
	[Range(0.01f, 4.0f)]
	public 		float			labelLineThickness		= 2.0f;
	private 	Rect			guiRect					= new Rect(0,0,0,0);	//this contains the gui coordinates where the label should be drawn
	
	public		Color			normalTextColor			= Color.white;
	public		Color			occludedTextColor		= Color.gray;
	
	[Header("Animation")]
	public 		float			animateLabelTime		= 0.3f;
	public		bool			animateTextSeparately	= true;
	public		float			animateTextTime			= 0.3f;
	public		EAnim2DDir		eTextAnimDir			= EAnim2DDir.VERT;
	
	private 	float			m_activateStartTime;
	
	//--
	private 	bool			m_active;

	
	private VectorLine				m_labelContainer;
	
	public	Color					lineColor			= Color.white;
	public	Color					occludedLineColor	= Color.gray;				//color of the segment when obscured
	#endregion
	
#region UNITY_CALLBACK
	void	Update()
	{
		if(m_active)
		{
			//position data
			Vector3	tHexScreenPos			= guiCam.WorldToScreenPoint(target.position);
			Vector2 labelTopLeftCorner		= new Vector2(tHexScreenPos.x-m_labelWidth/2, tHexScreenPos.y-m_labelHeight/2);
			Vector2 labelOffsetPosition		= labelTopLeftCorner + new Vector2(xViewportCenterOffset*Screen.width, 	yViewportCenterOffset*Screen.height);
			
			//label container
			if(m_isAnimatingLabelContainer)
			{
				AnimateBuildLabel(labelOffsetPosition);
			}
			else
			{
				DrawNormal(labelOffsetPosition);
			}
			
			if(isHexTag)
			{
				//detect if the camera is partially occluded by another hexagon tile
				Vector3	cameraToTargetRay	= (target.position-target.parent.parent.position).normalized;
				
				if(Vector3.Dot(guiCam.transform.forward, cameraToTargetRay) > 0)
				{
					m_labelContainer.SetColor(occludedLineColor);
					
					//set the bg to grey
					labelObjects.bg.renderer.material.color	= Color.gray;
					
					//make label grey
					labelObjects.spriteText.Color	= occludedTextColor;
				}
				else 
				{
					m_labelContainer.SetColor(lineColor);
					
					//set the bg to white
					labelObjects.bg.renderer.material.color	= Color.white;
					
					//restore the label color
					labelObjects.spriteText.Color	= normalTextColor;
				}
			}
			else if(isMoonTag)
			{
				// if d(a) + d(b) = d(c) then c is between a and b
				// a = cam3D
				// b = planet
				// c = target

				float 	mag_targetToPlanet	= (target.position - parentPlanet.position).magnitude;
				float	mag_targetToCam		= (target.position - cam3D.transform.position).magnitude;
				float 	mag_camToPlanet		= (parentPlanet.position - cam3D.transform.position).magnitude;

				
				//check if the planet is between the moon and the camera
				if((mag_targetToPlanet + mag_camToPlanet) <= (mag_targetToCam + approximatePlanetRadius))
				{
					m_labelContainer.SetColor(occludedLineColor);
					
					//set the bg to grey
					labelObjects.bg.renderer.material.color	= Color.gray;
					
					//make label grey
					labelObjects.spriteText.Color	= occludedTextColor;
				}
				else
				{
					m_labelContainer.SetColor(lineColor);
					
					//set the bg to white
					labelObjects.bg.renderer.material.color	= Color.white;
					
					//restore the label color
					labelObjects.spriteText.Color	= normalTextColor;
				}
			}
		}
	}
	
	void	LateUpdate()
	{
		//EZGUILabel
		if(m_active)
		{
			DrawEZGUILabel();
		}
	}
	
	void	OnEnable()
	{
		if(activateOnEnable)
		{
			Activate();
		}
	}
	
	void	OnDisable()
	{
		Deactivate();
		
		if(destroyOnDisable)
		{
			if(labelObjects.container != null)
			{
				Destroy(labelObjects.container.gameObject);
			}
			
			Destroy(this.gameObject);
		}
	}
#endregion
	
#region BaseHexTag	
	//DrawLabel
	private void	DrawNormal(Vector2 labelTopCorner)
	{
		Rect newRect	=	new Rect(labelTopCorner.x, labelTopCorner.y, m_labelWidth, m_labelHeight);
		// MakeRect needs 8 points: four edges with two points each, matching the Vector2[8]
		// allocated in Activate.
		m_labelContainer.MakeRect(newRect);
		m_labelContainer.Draw();
		
		guiRect			= newRect;
	}
	
	private void	AnimateBuildLabel(Vector2 labelTopCorner)
	{
		float timeMod			= (Time.time-m_activateStartTime)/animateLabelTime;
		// Clamped so the rect never grows past the label width after the animation ends.
		timeMod					= Mathf.Clamp01(timeMod);
		
		float animated_labelWidth = Mathf.Lerp(0.0f, m_labelWidth, timeMod);
		
		//x,y,width,height
		
		Rect newRect	=	new Rect(labelTopCorner.x + m_labelWidth/2 - animated_labelWidth/2, labelTopCorner.y, animated_labelWidth, m_labelHeight);
		m_labelContainer.MakeRect(newRect);
		m_labelContainer.Draw();
		
		guiRect			= newRect;
		
		//scale the text along with the label if it isn't animated separately
		if(!animateTextSeparately)
		{
			// Scales only x. DeactivateText set the scale to zero, and this restores y while the
			// text widens.
			labelObjects.spriteText.transform.localScale = new Vector3(timeMod, 1, 1);
		}
		
		if(timeMod >= 1.0f)
		{
			m_isAnimatingLabelContainer	= false;
			
			if(animateTextSeparately)
			{
				ActivateText();
			}
		}
	}
	
	private void	DrawEZGUILabel()
	{
		#region LABEL_POSITION/SCALE
		//label position in screen coords
		Vector3 tempGuiPosition 	= new Vector3(guiRect.x + guiRect.width/2, guiRect.y + guiRect.height/2, 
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
		labelObjects.bg.localScale		= localScale;
		
		//since the label starts out with scale 0, make sure to add it when it expands
		if(guiRect.width > 0 && labelObjects.bg.renderer.enabled == false)
		{
			labelObjects.bg.renderer.enabled = true;
		}
		
		
		#region LABEL_TEXT
		if(m_isAnimatingText)
		{
			float timeMod			= (Time.time-m_activateStartTime)/animateTextTime;
			// Clamped so the text scale finishes at exactly 1.
			timeMod					= Mathf.Clamp01(timeMod);
					
			if(eTextAnimDir == EAnim2DDir.HORIZ)
			{
				labelObjects.spriteText.transform.localScale	= new Vector3(timeMod, 1.0f, 1);
			}
			else
			{
				labelObjects.spriteText.transform.localScale	= new Vector3(1.0f, timeMod, 1);
			}
			
			if(timeMod >= 1.0f)
			{
				m_isAnimatingText		= false;
			}
		}
		#endregion
	}
	
	
	private void 	ActivateText()
	{
		m_isAnimatingText			= true;
		m_activateStartTime			= Time.time;
	}
	
	private void 	DeactivateText()
	{
		labelObjects.spriteText.Text= label;
		
		// Zero scale hides the label text until one of the animations scales it back up.
		labelObjects.spriteText.transform.localScale	= new Vector3(0.0f, 0.0f, 1.0f);
	}
	
	private void	DynamicallyResizeGUI()
	{
		// Unlike the stat tag, these sizes are not multiplied by the screen size.
		m_widthPerCharacter			= labelObjects.spriteText.characterSize * widthPerCharacterRatioToFontSize;
		m_heightPerLine				= labelObjects.spriteText.characterSize * heightPerLineRatioToFontSize;
		
		ResizeLabel();
	}
	
	private void 	ResizeLabel()
	{
		if(label.Length > 0 && label[0] == '\n')
		{
			label					= label.Substring(1);
		}
		
		if(label.Length > 0 && label[label.Length-1] == '\n')
		{
			label					= label.Substring(0, label.Length-1);
		}
		
		string[] 	lines 			= label.Split(new char[]{'\n'});
		
		m_labelHeight				= lines.Length * m_heightPerLine;
		
		int		maxLength			= -1;
		
		foreach(string s in lines)
		{			
			// Counts every character as the same width. An empty label gives width 0.
			if(maxLength == -1 || s.Length > maxLength)
			{
				maxLength 			= s.Length;
			}
		}
		
		m_labelWidth				= maxLength * m_widthPerCharacter;
	}
	
	public void		DeactivateBorder(Color currentColor)
	{
		if(m_labelContainer != null)
		{
			// currentColor is a struct copy, so the caller's colour is unchanged.
			currentColor.a = 0.15f;
			m_labelContainer.SetColor(currentColor);
		}
	}
#endregion
	
#region EZGUILabel
	public	void	Activate()
	{
		if(labelObjects.container == null)
		{
			Debug.Log(this.gameObject.name);
		}
		
		//detach labelobjects from parent
		labelObjects.container.parent				= null;
		
		labelObjects.container.localScale			= Vector3.one;
		
		//hide the label by default
		labelObjects.bg.renderer.enabled			= false;
		
		//set the text to be blank
		labelObjects.spriteText.Text				= string.Empty;
		
		//enable the label
		labelObjects.container.gameObject.SetActive(true);
		
		//make sure the GUI is properly sized
		DynamicallyResizeGUI();
		
		//then the vectorline is initialized	
		if(m_active == false)
		{
			VectorLine.canvas.renderMode			= RenderMode.ScreenSpaceCamera;
			VectorLine.canvas.planeDistance			= 15.0f;
			VectorLine.SetCanvasCamera(guiCam);
			
			// Created only on the first activation. A repeat Activate reuses the existing line and
			// restarts the animation.
			m_labelContainer						= new VectorLine("LabelContainer", new Vector2[8], null, labelLineThickness);
			m_labelContainer.SetColor(lineColor);
			
			m_active								= true;
		}
		
		//deactivate the text
		DeactivateText();
		
		//update the GUI rect
		guiRect					= new Rect(0, 0, 0, 0);
		
		m_activateStartTime		= Time.time;
		m_isAnimatingLabelContainer = true;
	}
	
	public	void	Deactivate()
	{
		//first the gui is deactivated
		if(labelObjects.container != null)
		{
			labelObjects.container.gameObject.SetActive(false);
		}
		
		//then the vectorline is destroyed
		if(m_labelContainer != null)
		{
			VectorLine.Destroy(ref m_labelContainer);
		}
		
		m_active				= false;
	}
	#endregion
	
#region NEW_TILE_UNSORTED
	public void 	SetNewTarget(Transform newTarget, string newName)
	{
		target						= newTarget;
		label						= newName;
		
		// Changing the target or label restarts the whole build animation.
		Activate();
	}
	
	public void 	SetNewLabel(string newName)
	{
		label						= newName;
		
		Activate();
	}

	public void		SetCam3D(Camera newCam)
	{
		cam3D						= newCam;
	}
	
	public void		SetCamGUI(Camera newCam)
	{
		guiCam						= newCam;
	}
#endregion
}
