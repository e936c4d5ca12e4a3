// Stand-in for the Rewired input package: players whose actions read the engine's Input by action name.
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public static readonly PlayerHelper players = new PlayerHelper();

		public sealed class PlayerHelper
		{
			internal PlayerHelper() { }

			public Player GetPlayer(int playerId)
			{
				return new Player();
			}
		}
	}

	// The host sets each action as an axis or button of that name (Input.SetAxis / Input.SetButton).
	public class Player
	{
		internal Player() { }

		public float GetAxis(string actionName)
		{
			return Input.GetAxis(actionName);
		}

		public bool GetButton(string actionName)
		{
			return Input.GetButton(actionName);
		}
	}
}
