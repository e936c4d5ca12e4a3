/*
 * Shows a floating text message that fades between two colours, drifts by a set offset and
 * destroys itself when its duration ends. Setup must run before Start, for example right after
 * instantiation, because Start reads the stored values once; otherwise the text is empty and the
 * message lasts 2 seconds while moving one unit up.
 */
using UnityEngine;
public class SpriteTextOnScreenMsg : MonoBehaviour {

    public GameObject bg;

    private string m_text;
    private Color m_startColor;
    private Color m_endColor;
    private float m_duration = 2.0f;
    private Vector3 m_distance = Vector3.up;
    private Camera m_cam;

	void Start () {
        
        SpriteText txt = GetComponent<SpriteText>();
        // Without a SpriteText there is nothing to animate, so the object removes itself at once.
        if (txt == null)
        {
          Destroy(gameObject);
            return;
        }
        txt.Text = m_text;

        if(m_cam != null)
        {
            transform.forward = m_cam.transform.forward;
        }

        FadeText.Do(txt,
          EZAnimation.ANIM_MODE.FromTo,
          m_startColor,
          m_endColor,
          EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear),
          m_duration,
          0f,
          null,
          null);


        if(bg != null)
        {
            iTween.FadeTo(bg, iTween.Hash("amount", 0f, "time", m_duration, "easetype", "easeInExpo"));
        }
        
        iTween.MoveTo(gameObject,
           iTween.Hash("position", transform.position + m_distance,
                        "time", m_duration,
                        "islocal", true,
                        "easetype", "easeInOutSine"));


        // Timed to the animation length so the tweens finish just as the object is destroyed.
        Destroy(gameObject, m_duration);
    }

    public void Setup(string text, Color startColor, Color endColor, float duration, Vector3 distance, Camera cam = null)
    {
        m_text = text;
        m_startColor = startColor;
        m_endColor = endColor;
        m_duration = duration;
        m_distance = distance;
        m_cam = cam;
    }
}
