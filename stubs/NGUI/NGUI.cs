// NGUI stand-in: the widgets the game's screens use, keeping their state (text, sprite names,
// colours, sizes, clipping). Nothing is drawn; the host's `show` command reads them, and its
// `click` command sends the press and click messages a tap on a widget would.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	public float alpha { get { return color.a; } set { color.a = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public void SetDimensions(int w, int h) { mWidth = w; mHeight = h; }
	public virtual void MakePixelPerfect() { }
	public void MarkAsChanged() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public int fontSize = 20;
	public Color effectColor = Color.black;
	public int maxLineCount;
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public UIAtlas atlas;
	public string spriteName = "";
	public Type type = Type.Simple;
	public float fillAmount = 1f;
	public bool invert;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

/// <summary>A sprite atlas; names only.</summary>
public class UIAtlas : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public int startingRenderQueue = 3000;
	public Vector2 clipOffset;
	public Vector4 baseClipRegion;
	public void Refresh() { }
}

/// <summary>A vertical scroll view: a finger dragged over its panel's clip region moves the panel, and the clip offset the other way.</summary>
public class UIScrollView : MonoBehaviour
{
	void Update()
	{
		Camera cam = GetComponentInParent<Camera>();
		UIPanel panel = GetComponent<UIPanel>();
		if (Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Moved || cam == null || panel == null) return;
		Touch touch = Input.GetTouch(0);
		Vector3 now = cam.ScreenToWorldPoint(touch.position), before = cam.ScreenToWorldPoint(touch.position - touch.deltaPosition);
		Vector3 local = transform.InverseTransformPoint(before);
		Vector4 clip = panel.baseClipRegion;
		if (Mathf.Abs(local.x - clip.x - panel.clipOffset.x) > clip.z / 2f || Mathf.Abs(local.y - clip.y - panel.clipOffset.y) > clip.w / 2f) return;
		float dy = transform.InverseTransformPoint(now).y - local.y;
		transform.position += new Vector3(0f, now.y - before.y, 0f);
		panel.clipOffset = new Vector2(panel.clipOffset.x, panel.clipOffset.y - dy);
	}
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string defaultText = "";
	public int characterLimit;
	[SerializeField] string mValue = "";
	public string text { get { return mValue; } set { mValue = value ?? ""; } }
	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public bool useTouch = true;
	public bool useMouse = true;
}

/// <summary>The UI root: local 0,0 at the centre of the screen, one unit a pixel under a scale of 2 / screen height.</summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 800;
	void Awake() { transform.localScale = Vector3.one * (2f / Screen.height); }
}

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;
	public void Play(bool forward) { enabled = true; }
	public void ResetToBeginning() { }
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	void Update() { transform.localPosition = to; enabled = false; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	void Update() { transform.localScale = to; enabled = false; }
}
