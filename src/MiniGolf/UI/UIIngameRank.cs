/*
 * Maintains the in-game leaderboard panel, with a toggle that shows or hides it and one rank row
 * per player placed in a fixed slot container. InitializeLeaderboard builds the rows and the
 * player list. UpdateLeaderboard re-sorts that list and moves the rows into slots by their order.
 * OnPlayerQuit parks a leaving player's row in the last slot.
 */
namespace MiniGolf.UI
{
	using System.Collections.Generic;
	using UnityEngine;
	using MiniGolf.UI.Elements;
	using System.Linq;
	using UnityEngine.UI;

	public class UIIngameRank : MonoBehaviour
	{

		public GameObject LeaderboardButton;
		private bool ToggleLeaderboard;
		public GameObject LeaderboardContainer;
		public List<Transform> LeaderboardContainers = new List<Transform>();
		public GameObject RankItemPrefab;
		public Image arrowImage;

		/// <summary>
		/// Rows are keyed by player ID; Add throws on a repeated ID, so each player needs a
		/// distinct ID.
		/// </summary>
		public Dictionary<uint, UIIngameRankItem> RankItems = new Dictionary<uint, UIIngameRankItem>();

		/// <summary>
		/// Shared order used by UpdateLeaderboard; the player at index i is shown in
		/// LeaderboardContainers[i].
		/// </summary>
		private List<GolfPlayer> players = new List<GolfPlayer>();

        public bool IsLeaderboardOpen { get { 
				return ToggleLeaderboard; 
		    }}

		public void Signal_OnLeaderBoardButtonClick()
		{
			ToggleLeaderboard = !ToggleLeaderboard;
			UIManager.Instance.Get<UIIngame>().DisableTapPrompt();
			LeaderboardContainer.SetActive(ToggleLeaderboard);
			// The arrow's x scale flips between 1 when open and -1 when closed; y stays -1.
			arrowImage.transform.localScale = new Vector3(ToggleLeaderboard ? 1 : -1, -1, 1);

		}

		public void InitializeLeaderboard()
		{


			LeaderboardContainer.SetActive(false);
			ToggleLeaderboard = false;


			for (int i = 0; i < LeaderboardContainers.Count; i++)
			{
				LeaderboardContainers[i].gameObject.SetActive(false);
			}



			foreach (var rank in RankItems.Values)
			{
				Destroy(rank.gameObject);
			}

			RankItems.Clear();
			players.Clear();
			players.AddRange(GameManager.Instance.GetPlayers());
			// The local player is appended after the others, and each player takes the container
			// at its index, so there must be at least as many containers as players.
			players.Add(GameManager.Instance.ThePlayer);

			for (int i = 0; i < players.Count; i++)
			{
				var rank = GameObject.Instantiate(RankItemPrefab, LeaderboardContainers[i], false);
				rank.transform.localScale = Vector3.one;
				rank.SetActive(true);
				LeaderboardContainers[i].gameObject.SetActive(true);
				var rankItem = rank.GetComponent<UIIngameRankItem>();

				if (players[i].IsPlayer())
				{
					if (string.IsNullOrEmpty(players[i].Nickname))
					{
						rankItem.Setup(players[i].PlayerDisplayName, true);
					}
					else
					{
						rankItem.Setup(players[i].Nickname, true);
					}

				}
				else
				{
					rankItem.Setup(players[i].Nickname, false);
				}

				// The initial rank comes from the player itself; later updates use the list
				// position instead.
				rankItem.UpdatePosition(players[i].TotalScore, players[i].GetCurrentRank(), false);
				RankItems.Add(players[i].ID, rankItem);
			}
		}

		public void UpdateLeaderboard()
		{


			// Most holes completed sort first, then the lowest score, with zero treated as 100 so
			// players without a score fall behind (scores 0 and 5 compare as 100 and 5), then the
			// shorter HoleInTime.
			players = players.OrderByDescending(c => c.LastHoleCompleted)
				.ThenBy(c => c.TotalScore == 0 ? 100 : c.TotalScore)
				.ThenBy(c => c.HoleInTime).ToList();


			for (int i = 0; i < players.Count; i++)
			{
				var rankItem = RankItems[players[i].ID];

				rankItem.UpdatePosition(players[i].TotalScore, i + 1, players[i].LastHoleCompleted);
				rankItem.GetComponent<RectTransform>().SetParent(LeaderboardContainers[i], false);
			}
		}

		public void OnPlayerQuit(GolfPlayer player)
		{
			var rankItem = RankItems[player.ID];
			// Uses the slot just past the remaining players: with four players the quitter's row
			// moves to slot 3, and after removal the re-sort fills slots 0 to 2, leaving it last.
			rankItem.GetComponent<RectTransform>().SetParent(LeaderboardContainers[players.Count - 1], false);
			players.Remove(player);
			rankItem.SetAsQuitted();
			UpdateLeaderboard();

		}


	}
}
