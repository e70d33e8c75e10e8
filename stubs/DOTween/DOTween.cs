// Stand-in for DOTween (DG.Tweening): a tween jumps to its end once its duration has passed, then calls
// OnComplete; an animation component records which way it last played. Only the members the scripts call.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		OutBack
	}

	public delegate void TweenCallback ();

	public class Tweener
	{
		internal TweenCallback onComplete;

		public Tweener SetEase (Ease ease)
		{
			return this;
		}

		public Tweener OnComplete (TweenCallback action)
		{
			onComplete = action;
			return this;
		}
	}

	public class DOTweenAnimation : MonoBehaviour
	{
		public bool playedForward;

		public void DOPlayForward ()
		{
			playedForward = true;
		}

		public void DOPlay ()
		{
			playedForward = true;
		}

		public void DOPlayBackwards ()
		{
			playedForward = false;
		}

		public void DORewind ()
		{
			playedForward = false;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMoveY (this Transform target, float endValue, float duration, bool snapping = false)
		{
			var tween = new Tweener ();
			Host.Run (null, Move ());
			return tween;

			IEnumerator Move ()
			{
				yield return new WaitForSeconds (duration);
				target.localPosition = new Vector3 (target.localPosition.x, endValue, target.localPosition.z);
				tween.onComplete?.Invoke ();
			}
		}
	}
}
