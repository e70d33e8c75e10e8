using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;

/// <summary>
/// Fills the leaderboard rows from the game server: one copy of PopupManager.LeaderboardEntry a row, with
/// rank, name and score in its children 0 to 2.
/// </summary>
public class Leaderboard : MonoBehaviour {
	public static Leaderboard instance;
	public Transform content;

	void Awake ()
	{
		instance = this;
	}

	public void GetLeaderboard ()
	{
		new LeaderboardDataRequest ().Send ((response) => {
			// Old rows are removed first so a refresh does not duplicate them.
			foreach (Transform child in content) {
				Destroy (child.gameObject);
			}
			if (response.HasErrors) {
				Debug.Log ("Leaderboard failed");
				return;
			}
			foreach (var entry in response.Data) {
				GameObject row = Instantiate (PopupManager.instance.LeaderboardEntry);
				row.transform.SetParent (content);
				row.transform.GetChild (0).GetComponent<Text> ().text = entry.Rank.ToString ();
				row.transform.GetChild (1).GetComponent<Text> ().text = entry.UserName;
				row.transform.GetChild (2).GetComponent<Text> ().text = entry.JSONData ["score"].ToString ();
				row.SetActive (true);
			}
		});
	}
}
