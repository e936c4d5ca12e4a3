/*
 * Defines the message objects the game passes around. Each subclass holds the data for one kind of
 * event and is tagged with a listener category such as gameplay, vehicle, graphics or debug.
 * Building one hands it straight to the messenger, and the handler name comes from the class name.
 * Creating a message with new is therefore enough to deliver it, as BuildTrigger and Bullet do
 * without keeping the instance.
 */
using UnityEngine;

//*********************
//**** MESSAGE DATA ***
//*********************
	
[System.Serializable]
public class Message
{
	public string listenerType;
	public string functionName;
	
	/// <summary>
	/// Send runs inside this base constructor, before a subclass constructor body assigns its own
	/// fields, and only when a messenger instance exists; without one the message is built but
	/// never sent.
	/// </summary>
	public Message(string type)
	{
		listenerType = type;
		// Substring(7) strips the seven-letter Message prefix, so MessageBuildLocation gets the
		// handler name _BuildLocation; GetType().ToString() includes any namespace, so these
		// classes must keep the prefix and stay outside a namespace for the name to come out
		// right.
		functionName = "_"+GetType().ToString().Substring(7);
		if(Messenger.instance)
			Messenger.instance.Send(this);
	}
}


//----------------- MESSAGES -------------------
[System.Serializable] public class MessageInventoryCounter
	: Message
{
	public string name;
	public int count;
	public MessageInventoryCounter(string name,int count)
		: base("gameplay")
	{
		this.name = name;
		this.count = count;
	}
}
[System.Serializable] public class MessageAddResource
	: Message
{
	public BuildType type;
	public int amount;
	public MessageAddResource(BuildType type,int amount) : base("gameplay") {
		this.type = type;
		this.amount = amount;
	}
}
[System.Serializable] public class MessageGraphics
	: Message
{
	public int setting;
	/// <summary>
	/// Graphics settings go to their own listener, apart from gameplay.
	/// </summary>
	public MessageGraphics(int setting) : base("graphics") {
		this.setting = setting;
	}
}
/// <summary>
/// Boarding and exiting share the vehicle listener; boarding also carries the vehicle state.
/// </summary>
[System.Serializable] public class MessageBoardVehicle
	: Message
{
	public Transform trans;
	public VehicleState type;
	public MessageBoardVehicle(Transform trans,VehicleState type) : base("vehicle") {
		this.trans = trans;		
		this.type = type;
	}
}
[System.Serializable] public class MessageExitVehicle
	: Message
{
	public Transform trans;
	public MessageExitVehicle(Transform trans) : base("vehicle") {
		this.trans = trans;
	}
}
[System.Serializable] public class MessageDestroyLimb
	: Message
{
	public int LimbID;
	/// <summary>
	/// This is the one message sent to the debug listener.
	/// </summary>
	public MessageDestroyLimb(int _id) : base("debug") {
		LimbID = _id;
	}
}

[System.Serializable] public class MessageTextPopUp
: Message
{
	public Vector3 hitPos;
	public int pointAmount;
	public string type;
	/// <summary>
	/// type is a free string, not an enum, so senders and whatever reads this message must agree on
	/// its spelling.
	/// </summary>
	public MessageTextPopUp(Vector3 hitPos,int pointAmount,string type) : base("gameplay") {
		this.hitPos = hitPos;
		this.pointAmount = pointAmount;
		this.type = type;
	}

}
[System.Serializable] public class MessageInventoryGrab
: Message
{
	public string vehicle;
	public bool last;
	public MessageInventoryGrab(string vehicle,bool last) : base("gameplay") {
		this.vehicle = vehicle;
		this.last = last;
	}
}

[System.Serializable] public class MessageBuild 
: Message
{
	public string name;
	public Vector3 position;
	public BuildType type;
	public GameObject node;

	/// <summary>
	/// node carries the site object itself, which MessageBuildLocation below leaves out.
	/// </summary>
	public MessageBuild(string name,Vector3 position,BuildType type,GameObject node) : base("gameplay") {
		this.name = name;
		this.position = position;
		this.type = type;
		this.node = node;
	}
}

