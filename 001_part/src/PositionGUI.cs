/*
 * Places this object's GUITexture once in Awake by turning screen-percentage anchors into pixels
 * and scaling size and padding by screen width over 1000. Screens narrower than 1000 pixels use a
 * separate anchor and an extra size factor.
 */
using UnityEngine;

[System.Serializable]
public class PositionGUI : MonoBehaviour{
	// Fields
	public int percentageX;
	public int percentageY;
	public int paddingX = 10;
	public int paddingY = 10;
	public int smallScreenPercentageX;
	public int smallScreenPercentageY;
	public float sizeModifier = 1f;
	public bool UsePlayerPrefs;
	
	private float sizeX;
	private float sizeY;
	private GUITexture GUIObject;
	// Methods
	public void Awake(){
		if(UsePlayerPrefs){
			GUIObject = (GUITexture)GetComponent(typeof(GUITexture));
			// Alpha is twice the stored ButtonVisible value; a missing key reads as 0, fully
			// transparent.
			float ButtonVisible = PlayerPrefs.GetFloat("ButtonVisible") * 2;
			Color newColor = GUIObject.color;
			newColor.a = ButtonVisible;
			GUIObject.color = newColor;
		}
		// Fields are overwritten in place, so Awake must run only once. Integer math applies: 1280
		// * 25 / 100 = 320.
		percentageX = Screen.width * percentageX / 100;
		percentageY = Screen.height * percentageY / 100;
		sizeX = Screen.width / 1000f * guiTexture.pixelInset.width;
		// Height also scales by width, which keeps the inset's aspect ratio.
		sizeY = Screen.width / 1000f * guiTexture.pixelInset.height;
		paddingX = (int)(Screen.width / 1000f * paddingX);
		paddingY = (int)(Screen.width / 1000f * paddingY);
		if(Screen.width < 1000){
			percentageX = Screen.width * smallScreenPercentageX / 100;
			percentageY = Screen.height * smallScreenPercentageY / 100;
			sizeX *= sizeModifier;
			sizeY *= sizeModifier;
		}
		guiTexture.pixelInset = new Rect(percentageX + paddingX, percentageY + paddingY, sizeX, sizeY);
	}
	
	
}
