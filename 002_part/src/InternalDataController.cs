/*
 * Loads a text asset from Resources, splits it into lines, and groups the lines under marker lines
 * into four fixed packets. It then passes each packet's text to the global populate methods. The
 * static DataLoaded flag is set only when all four parses succeed, so later Awake or Start calls
 * return early, and LoadDataIfNotLoaded can trigger loading without any instance. ConsoleLog sends
 * each message to the Unity console and can append it to an on-screen buffer. That buffer is shown
 * as a window of at most lineLimit lines, which follows the newest lines during the first load and
 * can be scrolled afterwards.
 */
using UnityEngine;
using System;
using System.Linq;

public class InternalDataController : MonoBehaviour
{
    [Serializable]
    private class Packet
    {
        /// <summary>
        /// Holds a marker line exactly as it appears in the file; dataString collects the lines
        /// that follow it, each ending with "\n".
        /// </summary>
        public string resourceKey;
        public string dataString;

        public Packet(string _resourceKey, string _data = "")
        {
            resourceKey = _resourceKey;
            dataString = _data;
        }

        public override string ToString()
        {
            return String.Format("[{0},{1}]", resourceKey, dataString);
        }
    }

    [Serializable]
    private class WebData
    {
        public Packet[] data; //four blocks: vehicle, player, enemy, level

        public WebData()
        {
            // ParseLoadedData reads these entries by index, not by key, so their order must match
            // its vehicle, player, enemy, level sequence.
            data = new Packet[4];
            data[0] = new Packet("__VEHICLES__", string.Empty);
            data[1] = new Packet("__PLAYERSTATS__", string.Empty);
            data[2] = new Packet("__ENEMYSTATS__", string.Empty);
            data[3] = new Packet("__LEVELSTATS__", string.Empty);
        }

        public override string ToString()
        {
            string s = "{ ";
            foreach (Packet p in data)
            {
                s += "(" + p.ToString() + ")";
            }
            s += " }";
            return s;
        }

        /// <summary>
        /// Compares against the whole line exactly, so a marker line with extra characters (for
        /// example a trailing space) finds no entry and returns null.
        /// </summary>
        public Packet GetEntry(string key)
        {
            for (int x = 0; x < data.Length; x++)
            {
                if (key == data[x].resourceKey)
                {
                    return data[x];
                }
            }

            return null;
        }
    }

    [Header("Debug")]
    public bool ShowDebugLog = true;

    private const int lineLimit = 20;

    public static InternalDataController Instance;

    /// <summary>
    /// Static, so it outlives instances and scene loads; it stays false after a failed parse, which
    /// lets a later call reload and reparse.
    /// </summary>
    private static bool DataLoaded = false;

    private string m_debugLog = string.Empty;



    public bool ShowOnScreenDebugLog = false;

    public SpriteText Text_OnScreenDebug;

    private bool m_updateSpriteText = false;
    /// <summary>
    /// Exclusive end index into the newline-split log for the manually scrolled view.
    /// </summary>
    private int m_currentBottomLine = 0;
    /// <summary>
    /// Becomes true only at the end of Start, so messages logged during the first load show the
    /// newest lines, and later updates use the scroll position.
    /// </summary>
    private bool m_debugCtrlActive = false;

    

    private static string DataResourceFile = "InitialData";
    private static WebData WD;


    private static void ParseLoadedData()
    {
        ConsoleLog("Parsing Loaded Data...");

        string s;

        // The first populate call that throws stops the rest and leaves DataLoaded false; data
        // filled by earlier calls is kept.
        try
        {
            //parse the vehicles
            s = WD.data[0].dataString;
            BaseGlobals.PopulateVehicleInfoFromData(s, true/*isTutorialData*/);

            //parse the player stuff
            s = WD.data[1].dataString;
            MissionGlobals.PopulatePlayerInfoFromData(s, true/*isTutorialData*/);

            //parse the enemy stuff
            s = WD.data[2].dataString;
            MissionGlobals.PopulateEnemyInfoFromData(s, true/*isTutorialData*/);

            s = WD.data[3].dataString;
            MissionGlobals.PopulateLevelInfoFromData(s, true/*isTutorialData*/);


            ConsoleLog("Successfully Parsed Data");
            DataLoaded = true;
        }
        catch (Exception e)
        {
            ConsoleLog("Error Parsing Data: " + e);
        }
    }

