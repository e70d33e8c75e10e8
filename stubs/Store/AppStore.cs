// Stand-in for the app store's billing: a purchase is answered a second after it is asked (after the store's
// own dialog) and the answer is unpaid; only a test's own call may make it answer paid.
using System;
using System.Collections;
using UnityEngine;

public static class AppStore
{
	/// <summary>Only a test sets this.</summary>
	public static bool answerPaid;

	public static void Purchase (string productId, Action<bool> onResult)
	{
		Debug.Log ("[store] purchase of " + productId + " asked");
		Host.Run (null, Answer ());

		IEnumerator Answer ()
		{
			yield return new WaitForSeconds (1f);
			Debug.Log ("[store] " + productId + (answerPaid ? " paid" : " not paid"));
			onResult (answerPaid);
		}
	}
}
