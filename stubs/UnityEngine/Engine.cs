// Engine stand-in: the frame loop the host drives. It keeps every live object, calls the scripts'
// messages by reflection as the engine does (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy...), runs coroutines and Invoke, destroys at the end of the frame and loads the scenes
// the host registered by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Where every printed line goes (scene, log, http, url, service lines).</summary>
		public static Action<string> Output = Console.WriteLine;
		public static int errorCount;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Component> deferred = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static string pendingLoad;
		static bool pendingAdditive;
		static int building;

		internal static string loadedLevelName = "";

		class InvokeEntry { public MonoBehaviour owner; public string method; public float time, rate; }

		public static void Print(string line) { Output(line); }

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
		public static bool HasScene(string name) { return scenes.ContainsKey(name); }

		/// <summary>Forgets every object, timer and queued load: a fresh start of the program.</summary>
		public static void Reset()
		{
			objects.Clear(); behaviours.Clear(); deferred.Clear(); destroyQueue.Clear();
			coroutines.Clear(); invokes.Clear(); pendingLoad = null; building = 0;
			loadedLevelName = ""; errorCount = 0;
			Time.Reset(); Input.Clear(); Physics.Reset();
		}

		// ---------- objects ----------

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if (go.activeInHierarchy) Wake(c);
			return c;
		}

		static void Wake(Component c)
		{
			if (building > 0) { deferred.Add(c); return; }
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null, false);
			}
			if (b.enabledFlag && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null, false);
		}

		static void FlushDeferred()
		{
			if (building > 0) return;
			Component[] list = deferred.ToArray();
			deferred.Clear();
			foreach (Component c in list) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.activeFlag == value) return;
			bool was = go.activeInHierarchy;
			go.activeFlag = value;
			ActiveChanged(go, was);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now) return;
			foreach (Transform t in Subtree(go.transform))
			{
				if (!t.gameObject.activeInHierarchy && now) continue;
				if (!now && !t.gameObject.activeFlag) continue;
				foreach (Component c in t.gameObject.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed) continue;
					if (now) Wake(b);
					else
					{
						StopCoroutines(b, null);
						if (b.enabledFlag && b.awoken) Call(b, "OnDisable", null, false);
					}
				}
			}
		}

		/// <summary>The object and its children, parents first; a child under an inactive one is left out.</summary>
		static List<Transform> Subtree(Transform root)
		{
			List<Transform> list = new List<Transform>();
			AddSubtree(root, list, true);
			return list;
		}
		static void AddSubtree(Transform t, List<Transform> list, bool top)
		{
			if (!top && !t.gameObject.activeFlag) return;
			list.Add(t);
			foreach (Transform c in t.children.ToArray()) AddSubtree(c, list, false);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.enabledFlag == value) return;
			b.enabledFlag = value;
			MonoBehaviour m = b as MonoBehaviour;
			if (m == null || !b.gameObject.activeInHierarchy) return;
			if (value) Wake(m);
			else if (m.awoken) Call(m, "OnDisable", null, false);
		}

		internal static void KeepOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
			// Marks the whole root hierarchy as kept even when a child object is passed, unlike
			// Unity, which keeps only root objects and just warns for a child.
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		internal static void Destroy(Object o, float delay)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			// While a scene or a clone is being built, an immediate Destroy happens at once in
			// this stub, unlike Unity, which always waits until after the current frame's update.
			if (building > 0 && delay <= 0) { DestroyNow(o); return; }
			destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		internal static void DestroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				List<Transform> all = new List<Transform>();
				AddAll(go.transform, all);
				if (go.activeInHierarchy) foreach (Transform t in all) foreach (Component c in t.gameObject.components.ToArray()) Disable(c);
				foreach (Transform t in all) foreach (Component c in t.gameObject.components.ToArray()) Gone(c);
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				foreach (Transform t in all)
				{
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				// Destroying a Transform is silently ignored here, while Unity refuses it with an
				// error message.
				if (comp is Transform) return;
				if (comp.gameObject.activeInHierarchy) Disable(comp);
				Gone(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}
		static void AddAll(Transform t, List<Transform> list) { list.Add(t); foreach (Transform c in t.children.ToArray()) AddAll(c, list); }
		static void Disable(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.destroyed && b.awoken && b.enabledFlag && b.gameObject.activeInHierarchy) Call(b, "OnDisable", null, false);
		}
		static void Gone(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.destroyed)
			{
				StopCoroutines(b, null);
				CancelInvoke(b, null);
				if (b.awoken) Call(b, "OnDestroy", null, false);
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		internal static Object[] Find(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}

		/// <summary>The first object whose name is the last part of the path and whose parents carry the parts before it.</summary>
		public static GameObject FindByPath(string path, bool includeInactive)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == parts[i]) { t = t.parentTransform; i--; }
				if (i < 0) return go;
			}
			return null;
		}

		/// <summary>The root objects, in the order they were made.</summary>
		public static List<GameObject> Roots()
		{
			return objects.Where(o => !o.destroyed && o.transform.parentTransform == null).ToList();
		}

		// ---------- instantiate ----------

		internal static Object Clone(Object original)
		{
			if (original is GameObject || original is Component)
			{
				GameObject src = original as GameObject ?? ((Component)original).gameObject;
				Dictionary<Object, Object> map = new Dictionary<Object, Object>();
				building++;
				GameObject copy = CloneTree(src, null, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				copy.name = src.name + "(Clone)";
				copy.transform.localPosition = src.transform.position;
				copy.transform.localRotation = src.transform.rotation;
				building--;
				FlushDeferred();
				return original is GameObject ? copy : map[original];
			}
			// Other objects get a shallow MemberwiseClone that keeps their name, unlike Unity's
			// Instantiate, which deep-copies their serialized data and appends (Clone) to the
			// name.
			MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			return (Object)clone.Invoke(original, null);
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			map[src] = go;
			map[src.transform] = go.transform;
			go.layer = src.layer;
			go.tag = src.tag;
			go.activeFlag = src.activeFlag;
			if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				if (n is MonoBehaviour) behaviours.Add((MonoBehaviour)n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
			if (parent == null) foreach (Transform t in Subtree(go.transform)) deferred.AddRange(t.gameObject.components.Where(x => !(x is Transform)));
			return go;
		}

		/// <summary>Copies what the engine would serialize: public or [SerializeField] fields, by value; references into the copied tree point at the copies.</summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
			if (from is Behaviour) ((Behaviour)to).enabledFlag = ((Behaviour)from).enabledFlag;
		}

		public static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			Type t = f.FieldType;
			return !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>));
		}

		static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)v, out mapped) ? mapped : v;
			}
			if (v is string || type.IsPrimitive || type.IsEnum || type.IsValueType) return v;
			if (v is Array)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), type.GetElementType(), map), i);
				return n;
			}
			if (v is IList && type.IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(type);
				Type et = type.GetGenericArguments()[0];
				foreach (object e in (IList)v) n.Add(CopyValue(e, et, map));
				return n;
			}
			if (type.IsSerializable && type.IsClass)
			{
				object n = New(v.GetType());
				foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (IsSerialized(f)) f.SetValue(n, CopyValue(f.GetValue(v), f.FieldType, map));
				return n;
			}
			// A field whose class type is not marked Serializable ends up sharing the same object
			// in the clone, unlike Unity, which does not serialize such a field and so leaves the
			// clone with whatever its own initializer makes.
			return v;
		}

		// ---------- messages ----------

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		public static bool HasMethod(Component c, string name) { return Methods(c.GetType(), name).Length > 0; }

		/// <summary>Calls a message on one component; an IEnumerator it returns runs as a coroutine.</summary>
		internal static object Call(Component c, string name, object arg, bool hasArg)
		{
			MethodInfo[] methods = Methods(c.GetType(), name);
			if (methods.Length == 0) return null;
			MethodInfo m = null;
			foreach (MethodInfo x in methods)
			{
				ParameterInfo[] ps = x.GetParameters();
				if (hasArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { m = x; break; }
				if (ps.Length == 0 && m == null) m = x;
			}
			if (m == null) m = methods[0];
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { hasArg ? arg : DefaultOf(m.GetParameters()[0].ParameterType) };
			try
			{
				object r = m.Invoke(c, args);
				if (r is IEnumerator && c is MonoBehaviour && !c.destroyed) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			return null;
		}
		/// <summary>A new object as the serializer makes one: by its parameterless constructor, else uninitialized.</summary>
		public static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
		static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		public static void Report(Exception e)
		{
			errorCount++;
			string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Print("error: " + e.GetType().Name + ": " + e.Message + " " + at);
		}

		internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour) || Methods(c.GetType(), name).Length == 0) continue;
				received = true;
				Call(c, name, arg, hasArg);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Print("log: SendMessage " + name + " has no receiver! (" + go.name + ")");
		}

		/// <summary>Sends a message to every behaviour of every active object (application pause, quit).</summary>
		public static void SendToAll(string name, object arg, bool hasArg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy) Call(b, name, arg, hasArg);
		}

		// ---------- coroutines and Invoke ----------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			if (routine == null) { co.done = true; return co; }
			co.owner = owner;
			co.routine = routine;
			co.stack.Push(routine);
			if (!owner.gameObject.activeInHierarchy) { Print("log: Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"); co.done = true; return co; }
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			co.wait = null;
			co.waitUntil = 0;
			co.stepped = Time.frameCount;
			while (true)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
				else co.wait = y;
				return;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (co.stepped == Time.frameCount) continue;
				if (co.wait is Coroutine && !((Coroutine)co.wait).done) continue;
				if (co.wait is WWW && !((WWW)co.wait).isDone) continue;
				if (Time.time < co.waitUntil) continue;
				Step(co);
				if (co.done) coroutines.Remove(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == owner && (routine == null || co.routine == routine)) { co.done = true; coroutines.Remove(co); }
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(e => e.owner == owner && (method == null || e.method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(e => e.owner == owner && e.method == method); }

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.owner.destroyed) { invokes.Remove(e); continue; }
				if (Time.time < e.time || !e.owner.gameObject.activeInHierarchy) continue;
				if (e.rate > 0) e.time += e.rate; else invokes.Remove(e);
				Call(e.owner, e.method, null, false);
			}
		}

		// ---------- scenes and frames ----------

		internal static void RequestLoad(string name, bool additive) { pendingLoad = name; pendingAdditive = additive; }

		/// <summary>Loads a scene at once: all but the kept objects go, then the scene's builder makes the new ones.</summary>
		public static void LoadScene(string name, bool additive)
		{
			Action builder;
			if (!scenes.TryGetValue(name, out builder))
			{
				Print("log: Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			if (!additive)
			{
				foreach (GameObject root in Roots()) if (!root.keep) DestroyNow(root);
				destroyQueue.RemoveAll(p => p.Key.destroyed);
				loadedLevelName = name;
			}
			Print("scene: " + name);
			building++;
			try { builder(); }
			finally { building--; }
			FlushDeferred();
		}

		/// <summary>Runs one frame of Time.step seconds.</summary>
		public static void Frame()
		{
			Time.Advance();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start", null, false); }
			Physics.Step();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update", null, false);
			RunCoroutines();
			RunInvokes();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate", null, false);
			foreach (KeyValuePair<Object, float> p in destroyQueue.ToArray())
				if (p.Value <= Time.time) { destroyQueue.Remove(p); DestroyNow(p.Key); }
			Input.EndFrame();
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				pendingLoad = null;
				LoadScene(name, pendingAdditive);
			}
		}
	}
}
