// Stand-in for UnityEngine's Camera, Canvas and CanvasGroup (engine; nothing renders: a pinhole or orthographic mapping of the screen).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float? m_Aspect;

        public float fieldOfView { get; set; } = 60f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float aspect
        {
            get { return m_Aspect ?? (float)Screen.width / Screen.height; }
            set { m_Aspect = value; }
        }

        // The enabled camera of the active object tagged MainCamera or named "Main Camera".
        public static Camera main
        {
            get
            {
                // Unity matches on the MainCamera tag alone. The name check here also finds an
                // untagged object named "Main Camera".
                foreach (GameObject go in EngineLoop.objects)
                {
                    if (!go.m_Destroyed && go.activeInHierarchy && (go.tag == "MainCamera" || go.name == "Main Camera"))
                    {
                        Camera camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        // Camera space (x right, y up, z forward) of a screen point at depth z.
        Vector3 ScreenToCamera(Vector3 screen)
        {
            // The viewport is always the whole screen here; Unity also applies the camera's rect.
            float nx = screen.x / Screen.width * 2f - 1f;
            float ny = screen.y / Screen.height * 2f - 1f;
            if (orthographic)
            {
                return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, screen.z);
            }
            float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * tanHalf * aspect * screen.z, ny * tanHalf * screen.z, screen.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToCamera(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float nx;
            float ny;
            if (orthographic)
            {
                nx = local.x / (orthographicSize * aspect);
                ny = local.y / orthographicSize;
            }
            else
            {
                float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                nx = local.z == 0f ? 0f : local.x / (local.z * tanHalf * aspect);
                ny = local.z == 0f ? 0f : local.y / (local.z * tanHalf);
            }
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }

        // From the near plane, through the screen point.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, direction);
        }
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool blocksRaycasts { get; set; } = true;
    }
}
