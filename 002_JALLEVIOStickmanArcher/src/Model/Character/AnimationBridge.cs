/*
 * Wraps a Spine SkeletonAnimation and its MeshRenderer so callers can play clips on track 0, pause
 * or rescale time, set sorting, and receive one-shot callbacks. A caller assigns OnStartAnimation,
 * OnCompleteAnimation or OnEventAnimation, then calls PlayAnimation, which hooks the matching
 * Spine state events. Each handler runs its callback at most once, then unhooks itself and clears
 * it. OnDisable drops every hook and callback, so they must be set again after the object is
 * re-enabled.
 */
namespace JALLEVIO.StickmanArcher.Model.Character
{
	using Spine;
	using Spine.Unity;
	using System;
	using UnityEngine;

	// This class use to displaying and control animation without logic implement

	public class AnimationBridge : MonoBehaviour
	{
		[SerializeField] private SkeletonAnimation actorSpine;
		[SerializeField] private Character character;
		[SerializeField] private MeshRenderer render;

		private bool isPause;
		private Action onStartAnimation;
		private Action onCompleteAnimation;
		private Action<Spine.Event> onEventAnimation;

		public Action OnStartAnimation { get => this.onStartAnimation; set => this.onStartAnimation = value; }
		public Action OnCompleteAnimation { get => this.onCompleteAnimation; set => this.onCompleteAnimation = value; }
		public Action<Spine.Event> OnEventAnimation { get => this.onEventAnimation; set => this.onEventAnimation = value; }
		public SkeletonAnimation ActorSpine { get => this.actorSpine; }
		public string SortLayer { get => this.render.sortingLayerName; set => this.render.sortingLayerName = value; }
		public bool IsPause { get => this.isPause; }
		public bool Loop { get => this.actorSpine.loop; set => this.actorSpine.loop = value; }
		public int OrderLayer { get => this.render.sortingOrder; set => this.render.sortingOrder = value; }

		private void OnDisable ()
		{
			this.actorSpine.clearStateOnDisable = true;
			this.actorSpine.AnimationState.Start -= this.AnimationState_Start;
			this.actorSpine.AnimationState.Complete -= this.AnimationState_Complete;
			this.actorSpine.AnimationState.Event -= this.AnimationState_Event;
			this.onStartAnimation = null;
			this.onEventAnimation = null;
			this.onCompleteAnimation = null;
		}

		public void Pause()
		{
			this.isPause = true;
			this.actorSpine.timeScale = 0;
		}

		/// <summary>
		/// Restores speed 1, not a rate set earlier through SetTimneScale.
		/// </summary>
		public void UnPause ()
		{
			this.isPause = false;
			this.actorSpine.timeScale = 1;
		}
		public void SetTimneScale(float time)
		{
			// While paused the request is dropped, so a pause keeps timeScale at 0 until UnPause.
			if (!this.isPause)
				this.actorSpine.timeScale = time;
		}

		public void PlayAnimation(string animationName, bool loop = false)
		{
			// Handlers are removed before being added, so repeated calls never stack duplicates.
			// Removing a handler that is not attached does nothing.
			this.actorSpine.AnimationState.Start -= this.AnimationState_Start;
			this.actorSpine.AnimationState.Complete -= this.AnimationState_Complete;
			this.actorSpine.AnimationState.Event -= this.AnimationState_Event;
			this.actorSpine.AnimationState.Start += this.AnimationState_Start;
			this.actorSpine.AnimationState.Complete += this.AnimationState_Complete;
			this.actorSpine.AnimationState.Event += this.AnimationState_Event;
			// Replaces whatever clip track 0 is playing. With loop false the clip plays once.
			this.actorSpine.AnimationState.SetAnimation(0, animationName, loop);
		}

		private void AnimationState_Event (TrackEntry trackEntry, Spine.Event e)
		{
			// Only the first Spine event after hooking reaches the callback. A callback assigned
			// from inside it is erased on the lines that follow.
			if (this.onEventAnimation != null)
				this.onEventAnimation(e);
			this.actorSpine.AnimationState.Event -= this.AnimationState_Event;
			this.onEventAnimation = null;
		}

		/// <summary>
		/// One-shot: with a looping animation this runs after the first loop only. The handler is
		/// cleared before the callback runs, so a callback that plays the next animation keeps the
		/// completion it sets for it.
		/// </summary>
		private void AnimationState_Complete (TrackEntry trackEntry)
		{
			Action onComplete = this.onCompleteAnimation;
			this.actorSpine.AnimationState.Complete -= this.AnimationState_Complete;
			this.onCompleteAnimation = null;
			if (onComplete != null)
				onComplete();
		}

		private void AnimationState_Start (TrackEntry trackEntry)
		{
			// The callback is cleared after it runs, so a start callback assigned inside it is
			// lost.
			if (this.onStartAnimation != null)
				this.onStartAnimation();
			this.actorSpine.AnimationState.Start -= this.AnimationState_Start;
			this.onStartAnimation = null;
		}
	}
}
