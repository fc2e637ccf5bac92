// Inspector defaults, filled as the engine's serializer would for a scene: strings "", lists and
// arrays empty, [Serializable] classes created, and each reference to a component or GameObject
// pointed at the scene's own instance of that type where the scene holds exactly one, else at a
// new child object named after the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Inspector
{
	/// <summary>Widgets and engine parts keep their own defaults.</summary>
	static bool Skipped(Type t)
	{
		return t.Namespace == "UnityEngine" || typeof(UIWidget).IsAssignableFrom(t) || t == typeof(UIPanel) || t == typeof(UIAtlas)
			|| t == typeof(UICamera) || t == typeof(UIRoot) || t == typeof(iTween) || typeof(UITweener).IsAssignableFrom(t);
	}

	public static void Fill(List<GameObject> roots)
	{
		List<Component> scene = new List<Component>();
		List<Component> built;
		foreach (GameObject root in roots)
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
			{
				scene.AddRange(t.gameObject.GetComponents<Component>());
			}
		built = new List<Component>(scene);
		for (int i = 0; i < scene.Count; i++)
			if (!Skipped(scene[i].GetType())) FillObject(scene[i], scene[i], built, scene);
	}

	static void FillObject(object target, Component owner, List<Component> built, List<Component> scene)
	{
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!Engine.IsSerialized(f) || f.GetValue(target) != null) continue;
				Type ft = f.FieldType;
				bool wired = f.GetCustomAttribute<HideInInspector>() == null;
				if (ft == typeof(string)) f.SetValue(target, "");
				else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
				else if (ft == typeof(GameObject) && wired) f.SetValue(target, Child(owner, f.Name, null, scene).gameObject);
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && wired)
				{
					List<Component> found = built.Where(c => ft.IsInstanceOfType(c) && c != owner).ToList();
					// A child made for a field does not make children of types already made: that would never end.
					Component made = built.Contains(owner) ? null : scene.FirstOrDefault(c => ft.IsInstanceOfType(c) && !built.Contains(c));
					f.SetValue(target, found.Count == 1 ? found[0] : made ?? Child(owner, f.Name, ft, scene));
				}
				else if (!typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.IsClass && ft.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft))
				{
					object value = Engine.New(ft);
					f.SetValue(target, value);
					FillObject(value, owner, built, scene);
				}
			}
	}

	static Component Child(Component owner, string name, Type type, List<Component> scene)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = owner.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		if (type == null) return go.transform;
		Component c = go.AddComponent(type);
		scene.Add(c);
		return c;
	}
}
