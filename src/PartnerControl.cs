using UnityEngine;

/// <summary>
/// Partner settings set in the scene; testEnable gives a short game time for a partner's test build.
/// </summary>
public class PartnerControl : MonoBehaviour {
	public static PartnerControl instance;
	public bool testEnable = false;

	void Awake ()
	{
		instance = this;
	}
}