    void Awake()
    {
        Instance = this;

        // Instance is reassigned before this check, so ConsoleLog writes to the newest instance
        // even when data is already loaded.
        if (DataLoaded)
        {
            return;
        }

        if (Text_OnScreenDebug != null)
        {
            if (ShowOnScreenDebugLog)
            {
                Text_OnScreenDebug.gameObject.SetActive(true);
            }
            else
            {
                Text_OnScreenDebug.gameObject.SetActive(false);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        if (DataLoaded)
        {
            return;
        }

        if (ShowOnScreenDebugLog && Text_OnScreenDebug != null)
        {
            // Runs before LoadResourceFile so that the load and parse messages reach the on-screen
            // text.
            ReactivateSpriteText();
        }

        LoadResourceFile();

        m_debugCtrlActive = true;
    }

    public static void LoadDataIfNotLoaded()
    {
        if (!DataLoaded)
        {
            LoadResourceFile();
        }
    }

    private static void LoadResourceFile()
    {
        TextAsset TA = (TextAsset)Resources.Load(DataResourceFile);
        string wholeString = TA.text;
        string[] delim = { "\r\n", "\n", "\r" }; //windows, unix, old mac
        // RemoveEmptyEntries drops blank lines, so they are neither appended to a packet nor
        // counted.
        string[] lines = wholeString.Split(delim, StringSplitOptions.RemoveEmptyEntries);

        ConsoleLog("Loading Data Resource File...");
        WD = new WebData();

        Packet currentPacket = null;
        int numLines = 0;

        for (int x = 0; x < lines.Length; x++)
        {
            //check for one of the resource keys
            if (lines[x].Contains("__"))
            {
                if (currentPacket != null)
                {
                    ConsoleLog("Entry " + currentPacket.resourceKey + " added with " + numLines + " items");
                }

                currentPacket = WD.GetEntry(lines[x]);
                numLines = 0;
            }
            else if (currentPacket != null)
            {
                // For example, the lines "__VEHICLES__", "a", "b" give that packet the string
                // "a\nb\n" and a count of 2.
                currentPacket.dataString = currentPacket.dataString + lines[x] + "\n";
                numLines++;
            }
        }

        if (currentPacket != null)
        {
            ConsoleLog("Entry " + currentPacket.resourceKey + " added with " + numLines + " items");
        }

        ConsoleLog("Data Resource File Loaded");
        ParseLoadedData();
    }

    private static void ConsoleLog(string log)
    {
        if (Instance == null)
        {
            Debug.Log(log);
            return;
        }

        if (Instance.ShowDebugLog)
        {
            Debug.Log(log);
        }

        if (Instance.ShowOnScreenDebugLog)
        {
            // Every entry ends in "\n", so Split('\n') always yields one trailing empty element,
            // which the code below accounts for.
            Instance.m_debugLog += "*****" + log + "******\n";
        }
        Instance.UpdateOnScreenLog();
    }

    private void UpdateOnScreenLog()
    {

        if (m_updateSpriteText)
        {
            //show only so much text
            string[] splitString = m_debugLog.Split('\n');

            if (m_debugCtrlActive)
            {
                string visibleString = string.Empty;
                // For example, a bottom line of 25 shows entries 5 through 24; a bottom line of 7
                // shows entries 0 through 6.
                int begin = Mathf.Max(0, m_currentBottomLine - lineLimit);

                for (int x = begin; x < m_currentBottomLine; x++)
                {
                    visibleString = visibleString + splitString[x] + "\n";
                }

                if (Text_OnScreenDebug != null)
                {
                    Text_OnScreenDebug.Text = visibleString;
                }
            }
            else
            {
                // For example, three entries split into four elements, so the bottom line is 3,
                // and the whole log is shown because 4 is less than lineLimit.
                m_currentBottomLine = splitString.Length - 1;


                if (splitString.Length < lineLimit)
                {
                    //now set it
                    if (Text_OnScreenDebug != null)
                    {
                        Text_OnScreenDebug.Text = m_debugLog;
                    }
                }
                else
                {
                    string visibleString = string.Empty;

                    // For example, 30 elements show indices 10 through 29, the last being the
                    // trailing empty element.
                    for (int x = splitString.Length - lineLimit; x < splitString.Length; x++)
                    {
                        visibleString = visibleString + splitString[x] + "\n";
                    }

                    //now set it
                    if (Text_OnScreenDebug != null)
                    {
                        Text_OnScreenDebug.Text = visibleString;
                    }
                }
            }

        }
    }

    private void ReactivateSpriteText()
    {
        if (Text_OnScreenDebug != null)
        {
            Text_OnScreenDebug.Text = m_debugLog;
        }

        // Until this flag is set, UpdateOnScreenLog does nothing and messages are only buffered.
        m_updateSpriteText = true;
    }

    void MoveDebugUp()
    {
        // Keeps at least lineLimit entries above the bottom line; for example, with a bottom line
        // of 20, moving up is refused.
        if (!ShowOnScreenDebugLog || m_currentBottomLine - 1 < lineLimit)
        {
            return;
        }

        m_currentBottomLine--;
        UpdateOnScreenLog();
    }

    void MoveDebugDown()
    {
        string[] splitString = m_debugLog.Split('\n');

        // Caps the bottom line at the element count minus 1, so the trailing empty element is
        // never the last line brought into view.
        if (!ShowOnScreenDebugLog || m_currentBottomLine + 1 >= splitString.Length)
        {
            return;
        }

        m_currentBottomLine++;
        UpdateOnScreenLog();
    }
}
