// Stand-in for UnityEngine.UI and the Canvas: graphics keep their fields; each new Text is reported as the player would see it.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.WorldSpace;
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public float planeDistance { get; set; } = 100f;
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => transform as RectTransform ?? (RectTransform)gameObject.AddComponent(typeof(RectTransform));

        public Canvas canvas => GetComponentInParent<Canvas>();

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string TextValue = "";

        /// <summary>Each new text is reported, as the player would see it change.</summary>
        public string text
        {
            get => TextValue;
            set
            {
                value ??= "";
                if (value == TextValue) return;
                TextValue = value;
                Engine.TextChanged(this, value);
            }
        }

        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public Sprite sprite { get; set; }
        public Sprite overrideSprite
        {
            get => sprite;
            set => sprite = value;
        }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Lays out the children of a horizontal group left to right at their widths and the spacing.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            HorizontalLayoutGroup group = layoutRoot.GetComponent<HorizontalLayoutGroup>();
            if (group == null || !group.enabled) return;
            float x = group.padding.left;
            foreach (Transform child in layoutRoot)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform rect)) continue;
                rect.anchoredPosition = new Vector2(x + rect.sizeDelta.x * rect.pivot.x, rect.anchoredPosition.y);
                x += rect.sizeDelta.x + group.spacing;
            }
        }
    }

    /// <summary>Finds the graphics under a point of the event camera's view, nearest first.</summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        public bool ignoreReversedGraphics { get; set; } = true;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            Camera cam = canvas != null ? canvas.worldCamera : null;
            if (cam == null) return;
            Ray ray = cam.ScreenPointToRay(eventData.position);
            List<RaycastResult> found = new List<RaycastResult>();
            foreach (Graphic g in GetComponentsInChildren<Graphic>())
            {
                if (!g.raycastTarget || !g.enabled) continue;
                RectTransform rt = g.rectTransform;
                Vector3 normal = rt.forward;
                float denom = Vector3.Dot(ray.direction, normal);
                if (Mathf.Abs(denom) < 1E-6f) continue;
                float distance = Vector3.Dot(rt.position - ray.origin, normal) / denom;
                if (distance < 0f) continue;
                Vector3 local = rt.InverseTransformPoint(ray.GetPoint(distance));
                if (!rt.rect.Contains(new Vector2(local.x, local.y))) continue;
                found.Add(new RaycastResult { gameObject = g.gameObject, distance = distance, worldPosition = ray.GetPoint(distance) });
            }
            found.Sort((a, b) => a.distance.CompareTo(b.distance));
            resultAppendList.AddRange(found);
        }
    }
}

namespace UnityEngine
{
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}
