/*
 * Keeps the game's shared state in one static class: display and notification strings, master
 * definition lists for gems, structures, vehicles, droids and level thresholds, and save and
 * per-mission counters. Each ReadIn method loads a text asset from Resources and passes its text
 * to the matching Populate method. That method clears its list, splits the text into newline rows
 * and pipe-separated columns, optionally skips a header row, and hands each row to a builder
 * chosen by a type column. Lookup methods then search those lists by id or piece type. The XP
 * helpers index ProgressionInfo, so the progression file must be loaded before they run, and
 * SetPlayerLevel has to follow UpdateXP for playerLevel to stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BaseGlobals
{
    

    public static string GameTitle = "Gates of Osiris";
    /// <summary>
    /// The bracketed [name] token is stored as literal text in these strings; nothing in this class
    /// replaces it.
    /// </summary>
    public static string AskForReviewTitle = "Rate [name]";
    public static string AskForReviewMessage = "If you enjoy playing [name], please take a moment to rate the app. Thank you for your support!";
    //Notification titles
    public static string StructureBuildFinishSubtitle = "Your new [name] is ready!";
    public static string StructureBuildFinishTickerText = "Your new [name] is ready!";
    public static string StructureUpgradeFinishSubtitle = "Your [name] is finished upgrading!";
    public static string StructureUpgradeFinishTickerText = "Your [name] is finished upgrading!";
    public static string DropshipGearUpFinishSubtitle = "Your [name] is ready for launch!";
    public static string DropshipGearUpFinishTickerText = "Your [name] is ready for launch!";
    public static string VehicleGearUpFinishSubtitle = "Your [name] is ready for battle!";
    public static string VehicleGearUpFinishTickerText = "Your [name] is ready for battle!";
    public static string VehicleBuildFinishSubtitle = "Your new [name] is ready!";
    public static string VehicleBuildFinishTickerText = "Your new [name] is ready!";
    public static string DroidBuildFinishSubtitle = "Your new [name] is ready for programming!";
    public static string DroidBuildFinishTickerText = "Your new [name] is ready for programming!";
    /// <summary>
    /// Only the vehicle upgrade pair carries a second token, [stat], alongside [name].
    /// </summary>
    public static string VehicleUpgradeFinishSubtitle = "Your [name] [stat] is finished upgrading!";
    public static string VehicleUpgradeFinishTickerText = "Your [name] [stat] is finished upgrading!";

    // "Master Lists"--these values are read in from files
    public static List<GemCostList> GemInfo = new List<GemCostList>();
    /// <summary>
    /// Each list is cleared and rebuilt by its Populate method, so loading a file again replaces
    /// its entries rather than appending to them.
    /// </summary>
    public static List<Structure> StructureInfo = new List<Structure>();
    public static List<Vehicle> VehicleInfo = new List<Vehicle>();
    public static List<Droid> DroidInfo = new List<Droid>();
    public static List<int> ProgressionInfo = new List<int>();
    /// <summary>
    /// This class never assigns these three dictionaries, so they stay null until something outside
    /// it sets them.
    /// </summary>
    public static Dictionary<string, int> ArmoryWeaponsLevel;
    public static Dictionary<string, int> ArmoryArmorLevel;
    public static Dictionary<string, int> LaboratoryFuelLevel;

    // Save data
    public static int xp = 0;
    /// <summary>
    /// Starts at 1 and is only recomputed when SetPlayerLevel runs; UpdateXP alone leaves it
    /// unchanged.
    /// </summary>
    public static int playerLevel = 1;

    // Mission setup stats.
    public static bool DropshipReady = false;
    /// <summary>
    /// Each kind of unit has a Num and a Ready counter, and ResetMissionInfo zeroes every pair.
    /// </summary>
    public static int NumDroids = 0;
    public static int ReadyDroids = 0;
    public static int NumHovercrafts = 0;
    public static int ReadyHovercrafts = 0;
    public static int NumGAVs = 0;
    public static int ReadyGAVs = 0;
    public static int NumTanks = 0;
    public static int ReadyTanks = 0;
    public static int NumMechs = 0;
    public static int ReadyMechs = 0;

    /// <summary>
    /// Both start at 50 here, but ResetMissionInfo sets them to 0, so after a reset they no longer
    /// match these starting values.
    /// </summary>
    public static int RawMetalStorageAvailable = 50;
    public static int RawGasStorageAvailable = 50;

    public static int DroidsKilled = 0;

    // Other game data
    public static List<ReturnVehicle> ReturningVehicles = new List<ReturnVehicle>();

    /// <summary>
    /// Matching is exact and case-sensitive, so "metal" or " GAS" with a space maps to NONE;
    /// callers in this class trim the column first.
    /// </summary>
    public static PaymentType GetCurrencyType(string str) {
        switch (str) {
            case "METAL":
                return PaymentType.METAL;
            case "GAS":
                return PaymentType.GAS;
            case "GEM":
                return PaymentType.GEM;
            default:
                return PaymentType.NONE;
        }
    }

    /// <summary>
    /// Follows the same exact, case-sensitive matching as GetCurrencyType, with any unlisted text
    /// giving NONE.
    /// </summary>
    public static StructureClass GetClassType(string str) {
        switch (str) {
            case "COMMAND":
                return StructureClass.COMMAND;
            case "MILITARY":
                return StructureClass.MILITARY;
            case "RESOURCE":
                return StructureClass.RESOURCE;
            case "SUPPORT":
                return StructureClass.SUPPORT;
            default:
                return StructureClass.NONE;
        }
    }

    // Base code for splitting string into an array of ints
    public static int[] SplitToIntegerList(string str, string delim) {
        // A null or empty column gives null instead of an empty array, so fields built from a
        // blank column hold null.
        if (string.IsNullOrEmpty(str)) {
            return null;
        }

        // Only the first character of delim is used, so passing "::" splits on a single colon.
        string[] parts = str.Split(delim[0]);
        int[] vals = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++) {
            // For example, "10:20:30" gives {10, 20, 30}. A blank part, such as the one a trailing
            // colon produces, or any non-numeric part makes int.Parse throw.
            vals[i] = int.Parse(parts[i]);
        }
        return vals;
    }

    public static float[] SplitToFloatList(string str, string delim) {
        if (string.IsNullOrEmpty(str)) {
            return null;
        }

        // Splits the same way as the integer version; float.Parse reads each part using the
        // current culture's number format.
        string[] parts = str.Split(delim[0]);
        float[] vals = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++) {
            vals[i] = float.Parse(parts[i]);
        }
        return vals;
    }

    /// <summary>
    /// Flattens a two-level list into one row-major array. With delim ":" and xtraDelim ",",
    /// "1,2,3:4,5,6" becomes {1,2,3,4,5,6}, and tier k, entry l is found at k * 3 + l.
    /// </summary>
    public static int[] OrganizeInIntegerList(string str, string delim, string xtraDelim) {
        // Splits into units separated by first set of parts ("100" and "2,2,5,0")
        string[] tiers = str.Split(delim[0]);

        List<string[]> tierValues = new List<string[]>();
        for (int j = 0; j < tiers.Length; j++) {
            tierValues.Add(tiers[j].Split(xtraDelim[0]));
        }

        int tierCount = tiers.Length;
        // The width of every row comes from the first tier. A later tier with fewer entries throws
        // IndexOutOfRangeException, and any extra entries it has are left out.
        int upgradeCount = tierValues[0].Length;
        // Unlike SplitToIntegerList there is no empty check, so a null str throws at the Split
        // above.
        int[] vals = new int[tierCount * upgradeCount];
        for (int k = 0; k < tierCount; k++) {
            for (int l = 0; l < upgradeCount; l++) {
                vals[k * upgradeCount + l] = int.Parse(tierValues[k][l]);
            }
        }
        return vals;
    }

    private static void AddSupportStructure(string[] vals) {
        // Support, resource, military and command rows share columns 0 to 10: id, description,
        // class, payment type, cost, build time, a second time list, max level, XP list, extra
        // stats and colour text.
        string id = vals[0].Trim();
        string desc = vals[1].Trim();
        // Column 2 is not read here; PopulateStructCommon has already chosen this builder from it,
        // and the class is fixed to SUPPORT.
        StructureClass type = StructureClass.SUPPORT;
        PaymentType pay = GetCurrencyType(vals[3].Trim());
        int[] cost = SplitToIntegerList(vals[4].Trim(), ":");
        int[] bTime = SplitToIntegerList(vals[5].Trim(), ":");
        int[] aTime = SplitToIntegerList(vals[6].Trim(), ":");
        int maxLevel = int.Parse(vals[7].Trim());
        int[] xp = SplitToIntegerList(vals[8].Trim(), ":");
        int[] extraStats = SplitToIntegerList(vals[9].Trim(), ":");
        string colorInString = vals[10].Trim();
        string subClass = vals[11].Trim();
        // The meaning of column 12 depends on the subclass: a CentralCommand row holds a colon
        // list of building limits, while any other support row holds a single integer.
        if (subClass == "CentralCommand")
        {
            int[] maxBuildings = SplitToIntegerList(vals[12].Trim(), ":");
            StructureInfo.Add(new Support(id, desc, type, pay, cost, bTime, aTime, maxLevel, xp, extraStats, colorInString, subClass, maxBuildings));
        }
        else
        {
            // A non-CentralCommand row whose column 12 is a colon list makes int.Parse throw.
            int drone = int.Parse(vals[12].Trim());
            StructureInfo.Add(new Support(id, desc, type, pay, cost, bTime, aTime, maxLevel, xp, extraStats, colorInString,
                subClass, drone));
        }
        
    }

    private static void AddResourceStructure(string[] vals) {
        string id = vals[0].Trim();
        string desc = vals[1].Trim();
        StructureClass type = StructureClass.RESOURCE;
        PaymentType pay = GetCurrencyType(vals[3].Trim());
        int[] cost = SplitToIntegerList(vals[4].Trim(), ":");
        int[] bTime = SplitToIntegerList(vals[5].Trim(), ":");
        int[] aTime = SplitToIntegerList(vals[6].Trim(), ":");
        int maxLevel = int.Parse(vals[7].Trim());
        int[] xp = SplitToIntegerList(vals[8].Trim(), ":");
        int[] extraStats = SplitToIntegerList(vals[9].Trim(), ":");
        string colorInString = vals[10].Trim();
        // Columns 11 and 12 are two colon-separated integer lists passed in that order, the same
        // layout AddMilitaryStructure reads.
        int[] failMetal = SplitToIntegerList(vals[11].Trim(), ":");
        int[] failGas = SplitToIntegerList(vals[12].Trim(), ":");
        StructureInfo.Add(new Resource(id, desc, type, pay, cost, bTime, aTime, maxLevel, xp, extraStats, colorInString,
        failMetal, failGas));
    }

    private static void AddMilitaryStructure(string[] vals) {
        string id = vals[0].Trim();
        string desc = vals[1].Trim();
        // The class is fixed to MILITARY here, not read from column 2.
        StructureClass type = StructureClass.MILITARY;
        PaymentType pay = GetCurrencyType(vals[3].Trim());
        int[] cost = SplitToIntegerList(vals[4].Trim(), ":");
        int[] bTime = SplitToIntegerList(vals[5].Trim(), ":");
        int[] aTime = SplitToIntegerList(vals[6].Trim(), ":");
        int maxLevel = int.Parse(vals[7].Trim());
        int[] xp = SplitToIntegerList(vals[8].Trim(), ":");
        int[] extraStats = SplitToIntegerList(vals[9].Trim(), ":");
        string colorInString = vals[10].Trim();
        int[] failMetal = SplitToIntegerList(vals[11].Trim(), ":");
        int[] failGas = SplitToIntegerList(vals[12].Trim(), ":");
        StructureInfo.Add(new Military(id, desc, type, pay, cost, bTime, aTime, maxLevel, xp, extraStats, colorInString,
        failMetal, failGas));
    }

    // Same as AddMilitaryStructure except it handles a string array.
    private static void AddSpecialMilitaryStructure(string[] vals) {
        string id = vals[0].Trim();
        string desc = vals[1].Trim();
        // A SPECIALMILITARY row is still stored with StructureClass.MILITARY, so lookups by class
        // cannot tell it apart from an ordinary military row.
        StructureClass type = StructureClass.MILITARY;
        PaymentType pay = GetCurrencyType(vals[3].Trim());
        int[] cost = SplitToIntegerList(vals[4].Trim(), ":");
        int[] bTime = SplitToIntegerList(vals[5].Trim(), ":");
        int[] aTime = SplitToIntegerList(vals[6].Trim(), ":");
        int maxLevel = int.Parse(vals[7].Trim());
        // XP is a tiered list: colon-separated tiers of comma-separated values, flattened by
        // OrganizeInIntegerList, so every tier needs at least as many values as the first.
        int[] xp = OrganizeInIntegerList(vals[8].Trim(), ":", ",");
        // The stat entries are split on commas but not trimmed one by one, so spaces around the
        // commas stay in the strings.
        string[] extraStats = vals[9].Trim().Split(',');
        string colorInString = vals[10].Trim();
        int[] failMetal = SplitToIntegerList(vals[11].Trim(), ":");
        int[] failGas = SplitToIntegerList(vals[12].Trim(), ":");
        StructureInfo.Add(new Military(id, desc, type, pay, cost, bTime, aTime, maxLevel, xp, extraStats, colorInString,
        failMetal, failGas));
    }

    private static void AddCommandStructure(string[] vals) {
        string id = vals[0].Trim();
        string desc = vals[1].Trim();
        StructureClass type = StructureClass.COMMAND;
        PaymentType pay = GetCurrencyType(vals[3].Trim());
        int[] cost = SplitToIntegerList(vals[4].Trim(), ":");
        int[] bTime = SplitToIntegerList(vals[5].Trim(), ":");
        int[] aTime = SplitToIntegerList(vals[6].Trim(), ":");
        int maxLevel = int.Parse(vals[7].Trim());
        int[] xp = SplitToIntegerList(vals[8].Trim(), ":");
        int[] extraStats = SplitToIntegerList(vals[9].Trim(), ":");
        string colorInString = vals[10].Trim();
        // Every column from 11 to the end of the row is one prerequisite, so a row with exactly 11
        // columns gets an empty array.
        Prereq[] prereqs = new Prereq[vals.Length - 11];
        for (int i = 11; i < vals.Length; i++) {
            // Each prerequisite column is split on colons and the raw parts are given to Prereq's
            // constructor.
            string[] prereqVals = vals[i].Trim().Split(':');
            prereqs[i - 11] = new Prereq(prereqVals);
        }
        StructureInfo.Add(new Command(id, desc, type, pay, cost, bTime, aTime, maxLevel, xp, extraStats, colorInString, prereqs));
        
    }

    /// <summary>
    /// Vehicle rows share columns 0 to 6 (id, description, type, build seconds, cost, XP, hard
    /// points); a cargo row reads columns 18 to 22 and skips 7 to 17, which belong to fighters.
    /// </summary>
    private static void AddCargoVehicle(string[] vals) {
        string id = vals[0].Trim();
        string desc = vals[1].Trim();
        VehicleClass type = VehicleClass.CARGO;
        int buildSeconds = int.Parse(vals[3].Trim());
        int[] cost = SplitToIntegerList(vals[4].Trim(), ":");
        int[] xp = SplitToIntegerList(vals[5].Trim(), ":");
        string hardPoints = vals[6].Trim();
        // Every column index up to 22 must exist in the row even when unused, or indexing throws.
        int[] ammo = SplitToIntegerList(vals[18].Trim(), ":");
        int[] armor = SplitToIntegerList(vals[19].Trim(), ":");
        int[] fuel = SplitToIntegerList(vals[20].Trim(), ":");
        int[] speed = SplitToIntegerList(vals[21].Trim(), ":");
        int[] chassisPoints = SplitToIntegerList(vals[22].Trim(), ":"); //has to be same number of values (or at least same num of max level
        VehicleInfo.Add(new Cargo(id, desc, type, buildSeconds, cost, xp,
        hardPoints, ammo, armor, fuel, speed, chassisPoints));
    }

    /// <summary>
    /// A fighter row reads columns 7 to 17 and 23 and skips 18 to 22, which belong to cargo rows,
    /// so the row needs at least 24 columns.
    /// </summary>
    private static void AddFighterVehicle(string[] vals) {
        string id = vals[0].Trim();
        string desc = vals[1].Trim();
        VehicleClass type = VehicleClass.FIGHTER;
        int buildSeconds = int.Parse(vals[3].Trim());
        int[] cost = SplitToIntegerList(vals[4].Trim(), ":");
        int[] xp = SplitToIntegerList(vals[5].Trim(), ":");
        string hardPoints = vals[6].Trim();
        int[] ammo = SplitToIntegerList(vals[7].Trim(), ":");
        int[] armor = SplitToIntegerList(vals[8].Trim(), ":");
        int[] fuel = SplitToIntegerList(vals[9].Trim(), ":");
        // Each vector is built from consecutive single-number columns: speed from 10 and 11, turn
        // speed from 12 and 13, lateral field from 14 to 16.
        Vector2 speed = new Vector2(float.Parse(vals[10].Trim()), float.Parse(vals[11].Trim()));
        Vector2 turnSpeed = new Vector2(float.Parse(vals[12].Trim()), float.Parse(vals[13].Trim()));
        Vector3 lateralField = new Vector3(float.Parse(vals[14].Trim()), float.Parse(vals[15].Trim()), float.Parse(vals[16].Trim()));
        string vfxBackMat = vals[17].Trim();
        // Here chassis points is a single integer, while the cargo builder reads column 22 as a
        // colon list.
        int chassisPoints = int.Parse(vals[23].Trim());
        VehicleInfo.Add(new Fighter(id, desc, type, buildSeconds, cost, xp, hardPoints, ammo, armor, fuel,
        speed, turnSpeed, lateralField, vfxBackMat, chassisPoints));
    }

    /// <summary>
    /// Droid rows have no type column: build seconds is at column 2, and the row needs columns up
    /// to 19.
    /// </summary>
    private static void AddDroid(string[] vals) {
        string id = vals[0].Trim();
        string desc = vals[1].Trim();
        int buildSeconds = int.Parse(vals[2].Trim());
        int[] cost = SplitToIntegerList(vals[3].Trim(), ":");
        int[] xp = SplitToIntegerList(vals[4].Trim(), ":");
        string hardPoints = vals[5].Trim();
        // The payment type sits at column 6 here, not column 3 as in structure rows.
        PaymentType pay = GetCurrencyType(vals[6].Trim());
        int rarity = int.Parse(vals[7].Trim());
        int chassisPoints = int.Parse(vals[8].Trim());
        // Columns 9 to 12 and 13 to 16 each fill a Vector4 in x, y, z, w order, and columns 17 to
        // 19 fill a Vector3.
        Vector4 runForce = new Vector4(float.Parse(vals[9].Trim()), float.Parse(vals[10].Trim()), float.Parse(vals[11].Trim()), float.Parse(vals[12].Trim()));
        Vector4 lineOfSightRT = new Vector4(float.Parse(vals[13].Trim()), float.Parse(vals[14].Trim()), float.Parse(vals[15].Trim()), float.Parse(vals[16].Trim()));
        Vector3 vfxRef = new Vector3(float.Parse(vals[17].Trim()), float.Parse(vals[18].Trim()), float.Parse(vals[19].Trim()));
        DroidInfo.Add(new Droid(id, desc, buildSeconds, cost,
        xp, hardPoints, pay, rarity, chassisPoints, runForce, lineOfSightRT, vfxRef));
    }

    public static void ReadInGemFile(string fileName) {
        // Resources.Load takes a path relative to a Resources folder without the file extension.
        // If nothing is found it returns null, and reading .text then throws.
        TextAsset defData = (TextAsset)Resources.Load(fileName);
        PopulateGemInfoFromData(defData.text, true);
    }

    public static void PopulateGemInfoFromData(string data, bool ignoreFirstLine) {
        // Clearing first lets this be called again to reload gem data without leaving duplicate
        // entries.
        GemInfo.Clear();

        // Split straight into lines
        string[] info = data.Split('\n');

        // Passing true skips row 0 so a header line is not parsed as data; every ReadIn method in
        // this class passes true.
        int loc = ignoreFirstLine ? 1 : 0;
        // variable i stores how far along the lines we are (count)
        for (int i = loc; i < info.Length; i++) {
            // Only lines that are exactly empty are skipped, such as the one after a final
            // newline; the Trim on each column removes surrounding whitespace, including a
            // carriage return at the line end.
            if (info[i] == string.Empty) {
                continue;
            }

            // remove the "|" and split each line into parts
            string[] vals = info[i].Split('|');
            // Columns are read as string, int, float, int, int in order, and a row with fewer than
            // five columns throws.
            GemInfo.Add(new GemCostList(vals[0].Trim(), int.Parse(vals[1].Trim()), float.Parse(vals[2].Trim()),
                int.Parse(vals[3].Trim()), int.Parse(vals[4].Trim())));
        }
    }

    public static void ReadInStructureFile(string fileName) {
        TextAsset defData = (TextAsset)Resources.Load(fileName);
        PopulateStructureInfoFromData(defData.text, true);
    }

    public static void PopulateStructureInfoFromData(string data, bool ignoreFirstLine) {
        // The dispatch that follows adds entries only for recognised class names, so StructureInfo
        // holds only rows of those classes.
        StructureInfo.Clear();

        // Split straight into lines
        string[] info = data.Split('\n');

        int loc = ignoreFirstLine ? 1 : 0;
        // variable i stores how far along the lines we are (count)
        for (int i = loc; i < info.Length; i++) {
            if (info[i] == string.Empty) {
                continue;
            }

            // remove the "|" and split each line into parts
            string[] vals = info[i].Split('|');
            PopulateStructCommon(vals);
        }
    }
    private static void PopulateStructCommon(string[] vals)
    {
        // Column 2 chooses the builder. A value outside these five cases adds nothing and raises
        // no error, so misspelt classes drop out silently.
        switch (vals[2].Trim())
        {
            case "SUPPORT":
                AddSupportStructure(vals);
                break;
            case "RESOURCE":
                AddResourceStructure(vals);
                break;
            case "MILITARY":
                AddMilitaryStructure(vals);
                break;
            case "SPECIALMILITARY":
                AddSpecialMilitaryStructure(vals);
                break;
            case "COMMAND":
                AddCommandStructure(vals);
                break;
        }
    }

    public static void ReadInVehicleFile(string fileName) {
        TextAsset defData = (TextAsset)Resources.Load(fileName);
        PopulateVehicleInfoFromData(defData.text, true);
    }

    public static void PopulateVehicleInfoFromData(string data, bool ignoreFirstLine) {
        // Rows go through PopulateVehCommon, which keeps only FIGHTER and CARGO rows.
        VehicleInfo.Clear();

        // Split straight into lines
        string[] info = data.Split('\n');

        int loc = ignoreFirstLine ? 1 : 0;
        for (int i = loc; i < info.Length; i++) {
            if (info[i] == string.Empty) {
                continue;
            }

            // remove the "|" and split each line into parts
            string[] vals = info[i].Split('|');
            PopulateVehCommon(vals);
        }
    }
    private static void PopulateVehCommon (string[] vals)
    {
        // Any other vehicle type in column 2 is ignored, so no entry is made for it.
        switch (vals[2].Trim())
        {
            case "FIGHTER":
                AddFighterVehicle(vals);
                break;
            case "CARGO":
                AddCargoVehicle(vals);
                break;
        }
    }

    public static void ReadInDroidFile(string fileName) {
        TextAsset defData = (TextAsset)Resources.Load(fileName);
        PopulateDroidInfoFromData(defData.text, true);
    }

    public static void PopulateDroidInfoFromData(string data, bool ignoreFirstLine) {
        // Each non-empty row is passed to AddDroid without a type check.
        DroidInfo.Clear();

        // Split straight into lines
        string[] info = data.Split('\n');

        int loc = ignoreFirstLine ? 1 : 0;
        for (int i = loc; i < info.Length; i++) {
            if (info[i] == string.Empty) {
                continue;
            }

            // remove the "|" and split each line into parts
            string[] vals = info[i].Split('|');
            AddDroid(vals);
        }
    }

    public static void ReadInProgressionFile(string fileName) {
        TextAsset defData = (TextAsset)Resources.Load(fileName);
        PopulateProgressionInfoFromData(defData.text, true);
    }

    public static void PopulateProgressionInfoFromData(string data, bool ignoreFirstLine) {
        ProgressionInfo.Clear();

        // Split straight into lines
        string[] info = data.Split('\n');

        int loc = ignoreFirstLine ? 1 : 0;
        for (int i = loc; i < info.Length; i++) {
            if (info[i] == string.Empty) {
                continue;
            }

            // remove the "|" and split each line into parts
            string[] vals = info[i].Split('|');
            // Only column 1 is kept, appended in file order; SetPlayerLevel treats these values as
            // ascending XP thresholds.
            ProgressionInfo.Add(int.Parse(vals[1].Trim()));
        }
    }

    public static GemCostList GetGemInfo(int element) {
        // The element number is one-based: element 1 returns GemInfo[0], and element 0 throws
        // ArgumentOutOfRangeException.
        return GemInfo[element - 1];
    }

    public static void ResetCount() {
        // Resets the runtime currentCount on every loaded structure definition, since these shared
        // objects also carry that count.
        for (int i = 0; i < StructureInfo.Count; i++) {
            StructureInfo[i].currentCount = 0;
        }
    }

    public static Structure GetStructureInfo(string key) {
        // A linear search with exact, case-sensitive id matching. The first match wins, so a
        // duplicate id later in the file is never returned, and an unknown id returns null.
        for (int i = 0; i < StructureInfo.Count; i++) {
            if (StructureInfo[i].id == key) {
                return StructureInfo[i];
            }
        }
        return null;
    }

    public static Vehicle GetVehicleInfo(string key) {
        for (int i = 0; i < VehicleInfo.Count; i++) {
            if (VehicleInfo[i].id == key) {
                return VehicleInfo[i];
            }
        }
        return null;
    }

    public static Droid GetDroidInfo(string key) {
        for (int i = 0; i < DroidInfo.Count; i++) {
            if (DroidInfo[i].id == key) {
                return DroidInfo[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each piece type maps to a fixed id string that must equal column 0 of a structure row;
    /// otherwise the lookup returns null.
    /// </summary>
    public static Structure GetStructureInfo(ePieceType type) {
        switch (type) {
            case ePieceType.ARMORY:
                return GetStructureInfo("Armory");
            case ePieceType.BARRACKS:
                return GetStructureInfo("Barracks");
            case ePieceType.BIODOME:
                return GetStructureInfo("BioDome");
            case ePieceType.CENTRALCOMMAND:
                return GetStructureInfo("CentralCommand");
            case ePieceType.COMMUNICATIONTOWER:
                return GetStructureInfo("CommunicationTower");
            case ePieceType.DEPOSITORY:
                return GetStructureInfo("Depository");
            case ePieceType.FACTORY:
                return GetStructureInfo("Factory");
            case ePieceType.FORGE:
                return GetStructureInfo("Forge");
            case ePieceType.GASDEPOT:
                return GetStructureInfo("GasDepot");
            case ePieceType.GASRESERVOIR:
                return GetStructureInfo("GasReservoir");
            case ePieceType.GENERATOR:
                return GetStructureInfo("Generator");
            case ePieceType.HANGAR:
                return GetStructureInfo("Hangar");
            case ePieceType.LABORATORY:
                return GetStructureInfo("Laboratory");
            case ePieceType.REFINERY:
                return GetStructureInfo("Refinery");
            case ePieceType.ROBOTICSPLANT:
                return GetStructureInfo("RoboticsPlant");
            case ePieceType.SOLARPANEL:
                return GetStructureInfo("SolarPanel");
            case ePieceType.SPACEPAD:
                return GetStructureInfo("SpacePad");
            case ePieceType.STOCKPILE:
                return GetStructureInfo("Stockpile");
            default:
                return null;
        }
    }

    /// <summary>
    /// This is the reverse of the switch above, so adding a structure means editing both switches
    /// with matching strings.
    /// </summary>
    public static ePieceType GetTypeFromID(string id) {
        switch (id) {
            case "Armory":
                return ePieceType.ARMORY;
            case "Barracks":
                return ePieceType.BARRACKS;
            case "BioDome":
                return ePieceType.BIODOME;
            case "CentralCommand":
                return ePieceType.CENTRALCOMMAND;
            case "CommunicationTower":
                return ePieceType.COMMUNICATIONTOWER;
            case "Depository":
                return ePieceType.DEPOSITORY;
            case "Factory":
                return ePieceType.FACTORY;
            case "Forge":
                return ePieceType.FORGE;
            case "GasDepot":
                return ePieceType.GASDEPOT;
            case "GasReservoir":
                return ePieceType.GASRESERVOIR;
            case "Generator":
                return ePieceType.GENERATOR;
            case "Hangar":
                return ePieceType.HANGAR;
            case "Laboratory":
                return ePieceType.LABORATORY;
            case "Refinery":
                return ePieceType.REFINERY;
            case "RoboticsPlant":
                return ePieceType.ROBOTICSPLANT;
            case "SolarPanel":
                return ePieceType.SOLARPANEL;
            case "SpacePad":
                return ePieceType.SPACEPAD;
            case "Stockpile":
                return ePieceType.STOCKPILE;
            default:
                return ePieceType.NONE;
        }
    }

    public static void UpdateXP(int amount) {
        // XP is clamped between 0 and the last threshold. With thresholds {0, 100, 250}, xp 200
        // plus 100 becomes 250. An empty ProgressionInfo makes the index -1 throw.
        xp = Mathf.Clamp(xp + amount, 0, ProgressionInfo[ProgressionInfo.Count - 1]);
    }

    public static void SetPlayerLevel() {
        // The level is the index of the first threshold above xp. With {0, 100, 250}, xp 0 gives
        // level 1 and xp 150 gives level 2. A first threshold of 0 keeps the level at 1 or more.
        for (int i = 0; i < ProgressionInfo.Count; i++) {
            if (xp < ProgressionInfo[i]) {
                playerLevel = i;
                return;
            }
        }
        // Reached only when xp is at or above every threshold: with {0, 100, 250}, xp 250 gives
        // level 3, equal to the count.
        playerLevel = ProgressionInfo.Count;
    }

    public static float GetSliderXPValue() {
        // At the top level there is no next threshold to divide by, so the bar returns 0 instead
        // of indexing past the end.
        if (playerLevel >= ProgressionInfo.Count) {
            return 0;
        }
        float upperXp = ProgressionInfo[playerLevel];
        // Indexing playerLevel - 1 needs playerLevel to be at least 1; a level of 0 from
        // SetPlayerLevel would throw here.
        float lowerXp = ProgressionInfo[playerLevel - 1];

        // The result is the fraction of progress between the current and next thresholds. With {0,
        // 100, 250}, level 2 and xp 150, it is (150 - 100) / (250 - 100), about 0.33. Equal
        // adjacent thresholds give infinity or NaN rather than an exception.
        return (xp - lowerXp) / (upperXp - lowerXp);
    }
    // To start match / reset between matches
    public static void ResetMissionInfo() {
        // Only the mission counters and storage values are reset here; xp, playerLevel,
        // DroidsKilled and ReturningVehicles keep their values.
        DropshipReady = false;
        NumDroids = 0;
        ReadyDroids = 0;
        NumHovercrafts = 0;
        ReadyHovercrafts = 0;
        NumGAVs = 0;
        ReadyGAVs = 0;
        NumTanks = 0;
        ReadyTanks = 0;
        NumMechs = 0;
        ReadyMechs = 0;

        RawMetalStorageAvailable = 0;
        RawGasStorageAvailable = 0;
    }

    public static void AddReturningVehicleStats(string vehicleID, bool leftBehind, 
                                                int ammo, int armour, int fuel) {
        // Each call appends a new entry, so the same vehicle id reported twice appears twice in
        // the list.
        ReturningVehicles.Add(new ReturnVehicle(vehicleID, leftBehind, ammo, armour, fuel));
    }
}
