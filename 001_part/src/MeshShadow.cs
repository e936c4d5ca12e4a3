/*
 * Builds a flat grid mesh at runtime and uses it as a ground shadow that follows the object it was
 * parented under. Awake records that parent as root and detaches from it, and Start finds the
 * camera and builds the mesh. Each frame, Update drapes the vertices onto the ground with downward
 * raycasts and moves the shadow to root, or to where a ray from root along LightDirection lands.
 * Visibility is rechecked every 0.2 seconds from the camera's distance and view direction. The
 * shadow destroys itself once root is gone.
 */
using System;
using UnityEngine;

[Serializable]
public class MeshShadow : MonoBehaviour
{
	public Material material;
	public Vector2 size = new Vector2(5E+00f, 5E+00f);
	public Vector2 tesselation = new Vector2(3E+00f, 3E+00f);
	public float shadowDistance = 2E-01f;
	public LayerMask mask = -1;
	public Transform LightDirection;
	public float BaseRotation = 90;
	public float sideDot;
	public float forwardDot;
	public bool Visible = true;
	private Mesh mesh;
	private Vector3[] originalVertexPos;
	private Vector3[] currentVertexPos;
	private Transform root;
	private Transform GameCamera;
	private float nextCheck;

	public virtual void Awake()
	{
		// root is the object to follow. Unparenting lets the shadow set its own position and
		// rotation.
		root = transform.parent;
		transform.parent = null;
	}

	public virtual void Start()
	{
		GameCamera = UnityEngine.GameObject.Find("Main_Camera").transform;
		GenerateShadowObject();
	}

	public virtual void GenerateShadowObject()
	{
		this.gameObject.AddComponent(typeof(MeshFilter));
		this.gameObject.AddComponent("MeshRenderer");
		if (material)
			this.renderer.material = material;
		else
			this.renderer.material.color = Color.white;
		mesh = ((MeshFilter)this.GetComponent(typeof(MeshFilter))).mesh;
		// There are tesselation + 1 vertices per axis, truncated to int. The default 3×3 gives 4×4
		// = 16 vertices and 9 cells.
		int tesVertCount = ((int)(tesselation.x + 1));
		int tesHorVertCount = ((int)(tesselation.y + 1));
		int x = 0;
		int y = 0;
		Vector3[] vertices = new Vector3[tesHorVertCount * tesVertCount];
		Vector2[] uv = new Vector2[tesHorVertCount * tesVertCount];
		Vector4[] tangents = new Vector4[tesHorVertCount * tesVertCount];
		Vector2 step = new Vector2(1E+00f / (tesVertCount - 1), 1E+00f / (tesHorVertCount - 1));
		// The world size of one cell. The default size of 5 over 3 cells gives 5/3 per cell.
		Vector3 sizeStep = new Vector3(size.x / (tesVertCount - 1), 0E+00f, size.y / (tesHorVertCount - 1));
		for (y = 0; y < tesHorVertCount; y++)
		{
			for (x = 0; x < tesVertCount; x++)
			{
				Vector3 newVert = new Vector3(x, 0E+00f, y);
				// Centers the grid on the origin. With 3 cells, x runs 0..3, shifts to -1.5..1.5,
				// and scales to -2.5..2.5.
				newVert -= new Vector3(tesselation.x / 2, 0E+00f, tesselation.y / 2);
				vertices[y * tesVertCount + x] = Vector3.Scale(sizeStep, newVert);
				uv[y * tesVertCount + x] = Vector2.Scale(new Vector2(x, y), step);
			}
		}
		mesh.vertices = vertices;
		mesh.uv = uv;
		int[] triangles = new int[(tesHorVertCount - 1) * (tesVertCount - 1) * 6];
		int index = 0;
		for (y = 0; y < tesHorVertCount - 1; y++)
		{
			for (x = 0; x < tesVertCount - 1; x++)
			{
				// Each cell is split into two triangles that share the diagonal from (x, y+1) to
				// (x+1, y).
				triangles[index++] = y * tesVertCount + x;
				triangles[index++] = (y + 1) * tesVertCount + x;
				triangles[index++] = y * tesVertCount + x + 1;
				triangles[index++] = (y + 1) * tesVertCount + x;
				triangles[index++] = (y + 1) * tesVertCount + x + 1;
				triangles[index++] = y * tesVertCount + x + 1;
			}
		}
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.tangents = tangents;
		mesh.RecalculateBounds();
		// Both fields refer to the same array as vertices. Update changes its heights in place, so
		// a vertex whose ray misses keeps its last height.
		originalVertexPos = vertices;
		currentVertexPos = vertices;
	}

	public virtual void Update()
	{
		if (root == null)
			{ UnityEngine.Object.Destroy(this.gameObject); return; }
		// The visibility test runs at most every 0.2 seconds. Between tests, Visible keeps its
		// last result.
		if (Time.time > nextCheck)
		{
			nextCheck = Time.time + 2E-01f;
			if (Vector3.Distance(GameCamera.position, root.position) > 500)
			{
				Visible = false;
				this.renderer.enabled = false;
				// A hidden shadow snaps to root so it is already in place when shown again.
				this.transform.position = root.position;
			}
			else
			{
				var sideVect = GameCamera.TransformDirection(Vector3.right).normalized;
				var forwardVect = GameCamera.TransformDirection(Vector3.forward).normalized;
				var camVect = (root.position - GameCamera.position).normalized;
				sideDot = Vector3.Dot(sideVect, camVect);
				forwardDot = Vector3.Dot(forwardVect, camVect);
				// Shown only when root is in front of the camera and not near the screen sides.
				// Root straight ahead gives forwardDot 1 and sideDot 0.
				if (forwardDot > 0 && Mathf.Abs(sideDot) < 0.8f)
				{
					Visible = true;
					this.renderer.enabled = true;
				}
				else
				{
					Visible = false;
					this.renderer.enabled = false;
					this.transform.position = root.position;
				}
			}
		}
		if (!Visible)
			return;
		for (int i = 0; i < originalVertexPos.Length; i++)
		{
			RaycastHit hit = new RaycastHit();
			var worldVertexPos = this.transform.TransformPoint(originalVertexPos[i]);
			// Each ray starts 10 units above the shadow's height and reaches 30 down. The hit
			// height is stored as a local offset raised by shadowDistance.
			worldVertexPos.y = this.transform.position.y + 10;
			if (Physics.Raycast(worldVertexPos, -Vector3.up, out hit, 30, mask.value))
			{
				originalVertexPos[i].y = hit.point.y + shadowDistance - this.transform.position.y;
			}
		}
		mesh.vertices = originalVertexPos;
		if (root != null)
		{
			if (LightDirection != null)
			{
				RaycastHit hit = new RaycastHit();
				// If this ray misses, the shadow stays where it was last placed.
				if (Physics.Raycast(root.position, LightDirection.forward, out hit, 30, mask.value))
					this.transform.position = hit.point;
			}
			else
				this.transform.position = root.position;
			var angles = this.transform.localEulerAngles;
			// Only the yaw is forced. Because the shadow has no parent, local angles are world
			// angles.
			angles.y = BaseRotation;
			this.transform.localEulerAngles = angles;
		}
		else
			UnityEngine.Object.Destroy(this.gameObject);
	}

	public virtual void Main()
	{
	}
}
