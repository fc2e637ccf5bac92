/*
 * Each frame, takes the first non-canceled touch, casts a ray from the attached camera through its
 * screen point, and classifies the touch as Down, Up, Stationary or Move. It then sends a message
 * named after that event to the GameObject whose collider the ray hit. The judge methods share the
 * touch, hit and admit fields, and JudgeDown stores the start position that JudgeStationary
 * measures drift from. They are tried in a fixed order, and the first non-None result wins.
 */
using UnityEngine;

/// <summary>
/// カメラからTouch＆標準のComponentにメッセージを送信するクラスです
/// </summary>
namespace ObveZa.MonoBehaviour.Touch
{
    public class TouchEventCamera : UnityEngine.MonoBehaviour
    {
        public enum Event
        {
            None,       /// <summary>何もしない</summary>
            Wait,       /// <summary>Touchされていない</summary>
            Down,       /// <summary>Touch開始</summary>
            Stationary, /// <summary>Touchしたまま動いていない</summary>
            Move,       /// <summary>Touchしたまま動いている</summary>
            Up,         /// <summary>Touch終了</summary>
        }
        public const string MethodName = "TouchEvent";
        /// <summary>
        /// Drift threshold as a fraction of screen height; see JudgeStationary.
        /// </summary>
        public const float StationaryAdjust = 0.05f;
        Camera targetCamera;
        Vector3 oldScreenPosition = Vector3.zero;
        Event @event;
        RaycastHit hit;
        Event _Event;
        bool admit;
        // マルチタッチ用にTouch型変数を用意.
        UnityEngine.Touch touch;

        //初期化処理
        void Start()
        {
            // Expects a Camera on the same GameObject; without one, GetEvent keeps returning Wait.
            targetCamera = gameObject.GetComponent<Camera>();
        }

        //更新処理
        void Update()
        {
            @event = GetEvent();
            if ( @event != Event.None && @event != Event.Wait && hit.collider != null && hit.collider.gameObject ) {
                // The message name joins the prefix and the enum name, for example TouchEventDown;
                // receivers without that method are ignored.
                hit.collider.gameObject.SendMessage( MethodName + @event, SendMessageOptions.DontRequireReceiver );
            }
        }

        Event GetEvent()
        {
            //touch
            if ( Input.touches != null && Input.touches.Length > 0 && Input.touchCount > 0 ) {
                bool find_touch = false;

                // Keeps the first touch whose phase is not Canceled; if all touches are canceled,
                // the frame reports Wait.
                for ( int i = 0, max = Input.touches.Length; i < max; i++ ) {

                    switch ( Input.touches[ i ].phase ) {
                        case TouchPhase.Canceled:
                            continue;
                    }

                    touch = Input.touches[ i ];
                    find_touch = true;
                    break;
                }
                if ( find_touch == false ) {
                    return Event.Wait;
                }
            }

            if ( targetCamera == null ) {
                return Event.Wait;
            }

            // With no touches the touch field keeps its old value, but every judge checks
            // touchCount first and returns None, which gives Wait.
            _Event = JudgeDown();
            if ( _Event != Event.None ) {
                return _Event;
            }
            _Event = JudgeUp();
            if ( _Event != Event.None ) {
                return _Event;
            }
            _Event = JudgeStationary();
            if ( _Event != Event.None ) {
                return _Event;
            }
            _Event = JudgeMove();
            if ( _Event != Event.None ) {
                return _Event;
            }

            return Event.Wait;
        }

        Event JudgeDown()
        {
            admit = Input.touchCount > 0 &&
                    touch.phase == TouchPhase.Began &&
                    Physics.Raycast( targetCamera.ScreenPointToRay( touch.position ), out hit );

            if ( admit ) {
                // Remembered so later frames can measure how far the pointer has moved since the
                // touch began.
                oldScreenPosition = touch.position;
            }
            return ( admit ) ? Event.Down : Event.None;
        }

        Event JudgeUp()
        {
            admit = Input.touchCount > 0 &&
                    touch.phase == TouchPhase.Ended &&
                    Physics.Raycast( targetCamera.ScreenPointToRay( touch.position ), out hit );

            return ( admit ) ? Event.Up : Event.None;
        }

        Event JudgeStationary()
        {
            float distance = 0f;
            admit = Input.touchCount > 0 &&
                    ( touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved ) &&
                    Physics.Raycast( targetCamera.ScreenPointToRay( touch.position ), out hit );

            if ( admit ) {
                distance = Vector2.Distance( Input.mousePosition, oldScreenPosition ); //Vectorの差分を取得
            }

            // The distance is taken between Input.mousePosition and the position stored at Down.
            // Example: on a 1080-pixel-high screen the threshold is 54 pixels, so a 30-pixel drift
            // gives about 0.028 and Stationary, while 80 pixels gives about 0.074 and Move.
            return ( admit ) ? ( ( Mathf.Abs( distance ) / Screen.height <= StationaryAdjust ) ? Event.Stationary : Event.Move ) : Event.None;
        }

        Event JudgeMove()
        {
            admit = Input.touchCount > 0 &&
                    touch.phase == TouchPhase.Moved &&
                    Physics.Raycast( targetCamera.ScreenPointToRay( touch.position ), out hit );

            return ( admit ) ? Event.Move : Event.None;
        }
    }
}
