// Stand-in for uniSWF (pumpkin.display): the display tree of the Flash UI, its timelines and the overlay camera that
// holds the stage; written from the game's calls. The SWF art is missing: a symbol is a blank clip, a child asked
// for by name is added blank the first time (but for the few that the art lacks and the game tests for null), and a
// clip numbers its frame labels in the order they are first named.
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.text;
using pumpkin.tweener;
using UnityEngine;

namespace pumpkin.display
{
	public class DisplayObject : EventDispatcher
	{
		public string name;
		public bool visible = true;
		public float alpha = 1;
		public float x, y;
		public float scaleX = 1, scaleY = 1;
		public float rotation;
		public bool mouseEnabled = true;
		public Color colorTransform = Color.white;
		public object userData;

		public DisplayObjectContainer parent { get; internal set; }

		// blank art has no size
		public float width { get { return 0; } }
		public float height { get { return 0; } }
	}

	public class DisplayObjectContainer : DisplayObject
	{
		internal readonly List<DisplayObject> children = new List<DisplayObject>();
		public bool mouseChildrenEnabled = true;

		// "clip/child": the children that the art lacks where the game tests for null (only the maps for sale have a Buy button)
		static readonly HashSet<string> lacking = new HashSet<string> { "mcMapObj1/btBuyMap", "mcMapObj2/btBuyMap", "mcMapObj3/btBuyMap", "mcMapObj4/btBuyMap" };

		public T getChildByName<T>(string name) where T : DisplayObject, new()
		{
			if (lacking.Contains(this.name + "/" + name)) return null;
			foreach (DisplayObject child in children)
			{
				if (child.name == name) return child as T;
			}
			// A missing name adds a blank child here, unlike Flash, whose getChildByName gives
			// null.
			T blank = new T();
			blank.name = name;
			addChild(blank);
			return blank;
		}

		public void addChild(DisplayObject child)
		{
			addChildAt(child, children.Count);
		}

		public void addChildAt(DisplayObject child, int index)
		{
			if (child.parent != null) child.parent.removeChild(child);
			// An out-of-range index is clamped here; Flash throws a RangeError.
			children.Insert(Mathf.Clamp(index, 0, children.Count), child);
			child.parent = this;
		}

		public void removeChild(DisplayObject child)
		{
			// A child that is not here is ignored; Flash throws an ArgumentError.
			if (child != null && children.Remove(child)) child.parent = null;
		}

		public int getChildIndex(DisplayObject child)
		{
			return children.IndexOf(child);
		}
	}

	public class Sprite : DisplayObjectContainer
	{
	}

	public class MovieClip : Sprite
	{
		// labels[i] is frame i + 1; scripts[i] its frame script or null
		internal readonly List<string> labels = new List<string>();
		readonly List<EventDispatcher.EventCallback> scripts = new List<EventDispatcher.EventCallback>();
		int frame = 1;
		bool playing;

		public MovieClip()
		{
		}

		// symbol: "file.swf:Symbol", whose art is missing
		public MovieClip(string symbol)
		{
		}

		public int currentFrame { get { return frame; } }

		public bool isPlaying { get { return playing; } }

		// the label of the current frame or of the nearest one before it
		public string currentLabel
		{
			get { return frame < 1 || labels.Count == 0 ? null : labels[Mathf.Min(frame, labels.Count) - 1]; }
		}

		public void gotoAndStop(string label)
		{
			gotoAndStop(Frame(label));
		}

		public void gotoAndStop(int frame)
		{
			this.frame = frame;
			playing = false;
		}

		public void gotoAndPlay(string label)
		{
			gotoAndPlay(Frame(label));
		}

		public void gotoAndPlay(int frame)
		{
			this.frame = frame;
			playing = true;
		}

		public void play()
		{
			playing = true;
		}

		public void stop()
		{
			playing = false;
		}

		public void addFrameScript(string label, EventDispatcher.EventCallback script)
		{
			scripts[Frame(label) - 1] = script;
		}

		int Frame(string label)
		{
			// An unknown label becomes a new last frame here; Flash throws for a label the clip
			// lacks.
			int i = labels.IndexOf(label);
			if (i < 0)
			{
				labels.Add(label);
				scripts.Add(null);
				i = labels.Count - 1;
			}
			return i + 1;
		}

