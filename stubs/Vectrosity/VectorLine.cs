// Stand-in for the Vectrosity package: a 2D line that keeps its points and draws nothing.
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		static Canvas s_canvas;

		public Vector2[] points2;

		public VectorLine(string name, Vector2[] points, Material material, float width)
		{
			points2 = points;
		}

		public static Canvas canvas
		{
			get
			{
				if (s_canvas == null) s_canvas = new GameObject("VectorCanvas").AddComponent<Canvas>();
				return s_canvas;
			}
		}

		public static void SetCanvasCamera(Camera cam)
		{
		}

		public static void Destroy(ref VectorLine line)
		{
			line = null;
		}

		public void SetColor(Color color)
		{
		}

		public void Draw()
		{
		}

		// Fills the first eight points with the rectangle's four sides, as pairs of segment ends.
		public void MakeRect(Rect rect)
		{
			Vector2 a = new Vector2(rect.x, rect.y), b = new Vector2(rect.x + rect.width, rect.y);
			Vector2 c = new Vector2(rect.x + rect.width, rect.y + rect.height), d = new Vector2(rect.x, rect.y + rect.height);
			Vector2[] corners = { a, b, b, c, c, d, d, a };
			for (int i = 0; i < corners.Length && i < points2.Length; i++) points2[i] = corners[i];
		}
	}
}
