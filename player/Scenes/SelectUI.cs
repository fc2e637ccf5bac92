// Small builders for the title, mode select and stage select screens: buttons, labels, sprites and
// popup windows as those scenes hold them.
using UnityEngine;

public static partial class SceneTable
{
	// Labels, sprites and popup windows, as the scenes hold them.
	static UILabel Label(string name, Component parent, string text = "")
	{
		UILabel l = Obj(name, parent, typeof(UILabel)).GetComponent<UILabel>();
		l.text = text;
		return l;
	}

	static UISprite Sprite(string name, Component parent, string sprite = "")
	{
		UISprite s = Obj(name, parent, typeof(UISprite)).GetComponent<UISprite>();
		s.spriteName = sprite;
		return s;
	}

	/// <summary>A popup with its text label and (unless it stays) a close button; it starts closed (see CloseWindows).</summary>
	static MessageWindow Window(string name, Component parent, bool closeButton = true)
	{
		MessageWindow w = Obj(name, parent, typeof(MessageWindow)).GetComponent<MessageWindow>();
		w.textLabel = Label("text", w);
		w.endMyFillter = Obj("endMyFillter", w);
		if (closeButton) SelectUI.MakeButton("closeButton", w, w, "Close");
		return w;
	}

	/// <summary>Every popup under the root starts closed, its filter off.</summary>
	static void CloseWindows(Transform root)
	{
		foreach (MessageWindow w in root.GetComponentsInChildren<MessageWindow>(true))
		{
			if (w.endMyFillter != null) w.endMyFillter.SetActive(false);
			w.gameObject.SetActive(false);
		}
	}

	internal static class SelectUI
	{
		/// <summary>A button: a collider and a TouchMessage sending the method (with its parameter) to the target.</summary>
		public static TouchMessage MakeButton(string name, Component parent, Component target, string method, string param = null)
		{
			TouchMessage t = Obj(name, parent, typeof(BoxCollider), typeof(TouchMessage)).GetComponent<TouchMessage>();
			if (target != null) t.callMethodList.Add(new Cross.CallMethod(target.gameObject, method, param));
			return t;
		}

		/// <summary>A button that loads a scene.</summary>
		public static TouchMessage MakeSceneButton(string name, Component parent, string scene)
		{
			TouchMessage t = MakeButton(name, parent, null, null);
			t.nextSceneName = scene;
			return t;
		}

	}
}
