/// <summary>
/// In-game texts read by PopupManager by index; entries nothing reads stay empty.
/// </summary>
public static class Language
{
	public static string[] languageIngame = {
		"Receive 3 items !",
		"",
		"",
		"",
		"",
		"Click ad to receive them.",
		"",
		"Cost: 0.99 USD",
		"",
		"Payment failed ! Please try again.",
		"Could not connect to Facebook ! Please try again.",
		"Success ! Thank you !",
		"Do you enjoy the game ? Rate it 5 stars !",
		"Invite your friends to play with you !",
		"Send an SMS to receive 3 items.",
		"Running out of time ! Send an SMS to receive more time."
	};
}
