/*
 * Holds the UI canvas size and converts between canvas, viewport and world positions through the
 * main camera. Canvas positions are treated as offsets from the canvas centre. It also runs the
 * OnUIUpdate delegate each frame.
 */
using UnityEngine;

namespace RalraLia
{
    public class UIManager : SingletonMono<UIManager>
    {
        public Transform PopupGroup;
        public Transform MenuGroup;
        public Transform TutorialGroup;
        public GameObject mUIEventSystem;


        RectTransform CanvasTransform;
        
        [HideInInspector]
        public CustomDelegate.void_None OnUIUpdate { get; set; }

        // Use this for initialization
        void Start()
        {
            // Conversions read this size, so calling them before Start throws.
            CanvasTransform = gameObject.GetComponent<RectTransform>();
        }

        public Vector3 UICanvasToWorldPos(Vector3 _uiPos)
        {
            // Dividing by the size and adding 0.5 maps the centre to viewport 0.5, so x 960 on a
            // 1920-wide canvas gives 1.0, the right edge. z passes through as the distance from
            // the camera.
            return Camera.main.ViewportToWorldPoint(new Vector3(_uiPos.x / CanvasTransform.sizeDelta.x + 0.5f, _uiPos.y / CanvasTransform.sizeDelta.y + 0.5f, _uiPos.z));
        }

        public Vector2 WorldToUICanvasPos(Vector3 _pos)
        {
            Vector3 vpPos = Camera.main.WorldToViewportPoint(_pos);
            // This is the inverse mapping: viewport x 0.75 on a 1920-wide canvas gives 480.
            return new Vector2((vpPos.x - 0.5f) * CanvasTransform.sizeDelta.x, (vpPos.y - 0.5f) * CanvasTransform.sizeDelta.y);
        }

        public Vector2 ViewportToUICanvasPos(Vector2 _pos)
        {
            return new Vector2((_pos.x - 0.5f) * CanvasTransform.sizeDelta.x, (_pos.y - 0.5f) * CanvasTransform.sizeDelta.y);
        }

        // Update is called once per frame
        void Update()
        {
            if (OnUIUpdate != null)
            {
                OnUIUpdate();
            }
        }

        public Vector2 GetUIScreenSize()
        {
            return CanvasTransform.sizeDelta;
        }
    }
}