[System.Serializable] public class MessageBuildLocation 
: Message
{
	public string name;
	public Vector3 position;
	public BuildType type;
	
	public MessageBuildLocation(string name,Vector3 position,BuildType type) : base("gameplay") {
		this.name = name;
		this.position = position;
		this.type = type;
	}
}

[System.Serializable] public class MessageHealth
: Message
{
	public int healthAmount;
	public MessageHealth(int healthAmount) : base("gameplay") {
		this.healthAmount = healthAmount;
	}
}
/// <summary>
/// Carries no data; the derived handler name alone identifies the event.
/// </summary>
[System.Serializable] public class MessageKillEnemy
: Message
{
	public MessageKillEnemy() : base("gameplay") {
	}
}

[System.Serializable] public class MessagePlayerDead
: Message
{
	public MessagePlayerDead() : base("gameplay") {
	}
}

[System.Serializable] public class MessagePoints  
	: Message {

	public int pointAmount;
	
	public MessagePoints(int pointAmount) : base("gameplay") {
		this.pointAmount = pointAmount;
	}
}
[System.Serializable] public class MessageMoney 
	: Message {

	public int amount;
	
	public MessageMoney(int amount) : base("gameplay") {
		this.amount = amount;
	}
}

[System.Serializable] public class MessagePlayerHit
	: Message {

	public Vector3 direction;
	public float damage;
	public string enemyType;
	public float velocity;

	/// <summary>
	/// Bullet fills this with its forward direction, its damage, the kind "Bullet" and its speed as
	/// velocity.
	/// </summary>
	public MessagePlayerHit(Vector3 direction,float damage,string enemyType,float velocity) : base("gameplay") {
		this.direction = direction;
		this.damage = damage;
		this.enemyType = enemyType;
		this.velocity = velocity;
	}
}

[System.Serializable] public class MessageProximity
	: Message {
	public Vector3 position;
	public float radius;

	public MessageProximity(Vector3 position,float radius) : base("gameplay") {
		this.position = position;
		this.radius = radius;
	}
}
[System.Serializable] public class MessageExplosion
	: Message {
	public Vector3 position;
	public float radius;

	/// <summary>
	/// Same fields as MessageProximity; only the class, and so the handler name _Explosion, tells
	/// them apart.
	/// </summary>
	public MessageExplosion(Vector3 position,float radius) : base("gameplay") {
		this.position = position;
		this.radius = radius;
	}
}

[System.Serializable] public class MessageAlertNeighbors 
	: Message {
	public Vector3 position;

	public MessageAlertNeighbors(Vector3 position) : base("gameplay") {
		this.position = position;
	}
}
[System.Serializable] public class MessageEnemyKilled
: Message{
	public MessageEnemyKilled() : base("gameplay") {
	}
}

[System.Serializable] public class MessageSurvivalEnemyKilled
: Message
{
	public string enemyType;
	/// <summary>
	/// Unlike MessageEnemyKilled, this kill message names the enemy type.
	/// </summary>
	public MessageSurvivalEnemyKilled(string enemyType)
		: base("gameplay")
	{
		this.enemyType = enemyType;
	}
}
[System.Serializable] public class MessagePickup
: Message{
	public PickupType type;
	public MessagePickup(PickupType type)
		: base("gameplay")
	{
		this.type = type;
	}
}

[System.Serializable] public class MessageEnterDungeon
: Message{
	public MessageEnterDungeon() : base("gameplay") {
	}
}

[System.Serializable] public class MessageExitDungeon
: Message{
	public MessageExitDungeon() : base("gameplay") {
	}
}

[System.Serializable] public class MessageSetAllMonstersToKill
: Message{
	public MessageSetAllMonstersToKill() : base("gameplay") {
	}
}

[System.Serializable] public class MessagePlayerLightingTarget
: Message
{
	public Transform newTarget;
	public MessagePlayerLightingTarget(Transform newTarget)
		: base("gameplay")
	{
		this.newTarget = newTarget;
	}
}
