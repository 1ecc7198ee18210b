// Stand-in for Rewired's ReInput.PlayerHelper: the players of the Input Manager.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
	public static partial class ReInput
	{
		public sealed class PlayerHelper
		{
			/// <summary>The id of the system player, which is not one of the game's players.</summary>
			public const int SystemPlayerId = 9999999;

			private readonly List<Player> players = new List<Player>();
			private readonly Player systemPlayer = new Player(SystemPlayerId, "SYSTEM", "System");

			internal PlayerHelper(int playerCount)
			{
				for (int i = 0; i < playerCount; i++)
				{
					players.Add(new Player(i, "Player" + i, "Player " + (i + 1)));
				}
			}

			/// <summary>The game's players, ids 0..n-1.</summary>
			public IList<Player> Players => players.AsReadOnly();

			/// <summary>The system player followed by the game's players.</summary>
			public IList<Player> AllPlayers => new[] { systemPlayer }.Concat(players).ToList().AsReadOnly();

			public Player GetPlayer(int playerId)
			{
				if (playerId == SystemPlayerId)
				{
					return systemPlayer;
				}
				return playerId >= 0 && playerId < players.Count ? players[playerId] : null;
			}

			public Player GetPlayer(string name) => AllPlayers.FirstOrDefault(p => p.name == name);
		}
	}
}
