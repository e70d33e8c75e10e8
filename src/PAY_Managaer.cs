using UnityEngine;

/// <summary>
/// Gives the item popup's offers: by purchase only when the store answers paid, or by watching an ad.
/// itemID {1,0} gives a full timer, {2,0} continues after game over with 3 items, the others give 3 items.
/// </summary>
public class PAY_Managaer : MonoBehaviour {
	public static PAY_Managaer instance;

	void Awake ()
	{
		instance = this;
	}

	public void SetContentIAP (int[] itemID)
	{
		AppStore.Purchase ("offer" + itemID [0] + itemID [1], (bool paid) => {
			if (paid) {
				GiveReward (itemID);
			} else {
				PopupManager.instance.ShowPopupFail ("sms");
			}
		});
	}

	public void SetContentAD (int[] itemID)
	{
		StartAdmob.current.ShowInterstitial ();
		GiveReward (itemID);
	}

	void GiveReward (int[] itemID)
	{
		if (itemID [0] == 1 && itemID [1] == 0) {
			BoardController.instance.ResetTime ();
			return;
		}
		GameManager.instance.NumItem += 3;
		BoardController.instance.barController.UpdateSwapNumber (GameManager.instance.NumItem);
		if (itemID [0] == 2) {
			PopupManager.instance.ClosePopupLeaderboard ();
			BoardController.instance.ContinueAndSwap ();
		}
	}
}
