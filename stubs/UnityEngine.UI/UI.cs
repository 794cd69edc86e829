// Stand-in for UnityEngine.UI and the Canvas: graphics keep their fields; each new Text is reported as the player would see it.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        private string TextValue = "";

        /// <summary>Each new text is reported, as the player would see it change.</summary>
        public string text
        {
            get => TextValue;
            set => Engine.SetText(this, ref TextValue, value);
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Button : UIBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click runs onClick while the button is active, enabled and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && gameObject.activeInHierarchy && interactable) onClick.Invoke();
        }
    }

    public class HorizontalLayoutGroup : UIBehaviour
    {
        public float spacing { get; set; }
    }

    public static class LayoutRebuilder
    {
        /// <summary>Lays out the active children of a horizontal group left to right from the group's left edge, at their widths and the spacing.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            HorizontalLayoutGroup group = layoutRoot.GetComponent<HorizontalLayoutGroup>();
            if (group == null || !group.enabled) return;
            float x = layoutRoot.rect.xMin;
            foreach (Transform child in layoutRoot)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform rect)) continue;
                rect.anchoredPosition = new Vector2(x + rect.sizeDelta.x * rect.pivot.x, rect.anchoredPosition.y);
                x += rect.sizeDelta.x + group.spacing;
            }
        }
    }

    /// <summary>Finds the graphics under a point of the canvas camera's view, nearest first.</summary>
    public class GraphicRaycaster : UIBehaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            Camera cam = canvas != null ? canvas.worldCamera : null;
            if (cam == null) return;
            Ray ray = cam.ScreenPointToRay(eventData.position);
            List<RaycastResult> found = new List<RaycastResult>();
            foreach (Graphic g in GetComponentsInChildren<Graphic>())
            {
                if (!g.enabled) continue;
                RectTransform rt = g.rectTransform;
                Vector3 normal = rt.forward;
                float denom = Vector3.Dot(ray.direction, normal);
                if (Mathf.Abs(denom) < 1E-6f) continue;
                float distance = Vector3.Dot(rt.position - ray.origin, normal) / denom;
                if (distance < 0f) continue;
                Vector3 local = rt.InverseTransformPoint(ray.GetPoint(distance));
                if (!rt.rect.Contains(new Vector2(local.x, local.y))) continue;
                found.Add(new RaycastResult { gameObject = g.gameObject, distance = distance });
            }
            found.Sort((a, b) => a.distance.CompareTo(b.distance));
            resultAppendList.AddRange(found);
        }
    }
}
