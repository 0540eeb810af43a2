// Stand-in for the Unity engine (UnityEngine): Object.Instantiate. A deep copy of the object, its children and
// their components with their field values; references to objects inside the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Clone
	{
		internal static Object Of(Object original)
		{
			GameObject root = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> sources = new List<Component>();
			GameObject copy = null;
			EngineLoop.LoadScene(() =>
			{
				copy = Tree(root, map, sources);
				copy.name = root.name + "(Clone)";
				foreach (Component c in sources) Fields(c, (Component)map[c], map);
			});
			return map[original];
		}

		static GameObject Tree(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject g = new GameObject(source.name);
			map[source] = g;
			g.tag = source.tag;
			g.layer = source.layer;
			g.activeSelfFlag = source.activeSelfFlag;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType());
				d.gameObjectRef = g;
				g.components.Add(d);
				map[c] = d;
				sources.Add(c);
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject gc = Tree(child.gameObject, map, sources);
				gc.transform.parent = g.transform;
				gc.transform.localPosition = child.localPosition;
				gc.transform.localRotation = child.localRotation;
				gc.transform.localScale = child.localScale;
			}
			foreach (Component c in g.components) EngineLoop.ComponentAdded(c);
			return g;
		}

		static void Fields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			if (source is Behaviour) ((Behaviour)copy).enabledFlag = ((Behaviour)source).enabledFlag;
			// Copies every instance field, private ones included, and the contents of readonly
			// dictionaries; Unity's Instantiate copies only serialized fields, so on a Unity clone
			// the other fields start at their defaults.
			for (Type t = source.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && !(f.GetValue(source) is IDictionary)) continue;
					object v = Value(f.GetValue(source), map);
					if (f.IsInitOnly) Copy((IDictionary)f.GetValue(source), (IDictionary)f.GetValue(copy), map);
					else f.SetValue(copy, v);
				}
			}
		}

		static void Copy(IDictionary from, IDictionary to, Dictionary<Object, Object> map)
		{
			to.Clear();
			foreach (DictionaryEntry e in from) to[e.Key] = Value(e.Value, map);
		}

		static object Value(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (o != null)
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Value(a.GetValue(i), map), i);
				return n;
			}
			IList l = v as IList;
			if (l != null && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(Value(e, map));
				return n;
			}
			AnimationState s = v as AnimationState;
			if (s != null)
			{
				AnimationState n = new AnimationState(s.name, s.clip);
				n.speed = s.speed;
				n.layer = s.layer;
				n.wrapMode = s.wrapMode;
				n.blendMode = s.blendMode;
				return n;
			}
			return v;
		}
	}
}
