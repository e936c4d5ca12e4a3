/*
 * Plain data holders describe buildable items: gem purchase bundles, a price/time/capacity entry
 * with affordability checks, structure prerequisites, and per-level stat arrays for structures,
 * vehicles and droids. Constructors copy their arguments into public fields; arrays are reference
 * types, so the arrays passed in are kept as given and later changes by the caller show through.
 * Prereq's string constructor and one Support constructor also resolve a piece type through
 * BaseGlobals.GetTypeFromID. Military adds lookups over capacityLevels, read as consecutive blocks
 * of vehicleIDs.Length entries, one block per level, with vehicle i at offset i inside each block.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemCostList
{
	public string name;
	public int amount; //number of gems
	public float cost; //cost in real dollars
    public int metalPerGem; //how much metal does one gem give?
    public int gasPerGem; //how much gas does one gem give?

	public GemCostList(string _name, int _amount, float _cost, int _metalPerGem, int _gasPerGem)
	{
		name = _name;
		amount = _amount;
		cost = _cost;
        metalPerGem = _metalPerGem;
        gasPerGem = _gasPerGem;
    }

}

/// <summary>
/// One cost entry: price is paid in the resource named by currency, and capacity caps how many may
/// exist, with -1 meaning no cap.
/// </summary>
public class CostList
{
	public int price;
	public PaymentType currency;
	public int time;
	public int capacity;

	public CostList(int _price, PaymentType _currency, int _time, int _capacity)
	{
		price = _price;
		currency = _currency;
		time = _time;
		capacity = _capacity;
	}

	/// <summary>
	/// The count is checked first: with capacity 3 and count 3 the result is false however much of
	/// the resource is held. Otherwise only the resource matching currency is compared with price.
	/// </summary>
	public bool Satisfies(int count, int metal, int gas, int gem)
	{
		bool result = false;
		// A capacity of -1 skips the limit entirely; any other value requires count to be strictly
		// below it.
		if (capacity == -1 || count < capacity) {
			switch (currency) {
			case PaymentType.METAL:
				result = (metal >= price);
				break;
			case PaymentType.GAS:
				result = (gas >= price);
				break;
			case PaymentType.GEM:
				result = (gem >= price);
				break;
			// A currency other than metal, gas or gem leaves result false, so it can never be
			// afforded.
			default:
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// The same affordability test without any capacity limit; the currency's matching resource
	/// must be at least price.
	/// </summary>
	public bool Satisfies(int metal, int gas, int gem)
	{
		bool result = false;
		switch (currency)
		{
			case PaymentType.METAL:
				result = (metal >= price);
				break;
			case PaymentType.GAS:
				result = (gas >= price);
				break;
			case PaymentType.GEM:
				result = (gem >= price);
				break;
			default:
				break;
		}
		return result;
	}
}

public class Prereq
{
	public string structure;
	public ePieceType type;
	public int[] amount;

	/// <summary>
	/// This overload does not set type, so it keeps the enum's default value.
	/// </summary>
	public Prereq(string _structure, int[] _amount)
	{
		structure = _structure;
		amount = _amount;
	}

    /// <summary>
    /// The first element is the structure id and every later element is parsed as an integer
    /// amount, so {"X","1","2"} gives amount {1,2}. A one-element array gives an empty amount, an
    /// empty array throws, and a non-numeric amount makes int.Parse throw a FormatException.
    /// </summary>
    public Prereq(string[] _prereqString)
    {
        structure = _prereqString[0];
        type = BaseGlobals.GetTypeFromID(structure);
        amount = new int[_prereqString.Length - 1];
        for(int i=0; i<amount.Length; i++)
        {
            amount[i] = int.Parse(_prereqString[i + 1]);
        }
    }
}


//DATA CLASSES
//=====================
public class ReturnVehicle {
	public string id;
	public bool leftBehind;
	public int ammo;
	public int armor;
	public int fuel;

	public ReturnVehicle(string _id, bool _leftBehind, int _ammo, int _armor, int _fuel)
	{
		id = _id;
		leftBehind = _leftBehind;
		ammo = _ammo;
		armor = _armor;
		fuel = _fuel;
	}
}

/// <summary>
/// Per-level values live in parallel arrays; numLevels is stored as given and is not checked
/// against their lengths.
/// </summary>
public class Structure {
	public string id;
	public string name;
	public StructureClass classType;
	public PaymentType currencyType;
	public int[] prices;
	public int[] buildTimes;
	public int[] xp;
	public int numLevels;
	public int[] capacityLevels;
	public int[] rateLevels; //Levels for obtaining resources at a set rate. (Resource gen, etc)
	public string info; //Flavour text
	public int currentCount;

	public Structure(string _id, string _name, StructureClass _classType, PaymentType _currencyType, int[] _prices, int[] _buildTimes, int[] _xp, int _numLevels, int[] _capacityLevels, int[] _rateLevels, string _info)
	{
		id = _id;
		name = _name;
		classType = _classType;
		currencyType = _currencyType;
		prices = _prices;
		buildTimes = _buildTimes;
		xp = _xp;
		numLevels = _numLevels;
		capacityLevels = _capacityLevels;
		rateLevels = _rateLevels;
		info = _info;
		// A new structure always starts with no built instances.
		currentCount = 0;
	}
}

public class Command : Structure
{
	public Prereq[] upgradeThreshold;

	public Command(string _id, string _name, StructureClass _classType, PaymentType _currencyType, int[] _prices, int[] _buildTimes, int[] _xp, int _numLevels, int[] _capacityLevels, int[] _rateLevels, string _info, Prereq[] _upgradeThreshold) : base(_id, _name, _classType, _currencyType, _prices, _buildTimes, _xp, _numLevels, _capacityLevels, _rateLevels, _info)
	{
		upgradeThreshold = _upgradeThreshold;
	}
}

/// <summary>
/// The capacity of this structure is tied to another structure, either as a fixed amount per
/// limiting structure or as a per-level table.
/// </summary>
public class Support : Structure {
	public string limitingStructure;
	public ePieceType limitingStructureType;
	public int capacityPerLimitingStructure;
    public int[] capacityPerCentralCommandLevel; //used to limit storage based on a central command level as opposed to a different structure. 

	public Support(string _id, string _name, StructureClass _classType, PaymentType _currencyType, int[] _prices, int[] _buildTimes, int[] _xp, int _numLevels, int[] _capacityLevels, int[] _rateLevels, string _info, string _limitingStructure, int _capacityPerLimitingStructure) : base(_id, _name, _classType, _currencyType, _prices, _buildTimes, _xp, _numLevels, _capacityLevels, _rateLevels, _info)
	{
		limitingStructure = _limitingStructure;
		// The type is resolved from the id here, so the id must be one GetTypeFromID accepts.
		limitingStructureType = BaseGlobals.GetTypeFromID(limitingStructure);
		capacityPerLimitingStructure = _capacityPerLimitingStructure; 
	}

    //use this if the limiting structure is central command (ie. tiles)
    public Support(string _id, string _name, StructureClass _classType, PaymentType _currencyType, int[] _prices, int[] _buildTimes, int[] _xp, int _numLevels, int[] _capacityLevels, int[] _rateLevels, string _info, string _limitingStructure, int[] _capacityPerCentralCommandLevel) : base(_id, _name, _classType, _currencyType, _prices, _buildTimes, _xp, _numLevels, _capacityLevels, _rateLevels, _info)
    {
        // This overload leaves limitingStructureType and capacityPerLimitingStructure at their
        // default values, so code reading them must know which constructor built the object.
        limitingStructure = _limitingStructure;
        capacityPerCentralCommandLevel = _capacityPerCentralCommandLevel;
    }
}

public class Resource : Structure {
	public int[] buildThreshold;
	public int[] upgradeThreshold;
	
	public Resource(string _id, string _name, StructureClass _classType, PaymentType _currencyType, int[] _prices, int[] _buildTimes, int[] _xp, int _numLevels, int[] _capacityLevels, int[] _rateLevels, string _info, int[] _buildThreshold, int[] _upgradeThreshold) : base(_id, _name, _classType, _currencyType, _prices, _buildTimes, _xp, _numLevels, _capacityLevels, _rateLevels, _info)
	{
		buildThreshold = _buildThreshold;
		upgradeThreshold = _upgradeThreshold;
	}
}

public class Military : Structure {
	public int[] buildThreshold;
	public int[] upgradeThreshold;
	public string[] vehicleIDs; //used to look up capacities per vehicle. 

	public Military(string _id, string _name, StructureClass _classType, PaymentType _currencyType, int[] _prices, int[] _buildTimes, int[] _xp, int _numLevels, int[] _capacityLevels, int[] _rateLevels, string _info, int[] _buildThreshold, int[] _upgradeThreshold) : base(_id, _name, _classType, _currencyType, _prices, _buildTimes, _xp, _numLevels, _capacityLevels, _rateLevels, _info)
	{
		buildThreshold = _buildThreshold;
		upgradeThreshold = _upgradeThreshold;
	}

	/// <summary>
	/// This overload passes null for rateLevels, so these structures have no rate table;
	/// capacityLevels is then read together with vehicleIDs.
	/// </summary>
	public Military(string _id, string _name, StructureClass _classType, PaymentType _currencyType, int[] _prices, int[] _buildTimes, int[] _xp, int _numLevels, int[] _capacityLevels, string[] _vehicleIDs, string _info, int[] _buildThreshold, int[] _upgradeThreshold) : base(_id, _name, _classType, _currencyType, _prices, _buildTimes, _xp, _numLevels, _capacityLevels, null, _info)
	{
		buildThreshold = _buildThreshold;
		upgradeThreshold = _upgradeThreshold;
		vehicleIDs = _vehicleIDs; 
	}

	/// <summary>
	/// Returns the entry in the first level block for the vehicle, or -1 when there is no vehicle
	/// list or the id is absent.
	/// </summary>
	public int GetCapacityUnlockLevelUsingVehicleID(string vehicleID) {
		if (vehicleIDs == null)
			return -1; 

		for (int i=0; i< vehicleIDs.Length; ++i) {
			if (vehicleID == vehicleIDs[i])
				return capacityLevels[i]; 
		}

		return -1; 
	}

	/// <summary>
	/// Walks down the vehicle's column, one level block at a time, and returns the 1-based number
	/// of the first block whose entry is at least vehicleLevel. With vehicleIDs {A,B} and
	/// capacityLevels {1,0,2,1,3,2}, B with vehicleLevel 1 checks index 1 (0), then index 3 (1),
	/// and returns 2. Returns -1 if no block qualifies.
	/// </summary>
	public int GetCapacityLevelUsingVehicleID(string vehicleID, int vehicleLevel) {
		if (vehicleIDs == null)
			return -1; 

		for (int i=0; i< vehicleIDs.Length; ++i) {
			if (vehicleID == vehicleIDs[i]) {
			    // The loop stops once the next block would start past the end of capacityLevels,
			    // so a short final block is simply not reached.
			    for (int j=0; vehicleIDs.Length * j + i < capacityLevels.Length; ++j) {
	                    if (capacityLevels[vehicleIDs.Length * j + i] >= vehicleLevel)
	                    {
	                        return j + 1;
	                    }
	                }
	            }
		}

	    return -1; 
	}

	public int GetCapacityLevelUsingVehicleIDAndUpgradeType(string vehicleID, string upgradeType, int vehicleLevel) {
		if (vehicleIDs == null)
			return -1; 

		// Entries in vehicleIDs must be written as "id:upgradeType" to match here; a bare id never
		// matches.
		string findVehicle = vehicleID + ":" + upgradeType;

		for (int i=0; i< vehicleIDs.Length; ++i) {
			if (findVehicle == vehicleIDs[i]) {
			    // Same column walk as GetCapacityLevelUsingVehicleID, only for the combined key.
			    for (int j=0; vehicleIDs.Length * j + i < capacityLevels.Length; ++j) {
	                    if (capacityLevels[vehicleIDs.Length * j + i] >= vehicleLevel)
	                    {
	                        return j + 1;
	                    }
	                }
	            }
		}

	    return -1; 
	}

    /// <summary>
    /// Each vehicle's value is its entry in block nextLevelIdx minus its entry in the block before.
    /// With the layout {1,0,2,1,3,2} and nextLevelIdx 1, both vehicles get 1 (2-1 and 1-0).
    /// nextLevelIdx must be at least 1 and its block must exist, or indexing throws.
    /// </summary>
    public Dictionary<string, int> GetListOfChanges(int nextLevelIdx)
    {
        if (vehicleIDs == null)
            return null;

        Dictionary<string, int> result = new Dictionary<string, int>();
        
        for (int i=0; i < vehicleIDs.Length; ++i)
        {
            // Assigning through the indexer means a repeated id in vehicleIDs keeps only its last
            // difference.
            result[vehicleIDs[i]] = capacityLevels[vehicleIDs.Length * nextLevelIdx + i] - capacityLevels[vehicleIDs.Length * (nextLevelIdx - 1) + i];
        }

        return result;
    }

    //returns a dictionary holding the vehicle unlocked at the given level, or null if there are no vehicles.
    public Dictionary<string, int> GetNewVehicle(int nextLevelIdx)
    {
        if (vehicleIDs == null)
            return null;

        Dictionary<string, int> result = new Dictionary<string, int>();
        // Unlike the other lookups, this indexes vehicleIDs directly by level, so it needs one id
        // per level and throws when nextLevelIdx is out of range; the value is always 1.
        result[vehicleIDs[nextLevelIdx]] = 1; 
        return result; 
    }
}

/// <summary>
/// Per-level prices and build times are parallel arrays sized by the data, with numLevels stored
/// beside them unchecked.
/// </summary>
public class Vehicle
{
    public string id;
    public string name;
    public VehicleClass classType;
    public int numLevels;
    public int[] prices;
    public int[] buildTimes;
    public string info;


    public Vehicle(string _id, string _name,VehicleClass _classType, int _numLevels, int[] _prices, int[] _buildTimes, string _infoString)
    {
        id = _id;
        name = _name;
        classType = _classType;
        numLevels = _numLevels;
        prices = _prices;
        buildTimes = _buildTimes;
        info = _infoString;
    }
}
/// <summary>
/// Each capacity and rate array is a separate per-level table.
/// </summary>
public class Cargo : Vehicle
{
    public int[] mineCapacity;
    public int[] harvestCapacity;
    public int[] collectionRate;
    public int[] vehicleCapacity;
    public int[] itemCapacity;

    public Cargo(string _id, string _name, VehicleClass _classType, int _numLevels, int[] _prices, int[] _buildTimes, string _infoString, int[] _mineCapacity, int[] _harvestCapacity, int[] _collectionRate, int[] _vehicleCapacity, int[] _itemCapacity) : base(_id, _name, _classType, _numLevels, _prices, _buildTimes, _infoString)
	{
        mineCapacity = _mineCapacity;
        harvestCapacity = _harvestCapacity;
        collectionRate = _collectionRate;
        vehicleCapacity = _vehicleCapacity;
        itemCapacity = _itemCapacity;
	}
}

/// <summary>
/// Weapon, armor and fuel arrays are per-level tables, while the vectors pack several scalar stats
/// into one field.
/// </summary>
public class Fighter : Vehicle
{
    public int[] weaponLevel;
    public int[] armorLevel;
    public int[] fuelLevel;
    public Vector2 fuelConsumption;
    public Vector2 shooting; // offensepower, defensepower
    public Vector3 overheat; //overheatpercent, overheatcap, overheatdecay
    public string vehicleSpecificData; 
    public int unlockPrice; //price to unlock a vehicle in the port

    public Fighter(string _id, string _name, VehicleClass _classType, int _numLevels, int[] _prices, int[] _buildTimes, string _infoString, int[] _weaponLevel, int[] _armorLevel, int[] _fuelLevel, Vector2 _fuelConsumption, Vector2 _shooting, Vector3 _overheat, string _vehicleSpecificData, int _unlockPrice) : base(_id, _name, _classType, _numLevels, _prices, _buildTimes, _infoString)
    {
        weaponLevel = _weaponLevel;
        armorLevel = _armorLevel;
        fuelLevel = _fuelLevel;
        fuelConsumption = _fuelConsumption;
        shooting = _shooting;
        overheat = _overheat;
        vehicleSpecificData = _vehicleSpecificData; 
        unlockPrice = _unlockPrice;
    }
}

/// <summary>
/// Droid does not derive from Vehicle, so it repeats the id, name, level, price and build-time
/// fields, and it carries its own currency type.
/// </summary>
public class Droid
{
    public string id;
    public string name;
    public int numLevels;
    public int[] prices;
    public int[] buildTimes;
    public string info;

    public PaymentType currencyType; 
    public int hp;
    public int speed;
    public Vector4 mine; //level, amount/tick, tickrate
    public Vector4 harvest; //level, amount/tick, tickrate
    /// <summary>
    /// Holds three values packed into a Vector3.
    /// </summary>
    public Vector3 repair; //amountadded, workcost, tickrate

    public Droid(string _id, string _name, int _numLevels, int[] _prices, int[] _buildTimes, string _infoString, PaymentType _currencyType, int _hp, int _speed, Vector4 _mine, Vector4 _harvest, Vector3 _repair)
    {
        id = _id;
        name = _name;
        numLevels = _numLevels;
        prices = _prices;
        buildTimes = _buildTimes;
        info = _infoString;

        currencyType = _currencyType; 
        hp = _hp;
        speed = _speed;
        mine = _mine;
        harvest = _harvest;
        repair = _repair;
    }
}
