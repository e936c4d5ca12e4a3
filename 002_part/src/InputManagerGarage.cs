/*
 * Handles touch gestures in the garage and map menus. StartTouch raycasts the GUI layer with the
 * camera for the current menu state and sets m_isInGUIRegion; when that is set, UpdateTouch and
 * EndTouch ignore the rest of the gesture, so StartTouch must run first. Outside the GUI, a touch
 * in the MAIN state highlights the GameLevelNode it hits. UpdateTouch keeps a smoothed drag delta
 * and screen position in static fields. EndTouch forwards an EndTouch message to the garage
 * camera.
 */
using UnityEngine;

public class InputManagerGarage : MonoBehaviour
{
    public static InputManagerGarage Instance = null;
    public Camera cameraGarage;
    public Camera cameraMap;
    public Camera cameraGUI;

    public LayerMask levelMask;
    public LayerMask guiMask;
    private Vector2 m_touchStartPos;
    private Vector2 m_touchEndPos;
    private Vector2 m_previousPosition;
    private bool m_isInGUIRegion;

    public static Vector2 TouchScreenPos;
    public static Vector3 TouchWorldPos;
    public static Vector2 TouchScreenDelta;

    public static bool IsFingerDown;


    private void Awake()
    {
        Instance = this;
        IsFingerDown = false;
    }

    private void TestForValidPress(Vector2 touchPos)
    {
        Camera cam;
        // The MAIN menu shows the map, so its camera is used; every other state uses the garage
        // camera.
        switch (GUIControllerGarage.Instance.eMenuState)
        {
            case EMenuState.MAIN:
                cam = cameraMap;
                break;
            default:
                cam = cameraGarage;
                break;
        }

        Ray ray = cam.ScreenPointToRay(touchPos);
        RaycastHit hit;
        // The ray has no distance limit but only hits colliders on guiMask layers.
        if( Physics.Raycast( ray.origin, ray.direction, out hit, float.PositiveInfinity, guiMask)  )
        {
            m_isInGUIRegion = true;
            return;
        }
        m_isInGUIRegion = false;
    }

    public void FingerDown(Vector2 touchPos)
    {
    }

    public void FingerUp(GameObject ObjTouched)
    {
    }

    public void StartTouch(Vector2 touchPos)
    {
        IsFingerDown = true;

        TestForValidPress(touchPos);
        if (m_isInGUIRegion)
        {
            return;
        }

        m_touchStartPos = touchPos;
        // Seeding the previous position keeps the first drag delta relative to this touch instead
        // of the last gesture's end point.
        m_previousPosition = touchPos;

        switch (GUIControllerGarage.Instance.eMenuState)
        {
            case EMenuState.MAIN:
                RaycastHit hit;
                Ray ray = cameraMap.ScreenPointToRay(touchPos);
                if (Physics.Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity, levelMask))
                {
                    GameLevelNode g = hit.transform.GetComponent<GameLevelNode>();
                    // Colliders on levelMask that have no GameLevelNode are ignored.
                    if (g != null)
                    {
                        TouchWorldPos = hit.point;
                        GUIControllerGarage.Instance.HighlightLevel(g);
                    }
                }
                break;
        }
    }

    public void UpdateTouch(Vector2 touchPos)
    {
        // Touches that began on the GUI, and any touch while a confirm, options or level-confirm
        // menu is open, leave the drag state unchanged.
        if ((m_isInGUIRegion == true) ||
                 GUIControllerGarage.Instance.eMenuState == EMenuState.CONFIRM_RESET ||
                 GUIControllerGarage.Instance.eMenuState == EMenuState.CONFIRM_EXIT ||
                 GUIControllerGarage.Instance.eMenuState == EMenuState.OPTIONS ||
                 GUIControllerGarage.Instance.eMenuState == EMenuState.CONFIRMLEVEL)
        {
            return;
        }

        if (GUIControllerGarage.Instance.eMenuState == EMenuState.WEAPONS ||
            GUIControllerGarage.Instance.eMenuState == EMenuState.SPECIALWEAPON ||
            GUIControllerGarage.Instance.eMenuState == EMenuState.VEHICLES ||
            GUIControllerGarage.Instance.eMenuState == EMenuState.SPECIALVEHICLES )
        {
            // Only a middle band of the screen drags in these menus: with a width of 1000, x must
            // be strictly between 300 and 750.
            if (touchPos.x < Screen.width * 0.75 && touchPos.x > Screen.width * 0.3)
            {
                TouchScreenPos = touchPos;
                // The delta is previous minus current, so dragging right gives a negative x. At 60
                // fps the factor is about 0.133, so the delta moves about 13% toward the raw step
                // each frame; Vector2.Lerp clamps t, so frames slower than 0.125 s snap straight
                // to the raw step.
                TouchScreenDelta = Vector2.Lerp(TouchScreenDelta, m_previousPosition - touchPos, Time.deltaTime * 8.0f);

                // The previous position updates only inside the band, so a finger that leaves the
                // band and comes back produces one large step.
                m_previousPosition = touchPos;
            }
        }
        else
        {
            TouchScreenPos = touchPos;
            TouchScreenDelta = Vector2.Lerp(TouchScreenDelta, m_previousPosition - touchPos, Time.deltaTime * 8.0f);

            m_previousPosition = touchPos;
        }
    }

    public void EndTouch(Vector2 touchPos)
    {
        // Cleared before the GUI check, so the flag resets even for touches that began on the GUI.
        IsFingerDown = false;
        if(m_isInGUIRegion == true)
        {
            return;
        }

        m_touchEndPos = touchPos;
        if (GUIControllerGarage.Instance.eMenuState == EMenuState.WEAPONS ||
            GUIControllerGarage.Instance.eMenuState == EMenuState.SPECIALWEAPON ||
            GUIControllerGarage.Instance.eMenuState == EMenuState.VEHICLES ||
            GUIControllerGarage.Instance.eMenuState == EMenuState.SPECIALVEHICLES)
        {
            if (touchPos.x < Screen.width * 0.75 && touchPos.x > Screen.width * 0.3)
            {
                // DontRequireReceiver lets the message pass silently when nothing on the camera
                // handles EndTouch.
                if (cameraGarage != null && cameraGarage.gameObject.activeSelf)
                    cameraGarage.SendMessage("EndTouch", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            if (cameraGarage != null && cameraGarage.gameObject.activeSelf)
                cameraGarage.SendMessage("EndTouch", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Nothing else in this class returns TouchScreenDelta to zero when a touch ends; this call
    /// does.
    /// </summary>
    public static void ResetTouchDelta()
    {
        TouchScreenDelta = Vector2.zero;
    }
}
