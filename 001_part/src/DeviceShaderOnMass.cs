/*
 * Points a group of materials at a low-end or a high-end shader. The choice comes from the device
 * quality at Start, and later from graphics messages. On quit, every material goes back to the
 * high-end shader.
 */
using UnityEngine;

[System.Serializable]
public class DeviceShaderOnMass : MonoBehaviour {

	public Material [] materials;
	public Shader lowEndShader;
	public Shader highEndShader;
	
	/// <summary>
	/// When true, the inspector material list is replaced by this object's renderer materials, and
	/// each shader change is written back to that renderer.
	/// </summary>
	public bool useLocal = true;
	
    void Awake()
    {
        if (useLocal == true)
        {
            materials = GetComponent<Renderer>().sharedMaterials;
        }
    }
        
	public void Start (){
        // Only the exact string "HIGH" gets the high-end shader; any other quality value falls to
        // the low-end one.
        if (DevicePrefs.Quality == "HIGH")
        {
            for (int i = 0; i < materials.Length; i++)
                materials[i].shader = highEndShader;
        }
        else
        {
            for (int i = 0; i < materials.Length; i++)
                materials[i].shader = lowEndShader;
        }
        if (useLocal == true)
            GetComponent<Renderer>().sharedMaterials = materials;
		// Registers this component to receive "graphics" messages, handled by _Graphics.
		Messenger.use.Listen("graphics",this);

	}

	public void OnApplicationQuit(){
		for(int i=0;i<materials.Length;i++) materials[i].shader = highEndShader;
		if (useLocal == true)
            GetComponent<Renderer>().sharedMaterials = materials;
	}
	
	public void _Graphics(MessageGraphics msg) {
		// Settings of 2 or below pick the low-end shader. For example, setting 3 picks the
		// high-end one.
		if(msg.setting<=2) {
			for(int i=0;i<materials.Length;i++) materials[i].shader=lowEndShader;
		}
		else{
			for(int i=0;i<materials.Length;i++) materials[i].shader=highEndShader;
		}
	
		if (useLocal == true)
            GetComponent<Renderer>().sharedMaterials = materials;
	}
}
