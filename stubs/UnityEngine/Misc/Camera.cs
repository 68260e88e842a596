// Stand-in for Unity's UnityEngine.Camera, Canvas, CanvasGroup, Renderer/SpriteRenderer (no renderer):
// components that keep their settings; the camera does plain screen <-> world math for a 1920x1080 screen.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private bool _orthographic;
        [SerializeField] private float _orthographicSize = 5f;
        [SerializeField] private float _fieldOfView = 60f;
        [SerializeField] private float _nearClipPlane = 0.3f;

        public bool orthographic { get => _orthographic; set => _orthographic = value; }
        public float orthographicSize { get => _orthographicSize; set => _orthographicSize = value; }

        public static Camera main
        {
            get
            {
                foreach (var cam in FindObjectsOfType<Camera>())
                    if (cam.isActiveAndEnabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        float aspect => Screen.width / (float)Screen.height;
        float HalfHeight(float depth) => _orthographic ? _orthographicSize : depth * (float)Math.Tan(_fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = HalfHeight(p.z);
            var local = new Vector3((p.x / Screen.width * 2 - 1) * h * aspect, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(p.x, p.y, _nearClipPlane));
            return new Ray(origin, _orthographic ? transform.rotation * Vector3.forward : origin - transform.position);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private Camera _worldCamera;
        [SerializeField] private RenderMode _renderMode;
        [SerializeField] private int _sortingOrder;

        public Camera worldCamera { get => _worldCamera; set => _worldCamera = value; }
        public RenderMode renderMode { get => _renderMode; set => _renderMode = value; }
        public int sortingOrder { get => _sortingOrder; set => _sortingOrder = value; }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float _alpha = 1f;
        public float alpha { get => _alpha; set => _alpha = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// This Renderer holds only a sorting order; Unity's Renderer also has an enabled flag, bounds
    /// and materials.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] private int _sortingOrder;
        public int sortingOrder { get => _sortingOrder; set => _sortingOrder = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite _sprite;
        public Sprite sprite { get => _sprite; set => _sprite = value; }
    }
}
