/*
 * Drives enemy spawning for one level through a single scene-wide instance reached via Me. It
 * decides each frame whether to create beetles, mosquitoes, crabs or a giant beetle, where to
 * place them, and when a kill count ends the level or starts another wave. Start scales the
 * per-type limits and kill targets from the saved day count. Update then waits out an initial
 * delay and routes to the surface, hive-survival or boss path according to
 * GameController.Me.gameType. Each spawn adds the new transform to one of ten per-type lists and
 * republishes them to the radar and separation controller, and the Remove methods undo that for a
 * killed enemy and count the kill. Spawning is throttled at once by per-type on-screen caps, a
 * shared weight budget and a randomized NextSpawn time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Lives on a scene object; Awake stores it in the static Me, so the last instance to wake is the
/// one other code reaches, and the static flags and kill counter are reset at that same moment.
/// </summary>
[Serializable]
	public class SpawnEvent : MonoBehaviour
	{
        /// <summary>
        /// Set true once the surface kill target is met, and cleared again one second into
        /// PrepareNextWave; while it is true, Update creates nothing on the surface and boss paths.
        /// </summary>
        public static bool SurfaceCleared = false;
        /// <summary>
        /// Hive counterpart of SurfaceCleared; Update_SpawnHiveSurvival returns early while it is
        /// true, giving the one-second gap between waves.
        /// </summary>
        public static bool HiveCleared = false;

        //Pickups
        public float delay = 3;
        /// <summary>
        /// Minimum (x) and maximum (y) of a float roll that is truncated to the number of surface
        /// pickups; surfaceSpawnNodes must hold at least as many entries as the largest count,
        /// since each pickup takes a node out of the working list.
        /// </summary>
        public Vector2 surfacePickUpRanges;
        /// <summary>
        /// Candidate pickup locations; an empty array makes SpawnSurfacePickups return before
        /// rolling anything.
        /// </summary>
        public Transform[] surfaceSpawnNodes;


        /// <summary>
        /// Base spawn interval in seconds; SetNextSpawn rolls between half and double this value,
        /// so the default of 0 lets the next spawn happen on the very next eligible frame.
        /// </summary>
        public float spawnTime=0;
        /// <summary>
        /// Uniform scale multiplier range applied to every regular enemy after any hive-level
        /// halving; with 0.8 to 1.2 an enemy of scale 1 ends up anywhere from 0.8 to 1.2.
        /// </summary>
        public Vector2 spawnScaleOffsetRange = new Vector2(0.8f,1.2f);

        /// <summary>
        /// Spawn nodes for hive survival; InitializeCountValues and PrepareNextWave copy this array
        /// into m_spawnPoints and size amtSpwn to match it.
        /// </summary>
        public Transform[] infestedSpawnPoints;
        /// <summary>
        /// Working set read by GetBestSpawnPositionHive; amtSpwn holds one spawn counter per
        /// element at the same index, so the two must always have equal length.
        /// </summary>
        private Transform[] m_spawnPoints = null;
        /// <summary>
        /// Fixed position and rotation used for the giant beetle in boss battles.
        /// </summary>
        public Transform bossSpawnPoint;

        //All Enemy Prefabs
        [Header("Enemy Prefabs")]
		public Transform prefab_normalBeetle;
		/// <summary>
		/// Each prefab field is returned by GetEnemyPrefab for its EnemyType; leaving one unset
		/// makes spawns of that type return false, so none of it ever appears.
		/// </summary>
		public Transform prefab_albinoBeetle;
		public Transform prefab_chiefBeetle;
		public Transform prefab_normalMosquito;
		public Transform prefab_albinoMosquito;
		public Transform prefab_chiefMosquito;
		public Transform prefab_normalCrab;
		public Transform prefab_albinoCrab;
		public Transform prefab_chiefCrab;
		public Transform prefab_giantBeetle;

        /// <summary>
        /// On-screen caps enforced while spawning; InitializeCountValues and PrepareNextWave copy
        /// them from either the Hive or the Surface runtime limits depending on game type, and they
        /// are kept out of the inspector.
        /// </summary>
        [HideInInspector]
        public int MaxAllowedBeetle = 0;
        [HideInInspector]
        public int MaxAllowedAlbinoBeetle = 0;
        [HideInInspector]
        public int MaxAllowedChiefBeetle = 0;

        [HideInInspector]
        public int MaxAllowedMosquito = 0;
        [HideInInspector]
        public int MaxAllowedAlbinoMosquito = 0;
        [HideInInspector]
        public int MaxAllowedChiefMosquito = 0;

        [HideInInspector]
        public int MaxAllowedCrab = 0;
        [HideInInspector]
        public int MaxAllowedAlbinoCrab = 0;
        [HideInInspector]
        public int MaxAllowedChiefCrab = 0;

        /// <summary>
        /// Checked only by Update_SpawnBoss; GetPossibleEnemySpawns never offers GIANTBEETLE, so a
        /// nonzero cap here does nothing on the weighted paths.
        /// </summary>
        [HideInInspector]
        public int MaxAllowedGiantBeetle = 0;

        /// <summary>
        /// Layers a spawn raycast must hit for GetBestSpawnPosition to accept the ground point; any
        /// other first hit yields the failure position instead.
        /// </summary>
        [Header("Spawn References")]
        public LayerMask mask;

        /// <summary>
        /// Passed to every surface enemy and the boss through the AssignPathControl message;
        /// enemies spawned at a hive position receive SetToHiveAI instead.
        /// </summary>
        public NewNodeControl NodeControl;

		/// <summary>
		/// Receives the merged per-family enemy lists from UpdateSeparationController by
		/// SendMessage, so it needs methods named UpdateBeetleList, UpdateMosquitoList,
		/// UpdateCrabList and UpdateGiantBeetleList.
		/// </summary>
		public GameObject SeparationControl;


        /// <summary>
        /// Each weight is what one live enemy of that type costs against m_maxEnemyWeight; with the
        /// budget of 2 on day 0 and wave 1, a crab (4), albino crab (3) or chief mosquito (3)
        /// cannot be chosen until the budget grows.
        /// </summary>
        [Header("Enemy Weights")]
		//Enemy weights
		public int beetleEnemyWeight = 1;
		public int albinoBeetleEnemyWeight = 1;
		public int chiefBeetleEnemyWeight = 2;

		public int mosquitoEnemyWeight = 2;
		public int albinoMosquitoEnemyWeight = 2;
		public int chiefMosquitoEnemyWeight = 3;

		public int crabEnemyWeight = 4;
		public int albinoCrabEnemyWeight = 3;
		public int chiefCrabEnemyWeight = 5;

		/// <summary>
		/// Sum of weights of living weighted enemies, raised by UpdateCurrentEnemyWeight and
		/// lowered by the Remove methods, clamped to stay between 0 and m_maxEnemyWeight.
		/// </summary>
		private int m_currentEnemyWeight = 0;
		/// <summary>
		/// Weight budget from CalcMaxEnemyWeight, computed in InitializeCountValues and again at
		/// every new wave; it stays 0 in boss battles, which never consult it.
		/// </summary>
		private int m_maxEnemyWeight = 0;
		/// <summary>
		/// Set when nothing can be chosen while the screen is crowded, and cleared only after the
		/// enemy count falls to a lower threshold, so spawning does not restart after every single
		/// kill.
		/// </summary>
		private bool m_pause_spawn = false;

		/// <summary>
		/// Base kill targets; InitializeCountValues randomizes them through CalcEnemyModifier,
		/// while PrepareNextWave uses the surface one as is and multiplies the hive one by half the
		/// wave number.
		/// </summary>
		[Header("Default Values")]
		public int surfaceKillsRequired = 7;
		public int hiveKillsRequired = 10;

        /// <summary>
        /// Base per-type limits from the inspector; CalcEnemyModifier turns them into the
        /// capitalized runtime limits below, and a base of 0 always keeps that type off.
        /// </summary>
        public int surfaceBeetleLimit = 0;
        public int surfaceAlbinoBeetleLimit = 0;
        public int surfaceChiefBeetleLimit = 0;
        public int surfaceMosquitoLimit = 0;
        public int surfaceAlbinoMosquitoLimit = 0;
        public int surfaceChiefMosquitoLimit = 0;
        public int surfaceCrabLimit = 0;
        public int surfaceAlbinoCrabLimit = 0;
        public int surfaceChiefCrabLimit = 0;
        public int surfaceGiantBeetleLimit = 0;

        public int hiveBeetleLimit = 0;
        public int hiveAlbinoBeetleLimit = 0;
        public int hiveChiefBeetleLimit = 0;
        public int hiveMosquitoLimit = 0;
        public int hiveAlbinoMosquitoLimit = 0;
        public int hiveChiefMosquitoLimit = 0;
        public int hiveCrabLimit = 0;
        public int hiveAlbinoCrabLimit = 0;
        public int hiveChiefCrabLimit = 0;
        public int hiveGiantBeetleLimit = 0;

        /// <summary>
        /// Code overwrites these, except that InitializeCountValues outside boss battles leaves the
        /// two giant beetle entries at their inspector values until PrepareNextWave copies the base
        /// ones in.
        /// </summary>
        [Header("Runtime Values")]
		//these are limits on the total allowed "on screen" at an time
		public int SurfaceBeetleLimit = 0;
		public int SurfaceAlbinoBeetleLimit = 0;
		public int SurfaceChiefBeetleLimit = 0;
		public int SurfaceMosquitoLimit = 0;
		public int SurfaceAlbinoMosquitoLimit = 0;
		public int SurfaceChiefMosquitoLimit = 0;
		public int SurfaceCrabLimit = 0;
		public int SurfaceAlbinoCrabLimit = 0;
		public int SurfaceChiefCrabLimit = 0;
		public int SurfaceGiantBeetleLimit = 0;

		//these are limits on the total allowed "on screen" at an time
		public int HiveBeetleLimit = 0;
		public int HiveAlbinoBeetleLimit = 0;
		public int HiveChiefBeetleLimit = 0;
		public int HiveMosquitoLimit = 0;
		public int HiveAlbinoMosquitoLimit = 0;
		public int HiveChiefMosquitoLimit = 0;
		public int HiveCrabLimit = 0;
		public int HiveAlbinoCrabLimit = 0;
		public int HiveChiefCrabLimit = 0;
		public int HiveGiantBeetleLimit = 0;

		public HiveInfo[] Hives; //the total number of enemies at a hive level (can be changed by difficulty setting)
        /// <summary>
        /// When set, InitializeCountValues and PrepareNextWave split the hive kill target across
        /// its triggers; when null, the Hives array gets a fixed count per hive instead.
        /// </summary>
        public HiveInfo hive; //new system is loaded from prefab

        /// <summary>
        /// Triggers that have reported in through HiveTriggerActivated; HiveSpawner polls them and
        /// drops each one once its spawn count reaches zero.
        /// </summary>
        List<HiveSpawnTrigger> ActiveHiveSpawners = new List<HiveSpawnTrigger>();


		//Internal calculation values used for timing and spawning
		private float NextSpawn=0;
		/// <summary>
		/// Enemies created since the last wave reset; compared with the kill targets to stop
		/// spawning, and appended to each spawned object's name.
		/// </summary>
		private int AmountSpawned=0;
		/// <summary>
		/// Per spawn point count of hive spawns, used to spread spawns over the nearest nodes;
		/// reallocated to all zeros whenever m_spawnPoints is assigned.
		/// </summary>
		int[] amtSpwn;

        /// <summary>
        /// Time.time taken in Start; Update creates nothing until delay seconds have passed since
        /// this moment.
        /// </summary>
        private float m_DelayStartTime;

		//Enemy list containers for Custom AI
		public List<Transform> EnemyListBeetle;
		/// <summary>
		/// These ten lists hold the live enemies of each type; they are what the caps,
		/// CurrentEnemyCount, radar and separation updates read, and DestroyEnemies empties them.
		/// </summary>
		public List<Transform> EnemyListAlbinoBeetle;
		public List<Transform> EnemyListChiefBeetle;
		public List<Transform> EnemyListCrab;
		public List<Transform> EnemyListAlbinoCrab;
		public List<Transform> EnemyListChiefCrab;
		public List<Transform> EnemyListMosquito;
		public List<Transform> EnemyListAlbinoMosquito;
		public List<Transform> EnemyListChiefMosquito;
		public List<Transform> EnemyListGiantBeetle;


		/// <summary>
		/// Scene-wide instance assigned in Awake.
		/// </summary>
		public static SpawnEvent Me;
		/// <summary>
		/// Static kill total reset in Awake and raised by every Remove method; it is not cleared
		/// between waves.
		/// </summary>
		public static int EnemiesKilled=0;
		/// <summary>
		/// Kill target for the active mode, published for other code; set in InitializeCountValues
		/// outside boss battles and again in PrepareNextWave.
		/// </summary>
		public static int AmountNeedKilled = 0;

        //Day count
        private int m_DaysSurvived = 0;

        //Survival variables
        private int m_surfaceKillsRequired;
        /// <summary>
        /// Reaching this in UpdateHiveCount ends the hive or starts the next wave, and
        /// Update_SpawnHiveSurvival stops creating enemies once AmountSpawned reaches it.
        /// </summary>
        private int m_hiveKillsRequired;

        /// <summary>
        /// Per-wave kill counters, reset in Awake and at the start of PrepareNextWave.
        /// </summary>
        private int m_surfaceEnemiesKilled = 0;
        private int m_hiveEnemiesKilled = 0;

        List<Transform> m_HivedropList = new List<Transform>();
        /// <summary>
        /// Working copy of the pickup nodes; SpawnSurfacePickups removes each node it uses, so no
        /// two pickups from one call share a node.
        /// </summary>
        List<Transform> m_SurfacedropList = new List<Transform>();

        /// <summary>
        /// Seeds m_DaysSurvived in Awake, but InitializeCountValues then replaces it with the saved
        /// MissionSuccess value.
        /// </summary>
        public int testAmount = 0;
        /// <summary>
        /// Pickup prefabs: PlayerO2 or Ammo in hive levels and Fuel or Ammo elsewhere, each pair
        /// chosen on a coin flip.
        /// </summary>
        public Transform PlayerO2;
        public Transform Ammo;
        public Transform Fuel;
        public Transform Bomb;

        int m_HiveDropsSpawnAmount = 0;

        /// <summary>
        /// Runs before Start: resets the static flags and counters, publishes Me, and creates the
        /// enemy and drop lists so Start and the spawn methods find them ready.
        /// </summary>
        public void Awake()
        {
            SurfaceCleared = false;
            HiveCleared = false;
            Me = this;
            m_DaysSurvived = testAmount;

            EnemiesKilled = 0;
            m_surfaceEnemiesKilled = 0;
            m_hiveEnemiesKilled = 0;
            // Wave numbering starts at 1 here, which CalcMaxEnemyWeight turns into no wave bonus.
            m_WaveCount = 1;
            NextSpawn = 0;

            EnemyListBeetle = new List<Transform>();
            EnemyListAlbinoBeetle = new List<Transform>();
            EnemyListChiefBeetle = new List<Transform>();
            EnemyListMosquito = new List<Transform>();
            EnemyListAlbinoMosquito = new List<Transform>();
            EnemyListChiefMosquito = new List<Transform>();
            EnemyListCrab = new List<Transform>();
            EnemyListAlbinoCrab = new List<Transform>();
            EnemyListChiefCrab = new List<Transform>();
            EnemyListGiantBeetle = new List<Transform>();

            m_HivedropList = new List<Transform>();
            m_SurfacedropList = new List<Transform>();
        }

        /// <summary>
        /// Drops a random number of pickups on distinct random surface nodes; it runs two seconds
        /// after Start through Invoke, on EnterHive, and at the end of PrepareNextWave.
        /// </summary>
        public virtual void SpawnSurfacePickups()
        {
            int mode = (int)GUIControllerGarage.ELevelDifficulty;

            if (surfaceSpawnNodes.Length == 0)
                return;

            // The float roll is truncated toward zero, so a range of (2, 5) yields 2, 3 or 4, and
            // 5 only when Random.Range returns the upper bound exactly.
            int AmountPickups = (int)UnityEngine.Random.Range(surfacePickUpRanges.x, surfacePickUpRanges.y);

            //Add all spawn points to drop list
            m_SurfacedropList.Clear();
            // Refilled from the full node array on each call, since earlier calls removed nodes
            // from it.
            for (int i = 0; i < surfaceSpawnNodes.Length; ++i)
                m_SurfacedropList.Add(surfaceSpawnNodes[i]);

            for (int i = 0; i < AmountPickups; ++i)
            {
                // Random index over the remaining nodes; removing the chosen one just below keeps
                // each pickup on a different node.
                int index = UnityEngine.Random.Range(0, m_SurfacedropList.Count);
                Transform spawnpoint = m_SurfacedropList[index];

                m_SurfacedropList.RemoveAt(index);

                // LevelManager.HiveLevel is read per pickup, so the pickup type follows the level
                // state at the moment of the call.
                if (LevelManager.HiveLevel)
                {
                    if (UnityEngine.Random.value < 0.5f)
                        Instantiate(PlayerO2, spawnpoint.position, spawnpoint.rotation);
                    else
                        Instantiate(Ammo, spawnpoint.position, spawnpoint.rotation);
                }
                else
                {
                    if (UnityEngine.Random.value < 0.5f)
                        Instantiate(Fuel, spawnpoint.position, spawnpoint.rotation);
                    else
                        Instantiate(Ammo, spawnpoint.position, spawnpoint.rotation);
                }
            }
        }

        /// <summary>
        /// Limits and kill targets are computed first, then the delay clock that Update waits on is
        /// started.
        /// </summary>
        public virtual void Start()
        {
            InitializeCountValues();

            m_DelayStartTime = Time.time;
      
        }

        /// <summary>
        /// Scales a base count upward with the days survived: temp = 1.5 × days + value, and the
        /// result is the floor of a random float in [temp/2, temp + 2/temp]. Input of 0 or less
        /// returns 0, so a zero limit keeps that type disabled whatever the day count.
        /// </summary>
        public virtual int CalcEnemyModifier(int value)
        {
          
            if (value <= 0)
                return 0;

            float temp = 1.5f * m_DaysSurvived + value;


            // Example: days 2 and value 7 give temp 10 and a roll in [5, 10.2]; flooring yields 5
            // to 10, with 10 coming only from the narrow 10 to 10.2 band.
            float kills = UnityEngine.Random.Range(temp/2, (temp + (2/temp)));

            int ret = Mathf.FloorToInt(kills);


            return ret;
        }

        /// <summary>
        /// Weight budget = clamp(days + 2, 1, 12) + clamp(wave − 1, 0, 5), so it is at most 17; day
        /// 0 on wave 1 gives 2, and day 3 on wave 4 gives 5 + 3 = 8.
        /// </summary>
        public virtual int CalcMaxEnemyWeight(int wave)
        {
            int a = Mathf.Clamp(m_DaysSurvived + 2, 1, 12);
            int b = Mathf.Clamp(wave - 1, 0, 5);
           
            return a + b;
        }

		/// <summary>
		/// Reads the saved day count, then either sets up the one-boss battle or scales every base
		/// limit and kill target through CalcEnemyModifier and copies the Hive or Surface set into
		/// the active caps. Both branches point m_spawnPoints at the infested nodes and schedule
		/// pickups two seconds later.
		/// </summary>
		public virtual void InitializeCountValues()
		{
            // PlayerPrefs.GetInt returns 0 for a missing key, which gives the smallest limits and
            // weight budget.
            m_DaysSurvived = PlayerPrefs.GetInt("MissionSuccess");

          
            // Boss battles skip all scaling: one kill ends them, only the giant beetle has a
            // nonzero cap, and the weight budget is left at 0 because the boss path never checks
            // it.
            if (GameController.Me.gameType == MissionType.BossBattleGiantBeetle)
            {
                m_surfaceKillsRequired = 1;

                SurfaceGiantBeetleLimit = 1;

                SurfaceBeetleLimit = 0;
                SurfaceAlbinoBeetleLimit = 0;
                SurfaceChiefBeetleLimit = 0;

                SurfaceMosquitoLimit = 0;
                SurfaceAlbinoMosquitoLimit = 0;
                SurfaceChiefMosquitoLimit = 0;

                SurfaceCrabLimit = 0;
                SurfaceAlbinoCrabLimit = 0;
                SurfaceChiefCrabLimit = 0;


                MaxAllowedBeetle = 0;
                MaxAllowedAlbinoBeetle = 0;
                MaxAllowedChiefBeetle = 0;

                MaxAllowedMosquito = 0;
                MaxAllowedAlbinoMosquito = 0;
                MaxAllowedChiefMosquito = 0;

                MaxAllowedCrab = 0;
                MaxAllowedAlbinoCrab = 0;
                MaxAllowedChiefCrab = 0;


                MaxAllowedGiantBeetle = 1;


                // amtSpwn must match m_spawnPoints in length, because GetBestSpawnPositionHive
                // indexes both with the same index.
                m_spawnPoints = infestedSpawnPoints;
                amtSpwn = new int[m_spawnPoints.Length];

                // Invoke works by method name, so renaming SpawnSurfacePickups would stop this
                // delayed drop.
                Invoke("SpawnSurfacePickups", 2);
                }
            else
            {


                // Kill targets and each limit are rolled independently, so every call can land
                // anywhere in its own range.
                m_surfaceKillsRequired = CalcEnemyModifier(surfaceKillsRequired);
                m_hiveKillsRequired = CalcEnemyModifier(hiveKillsRequired);

                // m_WaveCount is 1 here after Awake, giving no wave bonus to the budget.
                m_maxEnemyWeight = CalcMaxEnemyWeight(m_WaveCount);

                SurfaceBeetleLimit = CalcEnemyModifier(surfaceBeetleLimit);
                SurfaceAlbinoBeetleLimit = CalcEnemyModifier(surfaceAlbinoBeetleLimit);
                SurfaceChiefBeetleLimit = CalcEnemyModifier(surfaceChiefBeetleLimit);

                SurfaceMosquitoLimit = CalcEnemyModifier(surfaceMosquitoLimit);
                SurfaceAlbinoMosquitoLimit = CalcEnemyModifier(surfaceAlbinoMosquitoLimit);
                SurfaceChiefMosquitoLimit = CalcEnemyModifier(surfaceChiefMosquitoLimit);

                SurfaceCrabLimit = CalcEnemyModifier(surfaceCrabLimit);
                SurfaceAlbinoCrabLimit = CalcEnemyModifier(surfaceAlbinoCrabLimit);
                SurfaceChiefCrabLimit = CalcEnemyModifier(surfaceChiefCrabLimit);

                HiveBeetleLimit = CalcEnemyModifier(hiveBeetleLimit);
                HiveAlbinoBeetleLimit = CalcEnemyModifier(hiveAlbinoBeetleLimit);
                HiveChiefBeetleLimit = CalcEnemyModifier(hiveChiefBeetleLimit);

                HiveMosquitoLimit = CalcEnemyModifier(hiveMosquitoLimit);
                HiveAlbinoMosquitoLimit = CalcEnemyModifier(hiveAlbinoMosquitoLimit);
                HiveChiefMosquitoLimit = CalcEnemyModifier(hiveChiefMosquitoLimit);

                HiveCrabLimit = CalcEnemyModifier(hiveCrabLimit);
                HiveAlbinoCrabLimit = CalcEnemyModifier(hiveAlbinoCrabLimit);
                HiveChiefCrabLimit = CalcEnemyModifier(hiveChiefCrabLimit);


                //spawn counts and hives are based on hive levels
                if (hive != null)
                    SetSpawnCount(m_hiveKillsRequired);
                else
                {
                    //We have a full hive level, check for each hive's modifier
                    for (int i = 0; i < Hives.Length; ++i)
                    {
                        // Only hives that have spawn triggers get counts, and each receives a
                        // fixed total of 8 rather than the rolled hive target.
                        if (Hives[i] != null && Hives[i].spawnTriggers != null && Hives[i].spawnTriggers.Length > 0)
                            SetSpawnCounts(i, 8);
                    }
                }


                //Setup the enemy limits
                if (GameController.Me.gameType == MissionType.SurvivalHive || GameController.Me.gameType == MissionType.SurvivalDynamicHive)
                {
                    // Hive survival modes cap on the Hive limits and publish the hive target;
                    // every other mode uses the Surface set.
                    MaxAllowedBeetle = HiveBeetleLimit;
                    MaxAllowedAlbinoBeetle = HiveAlbinoBeetleLimit;
                    MaxAllowedChiefBeetle = HiveChiefBeetleLimit;

                    MaxAllowedMosquito = HiveMosquitoLimit;
                    MaxAllowedAlbinoMosquito = HiveAlbinoMosquitoLimit;
                    MaxAllowedChiefMosquito = HiveChiefMosquitoLimit;

                    MaxAllowedCrab = HiveCrabLimit;
                    MaxAllowedAlbinoCrab = HiveAlbinoCrabLimit;
                    MaxAllowedChiefCrab = HiveChiefCrabLimit;

                    MaxAllowedGiantBeetle = HiveGiantBeetleLimit;

                    AmountNeedKilled = m_hiveKillsRequired;
                }
                else
                {
                    MaxAllowedBeetle = SurfaceBeetleLimit;
                    MaxAllowedAlbinoBeetle = SurfaceAlbinoBeetleLimit;
                    MaxAllowedChiefBeetle = SurfaceChiefBeetleLimit;

                    MaxAllowedMosquito = SurfaceMosquitoLimit;
                    MaxAllowedAlbinoMosquito = SurfaceAlbinoMosquitoLimit;
                    MaxAllowedChiefMosquito = SurfaceChiefMosquitoLimit;

                    MaxAllowedCrab = SurfaceCrabLimit;
                    MaxAllowedAlbinoCrab = SurfaceAlbinoCrabLimit;
                    MaxAllowedChiefCrab = SurfaceChiefCrabLimit;

                    MaxAllowedGiantBeetle = SurfaceGiantBeetleLimit;

                    AmountNeedKilled = m_surfaceKillsRequired;
                }

               

                // Same node setup as the boss branch, with amtSpwn zeroed for the new array.
                m_spawnPoints = infestedSpawnPoints;
                amtSpwn = new int[m_spawnPoints.Length];

                Invoke("SpawnSurfacePickups", 2);

            }
		}

		//sets the total spawning count for all hives
		public virtual void SetSpawnCounts(int hiveIdx, int total)
		{
			// Splits total across the hive's triggers: every trigger but the last gets total ×
			// percentageOfOverall truncated, and the last takes what remains, so the parts add up
			// to total. Example: total 8 with shares 0.3, 0.3 and 0.4 gives 2, 2 and 4. If the
			// earlier shares add up to more than 1, the last trigger's remainder comes out
			// negative.
			int runningTotal = total; 
			
			// Both components hold the total; SendEnemyCountToGUI sums the x components across
			// Hives.
			Hives[hiveIdx].infestedCount = new Vector2(total,total);


            int amntPer = 0;

			for(int i = 0; i<Hives[hiveIdx].spawnTriggers.Length; i++)
			{
				if(i != Hives[hiveIdx].spawnTriggers.Length-1)
				{
					amntPer = (int)(total * Hives[hiveIdx].spawnTriggers[i].percentageOfOverall);
					runningTotal-=amntPer;
				}else
					amntPer = runningTotal;
				
				Hives[hiveIdx].spawnTriggers[i].SetSpawnCount(amntPer);
			}
		}
		
		//sets the total spawning count for the new hive setup
		public virtual void SetSpawnCount(int requiredKills)
		{
        
            // Same remainder split as SetSpawnCounts, applied to the single hive with the rolled
            // hive kill target.
            int runningTotal = requiredKills;
			
			hive.infestedCount = new Vector2(requiredKills,requiredKills);

            int amntPer = 0;

			for(int i = 0; i<hive.spawnTriggers.Length; i++)
			{
				if(i != hive.spawnTriggers.Length-1)
				{
					amntPer = (int)(requiredKills * hive.spawnTriggers[i].percentageOfOverall);
					runningTotal-=amntPer;
				}else
					amntPer = runningTotal;
				
				hive.spawnTriggers[i].SetSpawnCount(amntPer);
			}
		}

		/// <summary>
		/// Schedules the next spawn a random delay of half to double spawnTime from now; with
		/// spawnTime 4 the gap is 2 to 8 seconds. Every Remove method also calls this, so a kill
		/// pushes the next spawn back.
		/// </summary>
		public virtual void SetNextSpawn() { NextSpawn = Time.time + UnityEngine.Random.Range(spawnTime * 0.5f, spawnTime * 2); }

		//called from game controller to notify us we entered a hive from the surface
		public virtual void EnterHive()
		{
			// Surface enemies are removed before pickups are dropped, and those pickups take their
			// type from LevelManager.HiveLevel at this moment.
			DestroyEnemies();
            SpawnSurfacePickups();
		}

		//called from game controller to notify us we exited a hive back up to the surface
		public virtual void ExitHive()
		{

		}

		//called when we pause the game
		public virtual void StopEnemies()
		{
			// Each tracked enemy gets Stop by SendMessage; the lists are untouched, so these
			// enemies still count against the caps.
			for(int x=0; x<EnemyListBeetle.Count; x++) { EnemyListBeetle[x].gameObject.SendMessage("Stop");	}
			for(int x=0; x<EnemyListAlbinoBeetle.Count; x++) {	EnemyListAlbinoBeetle[x].gameObject.SendMessage("Stop"); }
			for(int x=0; x<EnemyListChiefBeetle.Count; x++) {EnemyListChiefBeetle[x].gameObject.SendMessage("Stop");}
			
			for(int x=0; x<EnemyListMosquito.Count; x++) {EnemyListMosquito[x].gameObject.SendMessage("Stop");}
			for(int x=0; x<EnemyListAlbinoMosquito.Count; x++) {EnemyListAlbinoMosquito[x].gameObject.SendMessage("Stop"); }
			for(int x=0; x<EnemyListChiefMosquito.Count; x++) {EnemyListChiefMosquito[x].gameObject.SendMessage("Stop");}
			
			for(int x=0; x<EnemyListCrab.Count; x++) {EnemyListCrab[x].gameObject.SendMessage("Stop");}
			for(int x=0; x<EnemyListAlbinoCrab.Count; x++) {EnemyListAlbinoCrab[x].gameObject.SendMessage("Stop");}
			for(int x=0; x<EnemyListChiefCrab.Count; x++) {EnemyListChiefCrab[x].gameObject.SendMessage("Stop");}

			for(int x=0; x<EnemyListGiantBeetle.Count; x++) {EnemyListGiantBeetle[x].gameObject.SendMessage("Stop");}
		}

		//called when we leave a level to return back to the hanger
		public virtual void DestroyEnemies()
		{
			// Every tracked enemy gets ManualRemove first, then all ten lists are emptied here;
			// the kill counters and weight are not changed by this method.
			for(int x=0; x<EnemyListBeetle.Count; x++) { EnemyListBeetle[x].gameObject.SendMessage("ManualRemove");	}
			for(int x=0; x<EnemyListAlbinoBeetle.Count; x++) {	EnemyListAlbinoBeetle[x].gameObject.SendMessage("ManualRemove"); }
			for(int x=0; x<EnemyListChiefBeetle.Count; x++) {EnemyListChiefBeetle[x].gameObject.SendMessage("ManualRemove");}
			
			for(int x=0; x<EnemyListMosquito.Count; x++) {EnemyListMosquito[x].gameObject.SendMessage("ManualRemove");}
			for(int x=0; x<EnemyListAlbinoMosquito.Count; x++) {EnemyListAlbinoMosquito[x].gameObject.SendMessage("ManualRemove"); }
			for(int x=0; x<EnemyListChiefMosquito.Count; x++) {EnemyListChiefMosquito[x].gameObject.SendMessage("ManualRemove");}
			
			for(int x=0; x<EnemyListCrab.Count; x++) {EnemyListCrab[x].gameObject.SendMessage("ManualRemove");}
			for(int x=0; x<EnemyListAlbinoCrab.Count; x++) {EnemyListAlbinoCrab[x].gameObject.SendMessage("ManualRemove");}
			for(int x=0; x<EnemyListChiefCrab.Count; x++) {EnemyListChiefCrab[x].gameObject.SendMessage("ManualRemove");}

			for(int x=0; x<EnemyListGiantBeetle.Count; x++) {EnemyListGiantBeetle[x].gameObject.SendMessage("ManualRemove");}
			
			EnemyListBeetle.Clear();
			EnemyListAlbinoBeetle.Clear();
			EnemyListChiefBeetle.Clear();

			EnemyListMosquito.Clear();
			EnemyListAlbinoMosquito.Clear();
			EnemyListChiefMosquito.Clear();
			
			EnemyListCrab.Clear();
			EnemyListAlbinoCrab.Clear();
			EnemyListChiefCrab.Clear();

			EnemyListGiantBeetle.Clear();
			
			// Publishing the now-empty lists clears the radar, and ALL refreshes every separation
			// family.
			UpdateRadarEnemyList();
			UpdateSeparationController(EnemyType.ALL);
		}

        /// <summary>
        /// Registers a trigger for HiveSpawner; there is no duplicate check, so a trigger added
        /// twice is polled twice per frame.
        /// </summary>
        public virtual void HiveTriggerActivated(HiveSpawnTrigger triggerInfo)
		{
			ActiveHiveSpawners.Add(triggerInfo);		
		}

		/// <summary>
		/// Polls each active trigger once per frame. When a trigger's own timer has passed, it
		/// tries a beetle first if the normal beetle list is under MaxAllowedBeetle, and otherwise
		/// a crab if the crab list is under MaxAllowedCrab, spawning at the transform the trigger
		/// returns. Runs each frame in hive survival modes alongside Update_SpawnHiveSurvival, but
		/// does not use NextSpawn or the weight budget.
		/// </summary>
		public virtual void HiveSpawner()
		{
			//we need to spawn an enemy
			//check if an enemy spawner is currently active
			Transform tempT = null;

			for(int i = 0; i < ActiveHiveSpawners.Count; i++ )
			{
				//check if the current hive spawner is ready to spawn another enemy
				if(Time.time > ActiveHiveSpawners[i].GetNextSpawnTime())
				{
					//check if we haven't reached our max on screen for beetles
					if(EnemyListBeetle.Count < MaxAllowedBeetle)
					{
						//try to spawn a beetle
						tempT = ActiveHiveSpawners[i].TrySpawnBeetle();

						//ok, we are ready to spawn a beetle
						if(tempT != null)
						{
							// AmountSpawned is raised before SpawnEnemy here, so the name suffix
							// carries the count including this spawn; PickRandomBeetle re-rolls
							// the beetle type, and only the normal beetle list was compared
							// against the cap above.
							AmountSpawned++;
							SpawnEnemy(PickRandomBeetle(), tempT.position);
							// Each trigger keeps its own timer, separate from NextSpawn.
							ActiveHiveSpawners[i].SetNextSpawnTime(spawnTime);

							if(ActiveHiveSpawners[i].GetSpawnCount()<= 0)
							{
								// Removing at i and stepping i back keeps the loop from skipping
								// the trigger that slides into slot i; continue then advances to
								// it.
								ActiveHiveSpawners.RemoveAt(i);
								i--;
							}
							// At most one enemy is created per trigger per frame.
							continue;
						}
					}

					//check if we haven't reached our max on screen crabs
					if(EnemyListCrab.Count < MaxAllowedCrab)
					{
						//try to spawn a crab
						tempT = ActiveHiveSpawners[i].TrySpawnCrab();

						//ok, we are ready to spawn a crab
						if(tempT != null)
						{
							AmountSpawned++;
							// PickRandomCrab yields CRAB_NORMAL on either branch.
							SpawnEnemy(PickRandomCrab(), tempT.position);
							ActiveHiveSpawners[i].SetNextSpawnTime(spawnTime);

							if(ActiveHiveSpawners[i].GetSpawnCount()<= 0)
							{
								ActiveHiveSpawners.RemoveAt(i);
								i--;
							}
							continue;
						}
					}

				}
			
			}

		}


		//wait until the delay time has elapsed, then start spawning
        public virtual void Update()
        {
            // Nothing is created until delay seconds after Start. Hive survival runs both the
            // weighted spawner and the trigger spawner each frame; other modes stop once the
            // surface is cleared or AmountSpawned reaches the surface kill target, then send
            // battle and refuel missions to the surface spawner and boss battles to the boss
            // spawner.
            if (Time.time >= m_DelayStartTime + delay) //allow for initial delay before we start our updates
            {
                //are we in a survival level
                if (GameController.Me.gameType == MissionType.SurvivalHive || GameController.Me.gameType == MissionType.SurvivalDynamicHive)
                {
                    // These two spawners share the MaxAllowed caps and AmountSpawned but keep
                    // separate timers.
                    Update_SpawnHiveSurvival();
                    HiveSpawner();
                }
                else
                {
                    //if the surface is already cleared, or we have spawned our minimum required enemies
                    //then we are finished spawning enemies for this level
                    if (SurfaceCleared || AmountSpawned >= m_surfaceKillsRequired)
                        return;

                    //Spawn enemies at play speed for battle or refuling
                    if (GameController.Me.gameType == MissionType.BattleSurface || GameController.Me.gameType == MissionType.RefuelNormal)
                        Update_SpawnSurfaceEnemy();
                    else if (GameController.Me.gameType == MissionType.BossBattleGiantBeetle)
                        Update_SpawnBoss();

                }
            }
        }

		//This is where we decide if we need to spawn something on the surface
        public virtual void Update_SpawnSurfaceEnemy()
        {
            //based on last time we spawned, do we need to spawn something new
            if (Time.time >= NextSpawn)
            {
                //pause the spawner if we are already at max enemies on screen
                if (m_pause_spawn)
                {
                    // The resume threshold is lower than the pause threshold of 4 below, so once
                    // paused the spawner waits until at most 2 enemies remain.
                    if (CurrentEnemyCount() <= 2)
                        m_pause_spawn = false;
                    else
                    {
                        // Rechecks every 0.4 seconds instead of every frame while paused.
                        NextSpawn = (Time.time + .4f); //wait a bit and check if our enemy count has dropped
                        return;
                    }
                }

                // Types still under their own cap whose weight fits the remaining budget.
                List<EnemyType> ChoosableSpawns = GetPossibleEnemySpawns(); //get me a list of choosable spawns

                if (ChoosableSpawns.Count <= 0)
                {
                    // Only a crowd of 4 or more sets the pause; with fewer, the next frame simply
                    // tries again.
                    if (CurrentEnemyCount() >= 4)
                        m_pause_spawn = true;
                }
                else
                {
                    int spawnChoice = UnityEngine.Random.Range(0, ChoosableSpawns.Count);
                    // The spawn fails when no ground is found under the roll or the prefab is
                    // missing; AmountSpawned, the timer and the weight then stay unchanged, so the
                    // next frame retries with a fresh roll.
                    if (SpawnEnemy(ChoosableSpawns[spawnChoice]))
                    {
                        // Raised after SpawnEnemy returns, so the name suffix added inside carries
                        // the count before this spawn.
                        AmountSpawned++;

                        SetNextSpawn();



                        // Weight is charged only after a successful spawn, using the same type
                        // that was picked.
                        UpdateCurrentEnemyWeight(ChoosableSpawns[spawnChoice]);
                    }
                }
            }
        }

        /// <summary>
        /// Boss path: creates a giant beetle at the fixed boss point while fewer than
        /// MaxAllowedGiantBeetle are alive; with a boss kill target of 1, Update stops calling this
        /// after the first spawn.
        /// </summary>
        public virtual void Update_SpawnBoss()
        {
            // With NextSpawn still 0 at start, the first boss appears on the first frame after the
            // delay.
            if (Time.time <= NextSpawn)
                return;

            if (EnemyListGiantBeetle.Count >= MaxAllowedGiantBeetle)
                return;

            AmountSpawned++;
            SetNextSpawn();
            SpawnBoss();
        }

		//this is where we spawn enemies for hiveSurvival
        public virtual void Update_SpawnHiveSurvival()
        {
            //stop if we reached our limit
            if (HiveCleared || AmountSpawned >= m_hiveKillsRequired)
                return;

            //based on last time we spawned, do we need to spawn something new
            if (Time.time < NextSpawn)
                return;

            //pause the spawner if we are already at max enemies on screen
            if (m_pause_spawn)
            {
                // Hive thresholds are tighter than the surface ones: pause at 3 or more enemies,
                // resume at 1 or fewer.
                if (CurrentEnemyCount() <= 1)
                    m_pause_spawn = false;
                else
                {
                    // Same 0.4-second recheck as the surface path.
                    NextSpawn = (Time.time + .4f); //wait a bit and check if our enemy count has changed
                    return;
                }
            }

            List<EnemyType> ChoosableSpawns = GetPossibleEnemySpawns(); //get me a list of choosable spawns

            if (ChoosableSpawns.Count <= 0)
            {
                if (CurrentEnemyCount() >= 3)
                    m_pause_spawn = true;
            }
            else
            {
                int spawnChoice = UnityEngine.Random.Range(0, ChoosableSpawns.Count);

                // Chooses among the three spawn points nearest the player ship.
                Vector3 SpawnPosition = GetBestSpawnPositionHive(ChoosableSpawns[spawnChoice]);

                // Vector3.zero marks a crab rolled for a node not tagged CrabSpawn; returning here
                // leaves NextSpawn untouched, so another roll happens next frame. A spawn node
                // placed exactly at the world origin is treated the same way.
                if (SpawnPosition == Vector3.zero)
                    return;

                if (SpawnEnemy(ChoosableSpawns[spawnChoice], SpawnPosition))
                {
                    // AmountSpawned and the timer move only after SpawnEnemy succeeds.
                    AmountSpawned++;
                    SetNextSpawn();

                    // Enemies created by HiveSpawner do not pass through here, so they add no
                    // weight, while their removal still subtracts it, floored at 0.
                    UpdateCurrentEnemyWeight(ChoosableSpawns[spawnChoice]);
                }
            }
        }

		//We use enum types to identify each enemy for custom AI purposes
		//If we have any live enemies of a certain type, and we haven't reached our on screen limit for that type
		//we add it to the possible list of spawns
		public virtual List<EnemyType> GetPossibleEnemySpawns()
		{
			// A type qualifies when its own list is below its cap and its weight fits the
			// remaining budget. Example: budget 3 with weight 2 in use leaves only weight-1 types,
			// which by default are normal and albino beetles. GIANTBEETLE is never offered.
			List<EnemyType> choosableSpawns = new List<EnemyType>();

			if(EnemyListBeetle.Count < MaxAllowedBeetle && m_currentEnemyWeight + beetleEnemyWeight <= m_maxEnemyWeight)
				choosableSpawns.Add(EnemyType.BEETLE_NORMAL);

			if(EnemyListAlbinoBeetle.Count < MaxAllowedAlbinoBeetle && m_currentEnemyWeight + albinoBeetleEnemyWeight <= m_maxEnemyWeight)
				choosableSpawns.Add(EnemyType.BEETLE_ALBINO);

			if(EnemyListChiefBeetle.Count < MaxAllowedChiefBeetle && m_currentEnemyWeight + chiefBeetleEnemyWeight <= m_maxEnemyWeight)
				choosableSpawns.Add(EnemyType.BEETLE_CHIEF);

			if(EnemyListMosquito.Count < MaxAllowedMosquito && m_currentEnemyWeight + mosquitoEnemyWeight <= m_maxEnemyWeight)
				choosableSpawns.Add(EnemyType.MOSQUITO_NORMAL);

			if(EnemyListAlbinoMosquito.Count < MaxAllowedAlbinoMosquito && m_currentEnemyWeight + albinoMosquitoEnemyWeight <= m_maxEnemyWeight)
				choosableSpawns.Add(EnemyType.MOSQUITO_ALBINO);

			if(EnemyListChiefMosquito.Count < MaxAllowedChiefMosquito && m_currentEnemyWeight + chiefMosquitoEnemyWeight <= m_maxEnemyWeight)
				choosableSpawns.Add(EnemyType.MOSQUITO_CHIEF);

			if(EnemyListCrab.Count < MaxAllowedCrab && m_currentEnemyWeight + crabEnemyWeight <= m_maxEnemyWeight)
				choosableSpawns.Add(EnemyType.CRAB_NORMAL);

			if(EnemyListAlbinoCrab.Count < MaxAllowedAlbinoCrab && m_currentEnemyWeight + albinoCrabEnemyWeight <= m_maxEnemyWeight)
				choosableSpawns.Add(EnemyType.CRAB_ALBINO);

			if(EnemyListChiefCrab.Count < MaxAllowedChiefCrab && m_currentEnemyWeight + chiefCrabEnemyWeight <= m_maxEnemyWeight)
				choosableSpawns.Add(EnemyType.CRAB_CHIEF);

			return choosableSpawns;
		}

		//when we spawn a new enemy, update current enemy weight by adding the new enemy weight
		public virtual void UpdateCurrentEnemyWeight(EnemyType newMonster)
		{
			// Adds the type's weight, capped at m_maxEnemyWeight; GIANTBEETLE and every other
			// unlisted type fall to default and change nothing.
			switch ( newMonster ) {
				case EnemyType.BEETLE_NORMAL:
				m_currentEnemyWeight = Mathf.Min( m_currentEnemyWeight + beetleEnemyWeight, m_maxEnemyWeight );
				break;
				case EnemyType.BEETLE_ALBINO:
				m_currentEnemyWeight = Mathf.Min( m_currentEnemyWeight + albinoBeetleEnemyWeight, m_maxEnemyWeight );
				break;
				case EnemyType.BEETLE_CHIEF:
				m_currentEnemyWeight = Mathf.Min( m_currentEnemyWeight + chiefBeetleEnemyWeight, m_maxEnemyWeight );
				break;
				case EnemyType.MOSQUITO_NORMAL:
				m_currentEnemyWeight = Mathf.Min( m_currentEnemyWeight + mosquitoEnemyWeight, m_maxEnemyWeight );
				break;
				case EnemyType.MOSQUITO_ALBINO:
				m_currentEnemyWeight = Mathf.Min( m_currentEnemyWeight + albinoMosquitoEnemyWeight, m_maxEnemyWeight );
				break;
				case EnemyType.MOSQUITO_CHIEF:
				m_currentEnemyWeight = Mathf.Min( m_currentEnemyWeight + chiefMosquitoEnemyWeight, m_maxEnemyWeight );
				break;
				case EnemyType.CRAB_NORMAL:
				m_currentEnemyWeight = Mathf.Min( m_currentEnemyWeight + crabEnemyWeight, m_maxEnemyWeight );
				break;
				case EnemyType.CRAB_ALBINO:
				m_currentEnemyWeight = Mathf.Min( m_currentEnemyWeight + albinoCrabEnemyWeight, m_maxEnemyWeight );
				break;
				case EnemyType.CRAB_CHIEF:
				m_currentEnemyWeight = Mathf.Min( m_currentEnemyWeight + chiefCrabEnemyWeight, m_maxEnemyWeight );
				break;
				default:
				return;
			}	
		}

        //Returns the best spot to spawn enemy for type on the surface mode
        public virtual UnityEngine.Vector3 GetBestSpawnPosition( EnemyType type)
        {
            // Surface placement starts at the player ship, moves forward along its facing by a
            // type-dependent distance, adds a random offset in any direction, then drops the point
            // onto ground found by a downward raycast.
            Vector3 spawnPos = PlayerOsiris.transform.position;

            switch ( type) 
            {
                case EnemyType.BEETLE_NORMAL:
                case EnemyType.BEETLE_ALBINO:
                case EnemyType.BEETLE_CHIEF:
                    // Beetles go 30 to 100 units ahead plus 20 to 40 units in a random direction;
                    // mosquitoes, crabs and the giant beetle use 80 to 140 ahead and 40 to 80 off.
                    spawnPos = spawnPos + (PlayerOsiris.transform.forward * UnityEngine.Random.Range(30f,100f)) + (UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(20f,40f));
                    break;
                case EnemyType.MOSQUITO_NORMAL:
                case EnemyType.MOSQUITO_ALBINO:
                case EnemyType.MOSQUITO_CHIEF:
                    spawnPos = spawnPos + (PlayerOsiris.transform.forward * UnityEngine.Random.Range(80f,140f)) + (UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(40f,80f));
                    break;
                case EnemyType.CRAB_NORMAL:
                case EnemyType.CRAB_ALBINO:
                case EnemyType.CRAB_CHIEF:
                    spawnPos = spawnPos + (PlayerOsiris.transform.forward * UnityEngine.Random.Range(80f,140f)) + (UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(40f,80f));
                    break;

                case EnemyType.GIANTBEETLE:
                    spawnPos = spawnPos + (PlayerOsiris.transform.forward * UnityEngine.Random.Range(80f,140f)) + (UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(40f,80f));
                    break;
                default:
                  // (-1000, -1000, -1000) is the failure marker that SpawnEnemy and ReSpawnEnemy
                  // compare against exactly.
                  return new Vector3(-1000,-1000,-1000);
            }

            //Use the height of the terrain, or the base of the surface plane  to move the object down into the ground a bit
            spawnPos.y += 1000;
            // The point is first raised 1000 units so the ray starts above the ground even when
            // the roll landed below it. Example: a roll at y 30 starts the ray at 1030; a hit at y
            // 12 then puts a beetle at 2, a crab at 32 and a mosquito at 112.
            RaycastHit hit = new RaycastHit();

            if (Physics.Raycast(spawnPos, -Vector3.up, out hit, float.PositiveInfinity))
            {
                // The first collider hit decides: if it is not on a mask layer the point is
                // rejected, with no search further down.
                if (Utilities.ContainsLayer(mask, hit.transform.gameObject.layer))
                {
                    switch (type)
                    {
                        case EnemyType.BEETLE_NORMAL:
                        case EnemyType.BEETLE_ALBINO:
                        case EnemyType.BEETLE_CHIEF:
                            // Beetles and the giant beetle start below the surface, mosquitoes and
                            // crabs above it.
                            spawnPos.y = hit.point.y - 10;
                            break;
                        case EnemyType.MOSQUITO_NORMAL:
                        case EnemyType.MOSQUITO_ALBINO:
                        case EnemyType.MOSQUITO_CHIEF:
                            spawnPos.y = hit.point.y + 100;
                            break;
                        case EnemyType.CRAB_NORMAL:
                        case EnemyType.CRAB_ALBINO:
                        case EnemyType.CRAB_CHIEF:
                            spawnPos.y = hit.point.y + 20;
                            break;

                        case EnemyType.GIANTBEETLE:
                            spawnPos.y = hit.point.y - 50;
                            break;
                        default:
                            return new Vector3(-1000, -1000, -1000);
                    }
                }
                else
                    spawnPos = new Vector3(-1000, -1000, -1000);

            }
            else
                spawnPos = new Vector3(-1000, -1000, -1000);

            return spawnPos;
        }
			
        //Returns a random position to spawn in the hive
        public virtual UnityEngine.Vector3 GetBestSpawnPositionHive(EnemyType type)
        {
            // Finds the three spawn points nearest the ship by insertion into fixed three-slot
            // arrays, then takes the nearest of them whose amtSpwn count equals their minimum, so
            // repeated spawns rotate across the three.
            Vector3 ShipPos = PlayerOsiris.transform.position;

            float[] sortedDistance = new float[3];

            // Slots left unfilled when there are fewer than three points keep index 0 and an
            // infinite distance, so point 0 fills them; at least one spawn point is required.
            int[] sortedIndex = new int[3];

            for (int i = 0; i < 3; ++i)
                sortedDistance[i] = float.PositiveInfinity; //start off at a huge distance


            //sorts our 3 closest spawn points from closest > farthest
            for (int i = 0; i < m_spawnPoints.Length; ++i)
            {
                float distance = Vector3.Distance(ShipPos, m_spawnPoints[i].position);
                // A new nearest point shifts slots 0 and 1 down one place, and the old third is
                // dropped.
                if (distance < sortedDistance[0])
                {
                    sortedDistance[2] = sortedDistance[1];
                    sortedIndex[2] = sortedIndex[1];

                    sortedDistance[1] = sortedDistance[0];
                    sortedIndex[1] = sortedIndex[0];

                    sortedDistance[0] = distance;
                    sortedIndex[0] = i;
                }
                else if (distance < sortedDistance[1])
                {
                    sortedDistance[2] = sortedDistance[1];
                    sortedIndex[2] = sortedIndex[1];

                    sortedDistance[1] = distance;
                    sortedIndex[1] = i;
                }
                else if (distance < sortedDistance[2])
                {
                    sortedDistance[2] = distance;
                    sortedIndex[2] = i;
                }

            }


			//find the lowest spawn count among the 3 closest nodes
			int minEnemiesOnBoard = Mathf.Min(new int[]{amtSpwn[sortedIndex[0]], amtSpwn[sortedIndex[1]], amtSpwn[sortedIndex[2]]});


            // Ties go to the nearer point. Example: counts 2, 1 and 1 for the nearest, second and
            // third give a minimum of 1, so the second point is used and its count becomes 2.
            if (amtSpwn[sortedIndex[0]] == minEnemiesOnBoard)
            {
                // A crab may only use a CrabSpawn-tagged node; when it is refused, the counter is
                // not raised.
                if (!m_spawnPoints[sortedIndex[0]].gameObject.CompareTag("CrabSpawn") && IsCrab(type))
                    return Vector3.zero;

                amtSpwn[sortedIndex[0]] += 1;

                return m_spawnPoints[sortedIndex[0]].position;
            }
            else if (amtSpwn[sortedIndex[1]] == minEnemiesOnBoard)
            {
                if (!m_spawnPoints[sortedIndex[1]].gameObject.CompareTag("CrabSpawn") && IsCrab(type))
                    return Vector3.zero;

                amtSpwn[sortedIndex[1]] += 1;

                return m_spawnPoints[sortedIndex[1]].position;
            }
            else
            {
                if (!m_spawnPoints[sortedIndex[2]].gameObject.CompareTag("CrabSpawn") && IsCrab(type))
                    return Vector3.zero;

                amtSpwn[sortedIndex[2]] += 1;

                return m_spawnPoints[sortedIndex[2]].position;
            }
        }

        public virtual void printAmtSpwn()
        {
            string test = "(";

            for (int i = 0; i < amtSpwn.Length; ++i)
            {
                test += amtSpwn[i];

                if (i != amtSpwn.Length - 1)
                    test += ", ";
            }

            test += ")";
        }

        /// <summary>
        /// Creates the giant beetle at bossSpawnPoint with its rotation, without the random yaw and
        /// scale regular enemies get, and registers it in its list like other enemies.
        /// </summary>
        public virtual void SpawnBoss()
        {
            Transform SpawnPosition = bossSpawnPoint;

            printAmtSpwn();

            Transform EnemyPrefab = GetEnemyPrefab(EnemyType.GIANTBEETLE);

            if (EnemyPrefab == null)
                return;

            Transform E = (Transform)Instantiate(EnemyPrefab, SpawnPosition.position, SpawnPosition.rotation);
            E.gameObject.SetActive(true);

            // Both messages are sent by name with SendMessage, which logs an error when the enemy
            // has no matching method.
            E.gameObject.SendMessage("AssignSpawner", gameObject);
            E.gameObject.SendMessage("AssignPathControl", NodeControl);

            // Appends the spawn count to the instance name.
            E.gameObject.name += AmountSpawned;

            EnemyListGiantBeetle.Add(E);

            UpdateSeparationController(EnemyType.GIANTBEETLE);
            UpdateRadarEnemyList();
        }

		//spawns an enemy type that you specify

        //we want to spawn an enemy relative to where the player ships is currently
        //based on a 3d distance, a direction, and a random offset for varation
        public virtual bool SpawnEnemy(EnemyType type)
        {
            // Surface spawn: GetBestSpawnPosition does the placement, and a rejected point returns
            // false before anything is created.
            Vector3 spawnPos = GetBestSpawnPosition(type);

            if (spawnPos == new Vector3(-1000, -1000, -1000))
                return false;

            printAmtSpwn();

            // A missing prefab also returns false with no state changed yet.
            Transform EnemyPrefab = GetEnemyPrefab(type);
            if (EnemyPrefab == null)
                return false;

            Transform E = (Transform)Instantiate(EnemyPrefab, spawnPos, Quaternion.identity);
            E.gameObject.SetActive(true);

            // Random yaw between 0 and 360 degrees.
            E.transform.Rotate(Vector3.up * UnityEngine.Random.Range(0.0f, 360.0f));

            // In hive levels normal and chief beetles are halved before the random scale, albinos
            // are not. Example: scale 1 becomes 0.5, then 0.4 to 0.6 with the default range.
            if (LevelManager.HiveLevel && IsBeetle(type) && type != EnemyType.BEETLE_ALBINO)
                E.transform.localScale = E.transform.localScale * 0.5f;

            E.transform.localScale = E.transform.localScale * UnityEngine.Random.Range(spawnScaleOffsetRange.x, spawnScaleOffsetRange.y);

            E.gameObject.SendMessage("AssignSpawner", gameObject);
            E.gameObject.SendMessage("AssignPathControl", NodeControl);

            E.gameObject.name += AmountSpawned;

            // List membership is what counts this enemy against its cap and in CurrentEnemyCount.
            AddToEnemyList(type, E);

            // Radar and separation are refreshed after every spawn so both see the new enemy.
            UpdateRadarEnemyList();
            UpdateSeparationController(type);

            return true;
        }

        /// <summary>
        /// Spawns at a given hive position: jitters it within 5 units on the ground plane, lifts
        /// mosquitoes 15 units, and switches the enemy to hive AI instead of path control. The
        /// position gets no ground check, and the method fails only when no prefab exists for the
        /// type.
        /// </summary>
        public virtual bool SpawnEnemy(EnemyType type, Vector3 spawnPos)
        {
            Transform EnemyPrefab = GetEnemyPrefab(type);
            if (EnemyPrefab == null)
                return false;
            // insideUnitCircle scaled by 5 gives an x/z offset of at most 5 units.
            Vector2 randOffset = (UnityEngine.Random.insideUnitCircle) * 5;

            spawnPos.x += randOffset.x;
            spawnPos.z += randOffset.y;

            if (IsMosquito(type))
                spawnPos.y += 15;

            Transform E = (Transform)Instantiate(EnemyPrefab, spawnPos, Quaternion.identity);
            E.gameObject.SetActive(true);

            E.transform.Rotate(Vector3.up * UnityEngine.Random.Range(0.0f, 360.0f));

            if (LevelManager.HiveLevel && IsBeetle(type) && type != EnemyType.BEETLE_ALBINO)
                E.transform.localScale = E.transform.localScale * 0.5f;

            E.transform.localScale = E.transform.localScale * UnityEngine.Random.Range(spawnScaleOffsetRange.x, spawnScaleOffsetRange.y);

            E.gameObject.SendMessage("AssignSpawner", gameObject);
            E.gameObject.SendMessage("SetToHiveAI");


            E.gameObject.name += AmountSpawned;

            AddToEnemyList(type, E);

            UpdateRadarEnemyList();
            UpdateSeparationController(type);

            return true;
        }

        /// <summary>
        /// Expects a Beetle component on the object, since its type picks the placement; if no
        /// ground is found, the enemy is left where it was.
        /// </summary>
        public virtual void ReSpawnEnemy(GameObject enemy)
        {
            // A beetle that fell out of the level comes back at a new spawn position and
            // surfaces from there as a new spawn does.
            Beetle beetle = enemy.GetComponent<Beetle>();
            Vector3 spawnPos = GetBestSpawnPosition(beetle.type);
            if (spawnPos == new Vector3(-1000, -1000, -1000))
                return;
            enemy.transform.position = spawnPos;
            enemy.rigidbody.isKinematic = true;
            beetle.state = State.SPAWN;
        }

		/// <summary>
		/// Total of all ten lists, giant beetle included; both pause checks compare against it.
		/// </summary>
		public virtual int CurrentEnemyCount() 
		{ 
			return (EnemyListBeetle.Count + EnemyListAlbinoBeetle.Count + EnemyListChiefBeetle.Count + 
				EnemyListMosquito.Count + EnemyListAlbinoMosquito.Count + EnemyListChiefMosquito.Count +
				EnemyListCrab.Count + EnemyListAlbinoCrab.Count + EnemyListChiefCrab.Count + EnemyListGiantBeetle.Count);
		}

		/// <summary>
		/// Counts one hive kill toward the wave target and sends the GUI total. On reaching the
		/// target, SurvivalHive and RefuelNormal start PrepareNextWave, while other modes record
		/// hive progress and report MissionCleared.
		/// </summary>
		public virtual void UpdateHiveCount()
        {
            m_hiveEnemiesKilled++;

            GameController.Me.enemyKills++;
            GameController.Me.CheckLevel();

            int totalKills = SendEnemyCountToGUI();

            if (m_hiveEnemiesKilled >= m_hiveKillsRequired)
            {
				// StartCoroutine by name runs PrepareNextWave up to its first yield right away, so
				// counters reset before HiveCleared is set below; the flag is cleared again one
				// second later.
				if(GameController.Me.gameType == MissionType.SurvivalHive || GameController.Me.gameType == MissionType.RefuelNormal)
					StartCoroutine("PrepareNextWave");
				else
				{

					GameController.UpdateHiveProgress(HiveManager.CurrentHive); 
					GameController.Controller.SendMessage("MissionCleared");
				}
                HiveCleared = true;
            }
        }

		/// <summary>
		/// Sums infestedCount.x across the Hives array, not the single hive field, and sends it as
		/// ShowEnemyKilled; every Hives entry must be non-null.
		/// </summary>
		public virtual int SendEnemyCountToGUI()
		{
			int count = 0;
			for(int i = 0; i<Hives.Length; i++)
				count += (int)Hives[i].infestedCount.x;
			GameController.Controller.SendMessage("ShowEnemyKilled", count);
			return count;
		}


		//remove this enemy from our list, and show new count on GUI
		public virtual void RemoveBeetle( Beetle killedEnemy )
		{
			//there was an enemy killed, update count and see if we are done
			if(GameController.mode == ActionMode.Hive)
				UpdateHiveCount();
			else
				UpdateSurfaceKillCount();

            //Message the GUI that an enemy was killed
            new MessageSurvivalEnemyKilled("Beetle");


			// Static total across waves, separate from the per-wave counter raised above.
			SpawnEvent.EnemiesKilled++;
            // Only the three beetle types are handled: their weight returns to the budget, floored
            // at 0, and the transform leaves its list.
            switch (killedEnemy.type)
            {
                case EnemyType.BEETLE_NORMAL:
                    m_currentEnemyWeight = Mathf.Max(m_currentEnemyWeight - beetleEnemyWeight, 0);
                    EnemyListBeetle.Remove(killedEnemy.transform);
                    break;
                case EnemyType.BEETLE_ALBINO:
                    m_currentEnemyWeight = Mathf.Max(m_currentEnemyWeight - albinoBeetleEnemyWeight, 0);
                    EnemyListAlbinoBeetle.Remove(killedEnemy.transform);
                    break;
                case EnemyType.BEETLE_CHIEF:
                    m_currentEnemyWeight = Mathf.Max(m_currentEnemyWeight - chiefBeetleEnemyWeight, 0);
                    EnemyListChiefBeetle.Remove(killedEnemy.transform);
                    break;
            }

            // Radar and separation get the updated lists before the timer restarts.
            UpdateRadarEnemyList();
            UpdateSeparationController(killedEnemy.type);

			// A kill delays the next spawn by a fresh random interval.
			SetNextSpawn();

		}

		//remove this enemy from our list, and show new count on GUI
		public virtual void RemoveCrab( MechSpiderControllerJS killedEnemy )
		{
			//there was an enemy killed, update count and see if we are done
			if(GameController.mode == ActionMode.Hive)
				UpdateHiveCount();
			else
				UpdateSurfaceKillCount();

            //Message the GUI that an enemy was killed
            new MessageSurvivalEnemyKilled("Crab");


			// Same kill accounting as RemoveBeetle, applied to the three crab lists and weights.
			SpawnEvent.EnemiesKilled++;
			switch(killedEnemy.type)
			{
				case EnemyType.CRAB_NORMAL:
				m_currentEnemyWeight = Mathf.Max( m_currentEnemyWeight -crabEnemyWeight, 0);
				EnemyListCrab.Remove( killedEnemy.transform );
				break;
				case EnemyType.CRAB_ALBINO:
				m_currentEnemyWeight = Mathf.Max( m_currentEnemyWeight -albinoCrabEnemyWeight, 0);
				EnemyListAlbinoCrab.Remove( killedEnemy.transform );
				break;
				case EnemyType.CRAB_CHIEF:
				m_currentEnemyWeight = Mathf.Max( m_currentEnemyWeight -chiefCrabEnemyWeight, 0);
				EnemyListChiefCrab.Remove( killedEnemy.transform );
				break;
			}

			UpdateRadarEnemyList();
			UpdateSeparationController(killedEnemy.type);

			SetNextSpawn();
		}

		//remove this enemy from our list, and show new count on GUI
		public virtual void RemoveMosquito( Mosquito killedEnemy )
		{
			//there was an enemy killed, update count and see if we are done
			if(GameController.mode == ActionMode.Hive)
				UpdateHiveCount();
			else
				UpdateSurfaceKillCount();

            //Message the GUI that an enemy was killed
            new MessageSurvivalEnemyKilled("Mosquito");


			// Same kill accounting for the three mosquito lists and weights.
			SpawnEvent.EnemiesKilled++;
			switch(killedEnemy.type)
			{
				case EnemyType.MOSQUITO_NORMAL:
				m_currentEnemyWeight = Mathf.Max( m_currentEnemyWeight -mosquitoEnemyWeight, 0);
				EnemyListMosquito.Remove( killedEnemy.transform );
				break;
				case EnemyType.MOSQUITO_ALBINO:
				m_currentEnemyWeight = Mathf.Max( m_currentEnemyWeight -albinoMosquitoEnemyWeight, 0);
				EnemyListAlbinoMosquito.Remove( killedEnemy.transform );
				break;
				case EnemyType.MOSQUITO_CHIEF:
				m_currentEnemyWeight = Mathf.Max( m_currentEnemyWeight -chiefMosquitoEnemyWeight, 0);
				EnemyListChiefMosquito.Remove( killedEnemy.transform );
				break;
			}

			UpdateRadarEnemyList();
			UpdateSeparationController(killedEnemy.type);

			SetNextSpawn();
		}

		//remove this enemy from our list, and show new count on GUI
		public virtual void RemoveGiantBeetle( GiantBeetle killedEnemy )
		{
			//there was an enemy killed, update count and see if we are done
			if(GameController.mode == ActionMode.Hive)
				UpdateHiveCount();
			else
				UpdateSurfaceKillCount();

            //Message the GUI that an enemy was killed
            new MessageSurvivalEnemyKilled("Giant Beetle");

			// The giant beetle only leaves its list, since it never added weight.
			SpawnEvent.EnemiesKilled++;
			switch(killedEnemy.type)
			{
				case EnemyType.GIANTBEETLE:
				EnemyListGiantBeetle.Remove( killedEnemy.transform );
				break;
			}

			UpdateRadarEnemyList();
			UpdateSeparationController(killedEnemy.type);

			SetNextSpawn();
		}
			
		
		//this is where we update the internal count of kills
		//and either start the next wave or report the win
        public virtual void UpdateSurfaceKillCount()
        {

            // Counts one surface kill; at the target, SurvivalHive and RefuelNormal roll into a
            // new wave, other modes report MissionCleared, and SurfaceCleared stops Update's
            // surface spawning.
            m_surfaceEnemiesKilled++;

            GameController.Me.enemyKills++;
            GameController.Me.CheckLevel(); //check if the player learned skill

            if (m_surfaceEnemiesKilled >= m_surfaceKillsRequired)
            {
				if(GameController.Me.gameType == MissionType.SurvivalHive || GameController.Me.gameType == MissionType.RefuelNormal)
					StartCoroutine("PrepareNextWave"); //start next wave
				else 
					GameController.Controller.SendMessage("MissionCleared");
            
                SurfaceCleared = true;
            }
        }

        /// <summary>
        /// Starts at 0, but Awake sets it to 1 before any use.
        /// </summary>
        int m_WaveCount = 0;

        /// <summary>
        /// Resets the per-wave counters and rebuilds limits, targets and budget for the next wave,
        /// then after a one-second pause reopens spawning and drops pickups. Until the pause ends,
        /// SurfaceCleared or HiveCleared is still true, so Update creates nothing.
        /// </summary>
        public virtual IEnumerator PrepareNextWave()
		{
			m_surfaceEnemiesKilled = 0;
			m_hiveEnemiesKilled = 0;

            m_WaveCount++;

			m_surfaceKillsRequired = surfaceKillsRequired;
            // Integer division: waves 2 and 3 need hiveKillsRequired once, waves 4 and 5 twice;
            // unlike InitializeCountValues, neither target passes through CalcEnemyModifier.
            m_hiveKillsRequired = hiveKillsRequired * (m_WaveCount / 2);

			// Only the normal and giant limits are reset to their base values; albino and chief
			// runtime limits keep what InitializeCountValues rolled.
			SurfaceBeetleLimit = surfaceBeetleLimit;
			SurfaceMosquitoLimit = surfaceMosquitoLimit;
			SurfaceCrabLimit = surfaceCrabLimit;
            SurfaceGiantBeetleLimit = surfaceGiantBeetleLimit; //adjust max allowed on surface

			HiveBeetleLimit = hiveBeetleLimit;
			HiveMosquitoLimit = hiveMosquitoLimit;
			HiveCrabLimit = hiveCrabLimit;
            HiveGiantBeetleLimit = hiveGiantBeetleLimit; //adjust max allowed in hive

			//set new hive counts
            if (hive != null)
            {
                SetSpawnCount(m_hiveKillsRequired); //adjust max spawned from spawners

                // Each trigger of the single hive is reset; the Hives array is not touched here.
                for (int i = 0; i < hive.spawnTriggers.Length; ++i)
                    hive.spawnTriggers[i].Reset(); //clears all the spawners for another wave
            }

		

            //Depending on the mode change the amount of enemies
            if (GameController.Me.gameType == MissionType.SurvivalHive || GameController.Me.gameType == MissionType.SurvivalDynamicHive)
            {
                MaxAllowedBeetle = HiveBeetleLimit;
                MaxAllowedAlbinoBeetle = HiveAlbinoBeetleLimit;
                MaxAllowedChiefBeetle = HiveChiefBeetleLimit;

                MaxAllowedMosquito = HiveMosquitoLimit;
                MaxAllowedAlbinoMosquito = HiveAlbinoMosquitoLimit;
                MaxAllowedChiefMosquito = HiveChiefMosquitoLimit;

                MaxAllowedCrab = HiveCrabLimit;
                MaxAllowedAlbinoCrab = HiveAlbinoCrabLimit;
                MaxAllowedChiefCrab = HiveChiefCrabLimit;

                MaxAllowedGiantBeetle = HiveGiantBeetleLimit;

                AmountNeedKilled = m_hiveKillsRequired;
            }
            else
            {
                MaxAllowedBeetle = SurfaceBeetleLimit;
                MaxAllowedAlbinoBeetle = SurfaceAlbinoBeetleLimit;
                MaxAllowedChiefBeetle = SurfaceChiefBeetleLimit;

                MaxAllowedMosquito = SurfaceMosquitoLimit;
                MaxAllowedAlbinoMosquito = SurfaceAlbinoMosquitoLimit;
                MaxAllowedChiefMosquito = SurfaceChiefMosquitoLimit;

                MaxAllowedCrab = SurfaceCrabLimit;
                MaxAllowedAlbinoCrab = SurfaceAlbinoCrabLimit;
                MaxAllowedChiefCrab = SurfaceChiefCrabLimit;

                MaxAllowedGiantBeetle = SurfaceGiantBeetleLimit;

                AmountNeedKilled = m_surfaceKillsRequired;
            }


            // The budget grows with the wave: on day 0, wave 2 gives 3, and wave 6 reaches the +5
            // ceiling at 7.
            m_maxEnemyWeight = CalcMaxEnemyWeight(m_WaveCount);
            AmountSpawned = 0;

            // New counters on every wave, so spawn rotation restarts evenly across the nodes.
            m_spawnPoints = infestedSpawnPoints;


            amtSpwn = new int[ m_spawnPoints.Length ];


            //tell gui we have cleared a wave..

			GameController.Me.WaveMessage(m_WaveCount, 60);

			
			// This one-second yield is the gap between waves; everything above it runs in the
			// frame the coroutine was started.
			yield return new WaitForSeconds(1);

            SurfaceCleared = false;
            HiveCleared = false;

            // Pickups are dropped after the flags clear.
            SpawnSurfacePickups();
			
		}

		//send a message to the separation control with an updated array of all enemy transforms of specific type (for optimal performance)
		//we pass ALL so that a new level or respawn does a reallocation of most memory
		//each time an enemy is killed, we update only the respective list
		public virtual void UpdateSeparationController (EnemyType type)
		{
			// A new merged list is built per call for each family, while the giant beetle list is
			// sent directly rather than copied.
			List<Transform> tempList = new List<Transform>();
			
			if(type == EnemyType.ALL)
			{
				// ALL expands to one call per family, using the normal type of each as its key.
				UpdateSeparationController(EnemyType.BEETLE_NORMAL);
				UpdateSeparationController(EnemyType.MOSQUITO_NORMAL);
				UpdateSeparationController(EnemyType.CRAB_NORMAL);
				UpdateSeparationController(EnemyType.GIANTBEETLE);
			}else if(IsBeetle(type))
			{
				tempList.AddRange(EnemyListBeetle);
				tempList.AddRange(EnemyListAlbinoBeetle);
				tempList.AddRange(EnemyListChiefBeetle);
				SeparationControl.SendMessage ("UpdateBeetleList", tempList);
			}else if(IsMosquito(type))
			{
				tempList.AddRange(EnemyListMosquito);
				tempList.AddRange(EnemyListAlbinoMosquito);
				tempList.AddRange(EnemyListChiefMosquito);
				SeparationControl.SendMessage ("UpdateMosquitoList", tempList);
			}else if(IsCrab(type))
			{
				tempList.AddRange(EnemyListCrab);
				tempList.AddRange(EnemyListAlbinoCrab);
				tempList.AddRange(EnemyListChiefCrab);
				SeparationControl.SendMessage ("UpdateCrabList", tempList);
			}else if(type == EnemyType.GIANTBEETLE)
				SeparationControl.SendMessage ("UpdateGiantBeetleList", EnemyListGiantBeetle);
		}

		/// <summary>
		/// Merges all ten lists into a new list and assigns it to the static radar field, replacing
		/// the previous one.
		/// </summary>
		public virtual void UpdateRadarEnemyList ()
		{
			List<Transform> tempList = new List<Transform>();
			tempList.AddRange(EnemyListBeetle);
			tempList.AddRange(EnemyListAlbinoBeetle);
			tempList.AddRange(EnemyListChiefBeetle);
			tempList.AddRange(EnemyListMosquito);
			tempList.AddRange(EnemyListAlbinoMosquito);
			tempList.AddRange(EnemyListChiefMosquito);
			tempList.AddRange(EnemyListCrab);
			tempList.AddRange(EnemyListAlbinoCrab);
			tempList.AddRange(EnemyListChiefCrab);
			tempList.AddRange(EnemyListGiantBeetle);
			NewRadarSystem.EnemyTransformList = tempList;
		}

		//these return the various prefabs by enum type
		public virtual Transform GetEnemyPrefab(EnemyType type)
		{
			// Returns null for ALL or any other unlisted type, and every spawn method treats null
			// as a failed spawn.
			switch(type)
			{
				case EnemyType.BEETLE_NORMAL:
				return  prefab_normalBeetle;
				case EnemyType.BEETLE_ALBINO:
				return  prefab_albinoBeetle;
				case EnemyType.BEETLE_CHIEF:
				return  prefab_chiefBeetle;
				case EnemyType.MOSQUITO_NORMAL:
				return  prefab_normalMosquito;
				case EnemyType.MOSQUITO_ALBINO:
				return  prefab_albinoMosquito;
				case EnemyType.MOSQUITO_CHIEF:
				return  prefab_chiefMosquito;
				case EnemyType.CRAB_NORMAL:
				return  prefab_normalCrab;
				case EnemyType.CRAB_ALBINO:
				return  prefab_albinoCrab;
				case EnemyType.CRAB_CHIEF:
				return  prefab_chiefCrab;
				case EnemyType.GIANTBEETLE:
				return  prefab_giantBeetle;
				default:
				return null;
			}
		}

		//adds this enemy to the appropriate array
		public virtual void AddToEnemyList(EnemyType type, Transform newEnemy)
		{
			// Types without a case are ignored, so such an enemy would exist without being
			// counted.
			switch(type)
			{
				case EnemyType.BEETLE_NORMAL:
				EnemyListBeetle.Add(newEnemy);
				break;
				case EnemyType.BEETLE_ALBINO:
				EnemyListAlbinoBeetle.Add(newEnemy);
				break;
				case EnemyType.BEETLE_CHIEF:
				EnemyListChiefBeetle.Add(newEnemy);
				break;
				case EnemyType.MOSQUITO_NORMAL:
				EnemyListMosquito.Add(newEnemy);
				break;
				case EnemyType.MOSQUITO_ALBINO:
				EnemyListAlbinoMosquito.Add(newEnemy);
				break;
				case EnemyType.MOSQUITO_CHIEF:
				EnemyListChiefMosquito.Add(newEnemy);
				break;
				case EnemyType.CRAB_NORMAL:
				EnemyListCrab.Add(newEnemy);
				break;
				case EnemyType.CRAB_ALBINO:
				EnemyListAlbinoCrab.Add(newEnemy);
				break;
				case EnemyType.CRAB_CHIEF:
				EnemyListChiefCrab.Add(newEnemy);
				break;
				case EnemyType.GIANTBEETLE:
				EnemyListGiantBeetle.Add(newEnemy);
				break;
			}
		}

		/// <summary>
		/// Both branches return CRAB_NORMAL, so the roll does not change the result.
		/// </summary>
		public virtual EnemyType PickRandomCrab()
		{
			float temp = UnityEngine.Random.value;
			
			if(temp >= .3f)
				return EnemyType.CRAB_NORMAL;
			else
				return EnemyType.CRAB_NORMAL;
		}
		
		/// <summary>
		/// Random.value below 0.3 gives a normal beetle, 0.3 up to 0.6 an albino, and 0.6 or above
		/// a chief: roughly 30%, 30% and 40%.
		/// </summary>
		public virtual EnemyType PickRandomBeetle()
		{
			float temp = UnityEngine.Random.value;
			
			if(temp >= .3f)
			{
				if(temp >= .6f)
					return EnemyType.BEETLE_CHIEF;
				else
					return EnemyType.BEETLE_ALBINO;
			}else
				return EnemyType.BEETLE_NORMAL;
		}

		//these are simple helper functions to check if given type is a beetle, mosquito, or crab
		public virtual bool IsBeetle(EnemyType type)
		{
			// GIANTBEETLE is not a beetle here, so hive-level halving and the beetle separation
			// list leave it out.
			return ( type == EnemyType.BEETLE_NORMAL || type == EnemyType.BEETLE_ALBINO || type == EnemyType.BEETLE_CHIEF);
		}
		
		public virtual bool IsMosquito(EnemyType type)
		{
			// Decides the 15-unit lift in hive spawns and the mosquito separation list.
			return ( type == EnemyType.MOSQUITO_NORMAL || type == EnemyType.MOSQUITO_ALBINO || type == EnemyType.MOSQUITO_CHIEF);
		}
		
		public virtual bool IsCrab(EnemyType type)
		{
			// Decides the CrabSpawn tag check in GetBestSpawnPositionHive and the crab separation
			// list.
			return ( type == EnemyType.CRAB_NORMAL || type == EnemyType.CRAB_ALBINO  || type == EnemyType.CRAB_CHIEF);
		}

    }
