using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

// Shows the short texts that fly over the game (bonus, low energy, end of level, ready/go) on the uniSWF stage and
// takes each away after its time; paused flyers hold still.
public class FlyerManager : MonoBehaviour
{
	public class Flyier
	{
		public enum FlyierType
		{
			Text,
			GoodEnd,
			ReadyGo
		}

		public FlyierType type;

		public string key1;

		public string key2;

		public int x;

		public int y;

		public MovieClip mc;

		public float age;

		public float duration;

		/// <summary>
		/// key2 stays null; only a ReadyGo flyer reads it
		/// </summary>
		public Flyier(FlyierType _type, string _key, int _x, int _y) : this(_type, _key, null, _x, _y)
		{
		}

		public Flyier(FlyierType _type, string _key1, string _key2, int _x, int _y)
		{
			type = _type;
			key1 = _key1;
			key2 = _key2;
			x = _x;
			y = _y;
		}
	}

	protected float textDuration = 2f;

	protected float textRise = 60f;

	protected float goodEndDuration = 3f;

	protected float readyGoDuration = 2f;

	protected List<Flyier> flyiers = new List<Flyier>();

	protected bool paused;

	/// <summary>
	/// the frame shown is the one labelled with the type's name, so the clip's labels must match
	/// Text, GoodEnd and ReadyGo
	/// </summary>
	private void CreateFlyier(Flyier flyier)
	{
		switch (flyier.type)
		{
		case Flyier.FlyierType.Text:
			flyier.duration = textDuration;
			break;
		case Flyier.FlyierType.GoodEnd:
			flyier.duration = goodEndDuration;
			break;
		case Flyier.FlyierType.ReadyGo:
			flyier.duration = readyGoDuration;
			break;
		}
		flyier.mc = new MovieClip(AS2_Interface.SWFPath + "mcFlyierClass");
		flyier.mc.name = "mcFlyier";
		flyier.mc.gotoAndStop(flyier.type.ToString());
		// the flyer does not catch clicks meant for the interface below it
		flyier.mc.mouseEnabled = false;
		flyier.mc.x = flyier.x;
		flyier.mc.y = flyier.y;
		flyier.mc.getChildByName<TextField>("tfFlyier").text = Localizations.Instance.translate(flyier.key1);
		MovieClipOverlayCameraBehaviour.instance.stage.addChild(flyier.mc);
		flyiers.Add(flyier);
	}

	public void PauseFlyiers()
	{
		paused = true;
	}

	public void UnpauseFlyiers()
	{
		paused = false;
	}

	private void Update()
	{
		if (paused)
		{
			return;
		}
		// while paused nothing ages, so no flyer moves, fades or is removed
		float dt = TimeManager.Instance.MasterSource.DeltaTime;
		// walks backwards so that RemoveAt does not skip the flyer after a removed one
		for (int i = flyiers.Count - 1; i >= 0; i--)
		{
			Flyier flyier = flyiers[i];
			flyier.age += dt;
			// key1 was translated once, at creation
			if (flyier.age >= flyier.duration)
			{
				MovieClipOverlayCameraBehaviour.instance.stage.removeChild(flyier.mc);
				flyiers.RemoveAt(i);
				continue;
			}
			float t = flyier.age / flyier.duration;
			if (flyier.type == Flyier.FlyierType.Text)
			{
				// the stage's y points down, so the text rises textRise pixels over its life: 30
				// above its start at t 0.5
				flyier.mc.y = flyier.y - textRise * t;
			}
			else if (flyier.type == Flyier.FlyierType.ReadyGo && t >= 0.5f)
			{
				// ready for the first half, go for the second
				flyier.mc.getChildByName<TextField>("tfFlyier").text = Localizations.Instance.translate(flyier.key2);
			}
			// fades out over its last quarter
			flyier.mc.alpha = Mathf.Clamp01((1f - t) * 4f);
		}
	}

	// the level is left: its flyers go with it
	private void OnExitGame()
	{
		foreach (Flyier flyier in flyiers)
		{
			MovieClipOverlayCameraBehaviour.instance.stage.removeChild(flyier.mc);
		}
		flyiers.Clear();
	}
}
