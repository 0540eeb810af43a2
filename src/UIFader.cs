/*
 * Fades a full-screen black overlay clip on the overlay camera's stage in or out. StartFade takes
 * a FadeMessage and records start and end alpha and times; LateUpdate interpolates the alpha by
 * real time, so game time scaling does not affect it. When a fade ends the final alpha is set, the
 * overlay hides if nearly transparent, and the message's callback runs once.
 */
using System;
using pumpkin.display;
using UnityEngine;

public class UIFader : MonoBehaviour
{
	public enum FadeType
	{
		FadeIn,
		FadeOut
	}

	/// <summary>
	/// Read-only request for StartFade; Callback is optional and may be null.
	/// </summary>
	public class FadeMessage
	{
		protected UIFader.FadeType type;

		protected float duration;

		protected Action callback;

		public UIFader.FadeType Type
		{
			get
			{
				return this.type;
			}
		}

		public float Duration
		{
			get
			{
				return this.duration;
			}
		}

		public Action Callback
		{
			get
			{
				return this.callback;
			}
		}

		public FadeMessage(UIFader.FadeType _type, float _duration, Action _callback = null)
		{
			this.type = _type;
			this.duration = _duration;
			this.callback = _callback;
		}
	}

	protected Stage stage;

	protected MovieClip fadeOverlay;

	protected float fadeStartTime;

	protected float fadeStartValue;

	protected float fadeEndTime = -1f;

	protected float fadeEndValue;

	protected Action fadeCompleted;

	private void Awake()
	{
		// The camera name is set before reading the instance's stage; without a stage no overlay
		// is made and later fades do nothing.
		MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
		this.stage = MovieClipOverlayCameraBehaviour.instance.stage;
		if (this.stage == null)
		{
			return;
		}
		this.fadeOverlay = new MovieClip("Flash/Utils.swf:mcBlackFadeSpriteClass");
		this.fadeOverlay.visible = true;
		// Stage size is screen size divided by stage scale; scaling the clip to 1.5 times that
		// makes it larger than the screen on both axes.
		float stageWidth = (float)Screen.width / this.stage.scaleX;
		float stageHeight = (float)Screen.height / this.stage.scaleY;
		this.fadeOverlay.scaleX = stageWidth * 1.5f / this.fadeOverlay.width;
		this.fadeOverlay.scaleY = stageHeight * 1.5f / this.fadeOverlay.height;
		this.stage.addChild(this.fadeOverlay);
	}

	private void LateUpdate()
	{
		// When the stage instance changes, the existing overlay is added to the new one so fades
		// stay visible.
		if (this.stage != MovieClipOverlayCameraBehaviour.instance.stage)
		{
			this.stage = MovieClipOverlayCameraBehaviour.instance.stage;
			if (this.stage != null && this.fadeOverlay != null)
			{
				this.stage.addChild(this.fadeOverlay);
			}
		}
		this.UpdateFade();
	}

	protected void UpdateFade()
	{
		// A fadeEndTime of -1 marks no fade in progress.
		if (this.fadeEndTime > 0f)
		{
			if (this.fadeEndTime > this.fadeStartTime)
			{
				float realtimeSinceStartup = Time.realtimeSinceStartup;
				float progress = Mathf.Clamp01((realtimeSinceStartup - this.fadeStartTime) / (this.fadeEndTime - this.fadeStartTime));
				float remaining = 1f - progress;
				this.fadeOverlay.alpha = this.fadeStartValue * remaining + this.fadeEndValue * progress;
				if (realtimeSinceStartup > this.fadeEndTime)
				{
					this.fadeOverlay.alpha = this.fadeEndValue;
					this.fadeEndTime = -1f;
					if ((double)this.fadeEndValue < 0.01)
					{
						this.fadeOverlay.visible = false;
					}
					if (this.fadeCompleted != null)
					{
						this.fadeCompleted();
					}
				}
			}
			else
			{
				// A zero-length fade, where the start alpha already equals the target, snaps to
				// the end value and fires the callback at once.
				this.fadeOverlay.alpha = this.fadeEndValue;
				this.fadeEndTime = -1f;
				if ((double)this.fadeEndValue < 0.01)
				{
					this.fadeOverlay.visible = false;
				}
				if (this.fadeCompleted != null)
				{
					this.fadeCompleted();
				}
			}
		}
	}

	private void StartFade(UIFader.FadeMessage message)
	{
		if (this.fadeOverlay == null)
		{
			return;
		}
		if (!this.fadeOverlay.visible)
		{
			this.fadeOverlay.visible = true;
		}
		this.fadeStartTime = Time.realtimeSinceStartup;
		this.fadeStartValue = this.fadeOverlay.alpha;
		// Duration is scaled by the alpha distance left: fading out from 0.4 with Duration 2 ends
		// 2 × 0.6 = 1.2 s later, and a fade out starting at alpha 1 has zero length.
		switch (message.Type)
		{
		case UIFader.FadeType.FadeIn:
			this.fadeEndValue = 0f;
			this.fadeEndTime = this.fadeStartTime + message.Duration * (this.fadeStartValue - this.fadeEndValue);
			break;
		case UIFader.FadeType.FadeOut:
			this.fadeEndValue = 1f;
			this.fadeEndTime = this.fadeStartTime + message.Duration * (this.fadeEndValue - this.fadeStartValue);
			break;
		}
		this.fadeCompleted = message.Callback;
	}
}