		// one frame of a playing clip: on to the next label that has a frame script, which runs;
		// with none ahead the clip stops at its last known frame
		internal void NextFrame()
		{
			for (int f = frame + 1; f <= labels.Count; f++)
			{
				if (scripts[f - 1] == null) continue;
				frame = f;
				scripts[f - 1](new CEvent("frameScript") { currentTarget = this });
				return;
			}
			frame = Mathf.Max(frame, labels.Count);
			playing = false;
		}
	}

	public class Stage : DisplayObjectContainer
	{
		// For the host: mouse over, down, up, click and out on the first visible object of that name (depth first,
		// only through visible parents). Down, up and click bubble to the parents. False when there is none.
		public bool Click(string name)
		{
			DisplayObject target = FindVisible(this, name);
			if (target == null) return false;
			Send(target, MouseEvent.MOUSE_ENTER, false);
			Send(target, MouseEvent.MOUSE_DOWN, true);
			Send(target, MouseEvent.MOUSE_UP, true);
			Send(target, MouseEvent.CLICK, true);
			Send(target, MouseEvent.MOUSE_LEAVE, false);
			return true;
		}

		// For the host: the visible tree, a line per object indented by depth: name, [current label] or [frame N], "text"
		public string Describe()
		{
			List<string> lines = new List<string>();
			Describe(this, "", lines);
			return string.Join("\n", lines);
		}

		static DisplayObject FindVisible(DisplayObjectContainer container, string name)
		{
			foreach (DisplayObject child in container.children)
			{
				if (!child.visible) continue;
				if (child.name == name) return child;
				DisplayObjectContainer inner = child as DisplayObjectContainer;
				DisplayObject found = inner == null ? null : FindVisible(inner, name);
				if (found != null) return found;
			}
			return null;
		}

		static void Send(DisplayObject target, string type, bool bubbles)
		{
			List<DisplayObject> path = new List<DisplayObject>();
			for (DisplayObject o = target; o != null && (bubbles || o == target); o = o.parent) path.Add(o);
			CEvent e = new CEvent(type);
			foreach (DisplayObject o in path) o.dispatch(e);
		}

		static void Describe(DisplayObjectContainer container, string indent, List<string> lines)
		{
			foreach (DisplayObject child in container.children)
			{
				if (!child.visible) continue;
				string line = child.name ?? "";
				MovieClip mc = child as MovieClip;
				if (mc != null) line += mc.currentFrame >= 1 && mc.currentFrame <= mc.labels.Count ? " [" + mc.currentLabel + "]" : " [frame " + mc.currentFrame + "]";
				TextField tf = child as TextField;
				if (tf != null) line += " \"" + tf.text + "\"";
				lines.Add(indent + line.TrimStart(' '));
				DisplayObjectContainer inner = child as DisplayObjectContainer;
				if (inner != null) Describe(inner, indent + "  ", lines);
			}
		}
	}

	public class MovieClipOverlayCameraBehaviour : MonoBehaviour
	{
		public static string overlayCameraName;

		public static MovieClipOverlayCameraBehaviour instance
		{
			get
			{
				GameObject overlayCamera = GameObject.Find(overlayCameraName);
				return overlayCamera == null ? null : overlayCamera.GetComponent<MovieClipOverlayCameraBehaviour>();
			}
		}

		public readonly Stage stage = new Stage();

		// one frame of every playing clip on the stage, then of the tweens
		void Update()
		{
			List<MovieClip> playing = new List<MovieClip>();
			Playing(stage, playing);
			foreach (MovieClip mc in playing)
			{
				if (mc.isPlaying) mc.NextFrame();
			}
			Tweener.Update(Time.deltaTime);
		}

		static void Playing(DisplayObjectContainer container, List<MovieClip> playing)
		{
			foreach (DisplayObject child in container.children)
			{
				MovieClip mc = child as MovieClip;
				if (mc != null && mc.isPlaying) playing.Add(mc);
				DisplayObjectContainer inner = child as DisplayObjectContainer;
				if (inner != null) Playing(inner, playing);
			}
		}
	}
}
