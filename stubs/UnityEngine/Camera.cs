// Stand-in for the Unity engine: Camera with perspective and orthographic projections (no rendering).
namespace UnityEngine
{
    // The camera looks along transform.forward; scale is ignored. Viewport is 0..1 over rect,
    // screen is pixels with the origin bottom-left, and z is the distance along forward.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public Rect rect = new Rect(0, 0, 1, 1);
        float fixedAspect;
        Vector3 velPos, vel;
        float velTime;
        int velFrame = -1;

        // World-space velocity, measured from the position change between the frames it is read in.
        public Vector3 velocity
        {
            get
            {
                if (Time.frameCount == velFrame) return vel;
                Vector3 p = transform.position;
                float dt = Time.time - velTime;
                vel = velFrame >= 0 && dt > 0f ? (p - velPos) / dt : Vector3.zero;
                velPos = p; velTime = Time.time; velFrame = Time.frameCount;
                return vel;
            }
        }

        public float aspect
        {
            get { Rect r = pixelRect; return fixedAspect > 0f ? fixedAspect : r.height > 0f ? r.width / r.height : 1f; }
            set => fixedAspect = value;
        }

        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // Half height and half width of the view at distance z (perspective) or of the box (orthographic).
        Vector2 HalfExtents(float z)
        {
            float h = orthographic ? orthographicSize : z * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 e = HalfExtents(1f);
            float d = orthographic ? 1f : l.z;
            return new Vector3(0.5f + l.x / (2f * e.x * d), 0.5f + l.y / (2f * e.y * d), l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 e = HalfExtents(v.z);
            Vector3 l = new Vector3((v.x - 0.5f) * 2f * e.x, (v.y - 0.5f) * 2f * e.y, v.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            Rect r = pixelRect;
            return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));

        // The ray starts on the near plane; perspective rays leave the camera position.
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 start = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(start, orthographic ? transform.forward : start - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));

        // In front of the near plane and inside the viewport.
        internal bool Sees(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return v.z >= nearClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }

        public bool RenderToCubemap(Cubemap cubemap) => true;
    }
}
