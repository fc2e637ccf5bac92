/*
 * Pans and pinch-zooms an orthographic camera by touch and keeps it within the background. Start
 * derives MaxSize from the background scale against a 480 by 800 display and gathers MessageWindow
 * objects; while any is active, Update skips input and only clamps. UpdateCatch drags with one
 * finger or changes orthographicSize by the change in finger spacing, then CheckDisplay eases a
 * size under MinSize back up and clamps the position.
 */
using UnityEngine;

public class TouchMove : MonoBehaviour
{
	private const float MinSize = 1.0f;
	private const float MinSizeMinus = -0.35f;
	private const float Ineritia = 0.2f;
	private const float DisplaySizeX = 480;
	private const float DisplaySizeY = 800;
	public Camera camera;
	public GameObject background;
	private bool pinchFlag;
	private Vector3 catchPos;
	private Vector3 touchPos;
	private float distance;
	private Vector3 pos;
	private Touch touch;
	private Touch touch2;
	private Vector3 defaultScale;
	private int pinchStopFrame;
	private float MaxSize;
	private MessageWindow[] messageWindowList;
	private bool prevMessageFlag;

	void Start()
	{
		defaultScale = background.transform.localScale;
		
		// MaxSize is the smaller of scaleX/480 and scaleY/800: scale 960 by 1200 gives 2 and 1.5,
		// so 1.5.
		float sizeX = DisplaySizeX / defaultScale.x;
		float sizeY = DisplaySizeY / defaultScale.y;
		
		if(sizeX > sizeY)
		{
			if(sizeX != 0)
				MaxSize = 1.0f / sizeX;
		}
		else
		{
			if(sizeY != 0)
				MaxSize = 1.0f / sizeY;
		}
		
		messageWindowList = Resources.FindObjectsOfTypeAll(typeof(MessageWindow)) as MessageWindow[];
	}
	
	void Update()
	{
		if(messageWindowList != null)
		{
			for(int i = 0, n = messageWindowList.Length; i < n; i++)
			{
				if(messageWindowList[i] == null)
					continue;
					
				if(messageWindowList[i].GetWindowActiveInHierarchy())
				{
					prevMessageFlag = true;
					
					CheckDisplay();
					return;
				}
			}
		}
		
		UpdateCatch();
		CheckDisplay();
	}
	
	private void UpdateCatch()
	{
		touchPos = Vector3.zero;
		
		bool touched = false;
		float dis = 0;
		
		if(Input.touchCount > 0)
		{
			touch = Input.GetTouch(0);
			touchPos = touch.position;
			touched = true;

			if(touch.phase == TouchPhase.Began)
			{
				catchPos = Vector3.zero;
				catchPos = touch.position;
			}

			// After a message window closes, the next touch re-anchors the drag and blocks pinch
			// for two frames.
			if(prevMessageFlag)
			{
				prevMessageFlag = false;
				
				pinchStopFrame = 2;
				catchPos = Vector3.zero;
				
				catchPos = touch.position;
			}
			
			if(1 < Input.touchCount)
			{
				touch2 = Input.GetTouch(1);

				float dist = Vector2.Distance(touchPos, touch2.position);
				
				// A finger starting or ending pauses pinch for two frames, so dis stays 0 while
				// distance is re-baselined.
				if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled || touch2.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
					pinchStopFrame = 2;
				
				if(pinchStopFrame > 0)
				{
					pinchStopFrame--;
					pinchFlag = false;
				}
				
				if(!pinchFlag)
					dis = 0;
				else
					dis = distance - dist;
				
				distance = dist;
				pinchFlag = true;
			}
			else
			{
				if(pinchFlag)
					catchPos = touchPos;
				pinchFlag = false;
			}
		}
		
		if(touched)
		{
			if(pinchFlag)
			{
				if(dis != 0)
				{
					// Spreading fingers makes dis negative and zooms in: 200 to 240 px gives -40 ×
					// 0.0075 = -0.3. Pinching may go down to 0.65.
					camera.orthographicSize += dis * 0.0075f;
					
					if(camera.orthographicSize > MaxSize)
						camera.orthographicSize = MaxSize;
					else if(camera.orthographicSize < MinSize + MinSizeMinus)
						camera.orthographicSize = MinSize + MinSizeMinus;
				}
			}
			else
			{
				// A 10 px drag at size 1.5 moves the camera 15 units the other way.
				pos = (touchPos - catchPos) * (camera.orthographicSize == 0 ? 1 : camera.orthographicSize);
				camera.transform.localPosition -= pos;
				catchPos = touchPos;
			}
		}
		else
		{
			pinchFlag = false;
		}
	}
	
	private void CheckDisplay()
	{
		float step;
		
		if(!pinchFlag)
		{
			if(camera.orthographicSize < MinSize)
			{
				// Closes 20% of the gap per frame: 0.65 becomes 0.72, then 0.776, snapping to
				// MinSize once the step is tiny.
				step = (MinSize - camera.orthographicSize) * Ineritia;
				camera.orthographicSize = camera.orthographicSize + step;
				if(0.00001f > step)
					camera.orthographicSize = MinSize;
			}
		}
		
		pos = camera.transform.localPosition;
		
		// Half the overhang of the background at this zoom: scale x 960 allows ±240 at size 1 and
		// ±120 at size 1.5.
		float sizeX = (defaultScale.x * (1.0f / (camera.orthographicSize == 0 ? 1 : camera.orthographicSize)) - DisplaySizeX) * 0.5f / (1.0f / (camera.orthographicSize == 0 ? 1 : camera.orthographicSize));
		float sizeY = (defaultScale.y * (1.0f / (camera.orthographicSize == 0 ? 1 : camera.orthographicSize)) - DisplaySizeY) * 0.5f / (1.0f / (camera.orthographicSize == 0 ? 1 : camera.orthographicSize));
	
		if(pos.x < -sizeX)
			pos.x = -sizeX;
		else if(pos.x > sizeX)
			pos.x = sizeX;
		
		if(pos.y < -sizeY)
			pos.y = -sizeY;
		else if(pos.y > sizeY)
			pos.y = sizeY;
	
		camera.transform.localPosition = pos;
	}
	
	private void Test()
	{
		Debug.Log("タッチ！");
	}
}
