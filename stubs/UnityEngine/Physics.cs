// Stand-in for Unity's UnityEngine and UnityEngine.EventSystems: screen, mouse input, a camera looking
// along +z, box colliders, layers and raycasts against them, and the UI check of the event system.
using System;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Input
    {
        private static int pressed = -1;
        private static int down = -1;

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button)
        {
            return down == button;
        }

        /// <summary>The host presses a button; it is down during the next frame.</summary>
        public static void PressMouseButton(int button)
        {
            pressed = button;
        }

        internal static void BeginFrame()
        {
            down = pressed;
            pressed = -1;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1f / (float) Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z));
        }
    }

    /// <summary>A perspective camera at its position, looking along +z, its field of view vertical.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public Ray ScreenPointToRay(Vector3 position)
        {
            var tan = (float) Math.Tan(fieldOfView * Math.PI / 360.0);
            var x = (2f * position.x / Screen.width - 1f) * tan * Screen.width / Screen.height;
            var y = (2f * position.y / Screen.height - 1f) * tan;
            return new Ray(transform.position, new Vector3(x, y, 1f));
        }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    /// <summary>An axis-aligned box around its position.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box collider on the ray, within the distance and the layer mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (var box in Object.FindObjectsOfType<BoxCollider>(false))
            {
                if (!box.enabled || (layerMask & 1 << box.gameObject.layer) == 0 ||
                    box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                {
                    continue;
                }
                float near = 0f, far = hitInfo.distance;
                var middle = box.transform.position + box.center;
                for (var axis = 0; axis < 3 && near <= far; axis++)
                {
                    var low = (middle[axis] - box.size[axis] / 2f - ray.origin[axis]) / ray.direction[axis];
                    var high = (middle[axis] + box.size[axis] / 2f - ray.origin[axis]) / ray.direction[axis];
                    near = Math.Max(near, Math.Min(low, high));
                    far = Math.Min(far, Math.Max(low, high));
                }
                if (near <= far && (hitInfo.collider == null || near < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = box };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        private static string[] names;

        /// <summary>The layer's name as the project's settings (ProjectSettings/TagManager.asset) list it.</summary>
        public static string LayerToName(int layer)
        {
            names = names ?? File.ReadAllLines(Path.Combine(Application.dataPath, "ProjectSettings/TagManager.asset"))
                .SkipWhile(line => line.Trim() != "layers:").Skip(1)
                .TakeWhile(line => line.TrimStart().StartsWith("-"))
                .Select(line => line.Trim().TrimStart('-').Trim()).ToArray();
            return layer >= 0 && layer < names.Length ? names[layer] : string.Empty;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>True when the mouse is over an enabled image of an active UI object.</summary>
        public bool IsPointerOverGameObject()
        {
            return Object.FindObjectsOfType<Image>(false).Any(image => image.enabled && image.transform is RectTransform rect &&
                new Rect(rect.position.x + rect.rect.x, rect.position.y + rect.rect.y, rect.rect.width, rect.rect.height)
                    .Contains(Input.mousePosition));
        }
    }
}
