/*
 * Shows a loading screen while the next scene loads in the background. Its progress bar follows
 * the load, and the comments shown change with progress. Scene activation is held back until the
 * player taps after loading completes. Start begins the load, Update drives the bar and text, and
 * Continue releases the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class LoadingComments {

    /// <summary>
    /// One bucket of alternative loading lines; a single entry is picked at random for display.
    /// </summary>
    public List<string> Choices;

    public LoadingComments()
    {
        Choices = new List<string>();
    }
}


[System.Serializable]
public class NewLoader : MonoBehaviour {
    public float rate = 2.0f;
    public PulseColor pulse;
    public UISlider loadingSlider;
    /// <summary>
    /// Buckets are spread evenly across the progress range, in order.
    /// </summary>
    public List<LoadingComments> loadComments = new List<LoadingComments>();
    public SpriteText textDescription;
    public SpriteText LoadingText;
    public UIButton Button;
    public GameObject Splash;

    private AsyncOperation async;

    private float m_progress;
    private bool m_complete;
    private bool m_notReady;
    private int m_prevIdx = -1;
    private int m_rand = -1;
    private float lerp;
    private float m_startTime;

    void Awake()
    {
        // The splash is shown only when the graphics device name contains this substring. Start
        // then hides it after 1.5 seconds.
        if (SystemInfo.graphicsDeviceName.Contains("Adreno")) Splash.SetActive(true);
        else Splash.SetActive(false);
        
    }

    IEnumerator Start()
    {
        m_notReady = true;
        loadingSlider.Value = 0.0f;
        m_startTime = 0;
        async = Application.LoadLevelAsync("UI_MissionGarage");
        m_notReady = false;
        // Holds the loaded scene back until Continue, so async.progress stops at 0.9.
        async.allowSceneActivation = false;

        if (SystemInfo.graphicsDeviceName.Contains("Adreno"))
        {
            yield return new WaitForSeconds(1.5f);
            Splash.SetActive(false);
        }
    }

    void Update()
    {
        // Checked before the early returns, so taps still register after loading is complete.
        if (Input.GetMouseButtonDown(0) && m_complete)
        {
            Continue();
        }

        if (m_complete) return;
        if (m_notReady) return;

        if (m_progress > 0.99f)
        {
            m_complete = true;
            m_progress = 1;
            LoadingText.Text = "Loaded";
            textDescription.Text = "TAP TO START";
            pulse.PulseActive = true;

        }
        else
        {
            // Dividing by 0.9 maps the held-back maximum to 1. Lerping smooths the bar until it
            // passes 0.99 and snaps to complete.
            m_progress = Mathf.Lerp(m_progress, async.progress / 0.9f, rate * Time.deltaTime);
        }

        loadingSlider.Value = m_progress;

        // On the completing frame, this return keeps "TAP TO START" from being overwritten by a
        // comment.
        if (m_complete) return;

        textDescription.Text = RandomComment();
    }

    public string RandomComment()
    {
        // For example, with 4 buckets and progress 0.6, floor(2.4) = 2. At progress 1, the result
        // of 4 is clamped to 3.
        int idx = Mathf.Min(Mathf.FloorToInt(loadComments.Count*m_progress), loadComments.Count - 1);
        string comment;

        // A new random choice is made only when the bucket changes, so the text does not flicker
        // every frame.
        if (idx != m_prevIdx)
        {
            m_prevIdx = idx;
            m_rand = Random.Range(0, loadComments[idx].Choices.Count);
            comment = loadComments[idx].Choices[m_rand];
        }
        else
        {
            comment = loadComments[m_prevIdx].Choices[m_rand];
        }

        return comment;
    }


    public void Continue()
    {
         async.allowSceneActivation = true;
    }
}
