/*
 * Each time the object is enabled, it moves it to anchorLocalPos with zero x-scale. After
 * animationDelay seconds it lerps position and scale, over animationTime seconds, back to the pose
 * captured in Awake.
 */
using UnityEngine;

public class LineAnimate : MonoBehaviour
{
    public Vector3 anchorLocalPos = Vector3.zero;
    public float animationDelay = 0.25f;
    public float animationTime = 1.0f;

    private float m_startTime;

    private Vector3 m_finishPos = Vector3.zero;
    private Vector3 m_finishScale = Vector3.zero;

    // Use this for initialization
    void Awake() 
    {
        // Captured once, so the pose placed in the editor is always the target, even after the
        // object is enabled again.
        m_finishPos = transform.localPosition;
        m_finishScale = transform.localScale;
    }

    void OnEnable()
    {
        m_startTime = Time.time;

        transform.localPosition = anchorLocalPos;
        transform.localScale = new Vector3(0.0f, m_finishScale.y, m_finishScale.z);
    }
    
    // Update is called once per frame
    void Update() 
    {
        float deltaTime = Time.time - m_startTime;
        if (deltaTime >= animationDelay)
        {
            // With delay 0.25 and time 1, the object is halfway at 0.75 s. Vector3.Lerp clamps the
            // percentage, so after 1.25 s it stays at the finish pose.
            float animationPercentage = (deltaTime - animationDelay) / animationTime;
            Vector3 pos = Vector3.Lerp(anchorLocalPos, m_finishPos, animationPercentage);
            Vector3 scale = Vector3.Lerp(new Vector3(0.0f, m_finishScale.y, m_finishScale.z), m_finishScale, animationPercentage);

            transform.localPosition = pos;
            transform.localScale = scale;
        }
    }
}
