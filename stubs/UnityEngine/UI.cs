// Stand-in for Unity's UI system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events),
// RectTransform, Canvas, CanvasGroup and SceneManagement. Taps go where Unity's event system
// sends them: the topmost raycastable graphic under the point, then up to its handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 sizeDeltaV = new Vector2(100, 100), pivotV = new Vector2(0.5f, 0.5f), anchorMinV = new Vector2(0.5f, 0.5f), anchorMaxV = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get => sizeDeltaV; set => sizeDeltaV = value; }
        public Vector2 pivot { get => pivotV; set => pivotV = value; }
        /// <summary>
        /// Size comes from sizeDelta alone: the anchors are copied but never stretch the rect,
        /// while in Unity the size is sizeDelta plus the anchored span of the parent.
        /// </summary>
        public Rect rect => new Rect(-pivotV.x * sizeDeltaV.x, -pivotV.y * sizeDeltaV.y, sizeDeltaV.x, sizeDeltaV.y);
        public enum Axis { Horizontal, Vertical }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        /// <summary>The screen-space rectangle (overlay canvas: world units are pixels).</summary>
        internal Rect ScreenRect
        {
            get
            {
                var c = new Vector3[4]; GetWorldCorners(c);
                float x0 = c.Min(p => p.x), x1 = c.Max(p => p.x), y0 = c.Min(p => p.y), y1 = c.Max(p => p.y);
                return new Rect(x0, y0, x1 - x0, y1 - y0);
            }
        }
        public override void CopyStateTo(object target, Dictionary<Object, Object> map)
        {
            base.CopyStateTo(target, map);
            if (target is RectTransform r) { r.sizeDeltaV = sizeDeltaV; r.pivotV = pivotV; r.anchorMinV = anchorMinV; r.anchorMaxV = anchorMaxV; }
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }
    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1;
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }
    public static class SceneManager
    {
        static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name) => Engine.RequestScene(name);
        /// <summary>
        /// The mode is ignored, so an additive load goes through the same request as a single one,
        /// and sceneLoaded later reports Single.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) => Engine.RequestScene(name);
        public static void LoadScene(int index) => Engine.RequestScene(Engine.Scenes.Keys.ElementAt(index));
        internal static void SetActive(string name) => active = new Scene { name = name, buildIndex = Engine.Scenes.Keys.ToList().IndexOf(name) };
        internal static void RaiseLoaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        internal static void Reset() { active = default; sceneLoaded = null; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);
    public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);

    [Serializable]
    public abstract class UnityEventBase
    {
        sealed class PersistentCall { public Object target; public string method; public object[] args; }
        readonly List<PersistentCall> persistent = new List<PersistentCall>();
        /// <summary>Host: a listener wired as the editor wires one (target, method, optional fixed arguments); kept by Instantiate.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) => persistent.Add(new PersistentCall { target = target, method = method, args = args });
        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (var p in persistent.ToList())
            {
                if (!p.target) continue;
                object[] a = p.args != null && p.args.Length > 0 ? p.args : eventArgs;
                var ms = p.target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(x => x.Name == p.method).ToList();
                var m = ms.FirstOrDefault(x => x.GetParameters().Length == a.Length) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m != null && m.GetParameters().Length == 0) a = Array.Empty<object>();
                if (m == null) throw new MissingMethodException(p.target.GetType().Name, p.method);
                try { m.Invoke(p.target, a); }
                catch (TargetInvocationException e) { Engine.ReportException(e.InnerException); }
            }
        }
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent)
                copy.persistent.Add(new PersistentCall { target = p.target != null && map.TryGetValue(p.target, out var t) ? t : p.target, method = p.method, args = p.args });
            return copy;
        }
        protected abstract void ClearRuntime();
        protected static void Run(Action a) { try { a(); } catch (Exception e) when (!Engine.ThrowOnException) { Engine.ReportException(e); } }
    }
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        /// <summary>
        /// Listeners can only be added here; Unity's RemoveListener and RemoveAllListeners do not
        /// exist on these events.
        /// </summary>
        public void AddListener(UnityAction a) => calls += a;
        protected override void ClearRuntime() => calls = null;
        public void Invoke() { InvokePersistent(Array.Empty<object>()); var c = calls; if (c != null) Run(() => c()); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> a) => calls += a;
        protected override void ClearRuntime() => calls = null;
        public void Invoke(T0 v) { InvokePersistent(new object[] { v }); var c = calls; if (c != null) Run(() => c(v)); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        UnityAction<T0, T1> calls;
        public void AddListener(UnityAction<T0, T1> a) => calls += a;
        protected override void ClearRuntime() => calls = null;
        public void Invoke(T0 a, T1 b) { InvokePersistent(new object[] { a, b }); var c = calls; if (c != null) Run(() => c(a, b)); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { public virtual bool IsActive() => isActiveAndEnabled; }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }
    /// <summary>
    /// Only down, up and click entries ever fire: no hover is sent, so PointerEnter and PointerExit
    /// entries stay silent.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();
        void Fire(EventTriggerType t, BaseEventData e) { foreach (var en in triggers.ToList()) if (en.eventID == t) en.callback.Invoke(e); }
        public virtual void OnPointerDown(PointerEventData e) => Fire(EventTriggerType.PointerDown, e);
        public virtual void OnPointerUp(PointerEventData e) => Fire(EventTriggerType.PointerUp, e);
        public virtual void OnPointerClick(PointerEventData e) => Fire(EventTriggerType.PointerClick, e);
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem cur;
        /// <summary>
        /// Makes an EventSystem object on first use when none is set; Unity's current stays null
        /// until an EventSystem exists.
        /// </summary>
        public static EventSystem current { get => cur ?? (cur = new GameObject("EventSystem").AddComponent<EventSystem>()); set => cur = value; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject go) => currentSelectedGameObject = go;
        public bool IsPointerOverGameObject() => RaycastTop(Input.mousePosition) != null;
        /// <summary>
        /// The pointer id is ignored: the check always uses the mouse position.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();

        static readonly Dictionary<Vector2, GameObject> pressed = new Dictionary<Vector2, GameObject>(); // a finger each, by where it is down
        /// <summary>The topmost raycastable UI graphic under a screen point, or null.</summary>
        public static GameObject RaycastTop(Vector2 point)
        {
            UI.Graphic best = null; int bestOrder = int.MinValue, index = 0, bestIndex = -1;
            foreach (var go in Engine.AllSceneObjects().ToList())
            {
                index++;
                if (!go.activeInHierarchy) continue;
                foreach (var g in go.GetComponents<UI.Graphic>())
                {
                    if (!g.enabled || !g.raycastTarget || !(g.transform is RectTransform rt)) continue;
                    var canvas = g.GetComponentInParent<Canvas>();
                    if (canvas == null || !canvas.enabled) continue;
                    if (!PassesGroups(g.transform, cg => cg.blocksRaycasts && cg.alpha > 0)) continue;
                    if (!rt.ScreenRect.Contains(point)) continue;
                    // The highest canvas sortingOrder wins, and a tie goes to the object met later
                    // in Engine.AllSceneObjects; Unity breaks such ties by drawing depth in the
                    // hierarchy.
                    if (canvas.sortingOrder > bestOrder || (canvas.sortingOrder == bestOrder && index > bestIndex)) { best = g; bestOrder = canvas.sortingOrder; bestIndex = index; }
                }
            }
            return best?.gameObject;
        }
        internal static bool PassesGroups(Transform t, Func<CanvasGroup, bool> ok)
        {
            for (var p = t; p != null; p = p.parent)
            {
                var cg = p.GetComponent<CanvasGroup>();
                if (cg != null && cg.enabled)
                {
                    if (!ok(cg)) return false;
                    if (cg.ignoreParentGroups) return true;
                }
            }
            return true;
        }
        static T Handler<T>(GameObject go) where T : class
        {
            for (var t = go?.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.GetComponents<MonoBehaviour>())
                    if (c is T h && c.isActiveAndEnabled) return h;
            return null;
        }
        /// <summary>Host: a finger goes down at a screen point; returns the object that took it.</summary>
        public static GameObject PointerDown(Vector2 point)
        {
            var hit = RaycastTop(point);
            var e = new PointerEventData { position = point, pointerPress = hit };
            pressed[point] = hit;
            Handler<IPointerDownHandler>(hit)?.OnPointerDown(e);
            return hit;
        }
        /// <summary>Host: the finger comes up at a screen point; a click goes to the pressed object if the finger is still over it.</summary>
        public static GameObject PointerUp(Vector2 point)
        {
            // The press is looked up by the exact point it went down at, so an up anywhere else
            // finds none and sends neither up nor click; Unity follows a press by pointer id.
            pressed.Remove(point, out var was);
            var e = new PointerEventData { position = point, pointerPress = was };
            if (was == null) return null;
            Handler<IPointerUpHandler>(was)?.OnPointerUp(e);
            var now = RaycastTop(point);
            var click = Handler<IPointerClickHandler>(was);
            if (click != null && now != null && Handler<IPointerClickHandler>(now) == click) click.OnPointerClick(e);
            return was;
        }
        /// <summary>Host: a tap (down and up) at a screen point.</summary>
        public static GameObject Tap(Vector2 point) { var hit = PointerDown(point); PointerUp(point); return hit; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public Canvas canvas => GetComponentInParent<Canvas>();
        public Material material { get; set; }
    }
    public class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get; set; }
    }
    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f) };
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] Graphic m_TargetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        /// <summary>
        /// Falls back to a Graphic on the same object when none is set; Unity's targetGraphic stays
        /// null until one is assigned.
        /// </summary>
        public Graphic targetGraphic { get => m_TargetGraphic ?? GetComponent<Graphic>(); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }
        public virtual bool IsInteractable() => m_Interactable && EventSystem.PassesGroups(transform, cg => cg.interactable);
        public virtual void Select() => EventSystem.current.SetSelectedGameObject(gameObject);
    }
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public virtual void OnPointerClick(PointerEventData e) { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
    }
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public ToggleGroup group { get => m_Group; set { m_Group = value; value?.RegisterToggle(this); } }
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.NotifyToggleOn(this);
                m_OnValueChanged.Invoke(value);
            }
        }
        public virtual void OnPointerClick(PointerEventData e)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (m_IsOn && m_Group != null && !m_Group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }
        IEnumerable<Toggle> Members => Engine.AllSceneObjects().SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this && t.isActiveAndEnabled);
        /// <summary>
        /// Registers nothing: the members are found on each call by scanning the scene for active,
        /// enabled toggles whose group is this one.
        /// </summary>
        public void RegisterToggle(Toggle t) { }
        public void NotifyToggleOn(Toggle on) { foreach (var t in Members.ToList()) if (t != on) t.isOn = false; }
    }
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        [SerializeField] float m_Value, m_Min, m_Max = 1;
        [SerializeField] bool m_WholeNumbers;
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float minValue { get => m_Min; set { m_Min = value; Set(m_Value, false); } }
        public float maxValue { get => m_Max; set { m_Max = value; Set(m_Value, false); } }
        public float value { get => m_Value; set => Set(value, true); }
        public bool wholeNumbers { get => m_WholeNumbers; set => m_WholeNumbers = value; }
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, m_Min, m_Max);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) m_OnValueChanged.Invoke(v);
        }
    }
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] int m_CharacterLimit;
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        bool focused;
        public bool isFocused => focused;
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
                if (value == m_Text) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
        /// <summary>Host: the user types a text; the field keeps the focus until Leave.</summary>
        public void Type(string value) { focused = true; text = value; }
        public void Leave() { focused = false; m_OnEndEdit.Invoke(m_Text); }
    }
    /// <summary>
    /// Never resizes anything here, unlike Unity's, which fits the size to the content.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour { }
    /// <summary>
    /// Does nothing: RaycastTop reaches a canvas with or without one, while Unity's event system
    /// only reaches canvases that carry a GraphicRaycaster.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour { }

    /// <summary>Lays children out each frame, as Unity's layout groups do (here only what a grid or list needs for taps).</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        internal static void LayoutAll()
        {
            foreach (var g in Engine.AllSceneObjects().SelectMany(o => o.GetComponents<LayoutGroup>()).Where(g => g.isActiveAndEnabled).ToList()) g.Layout();
        }
        protected abstract Vector2 CellOf(int index, out Vector2 size);
        void Layout()
        {
            var rt = (RectTransform)transform; var r = rt.rect; int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform c)) continue;
                Vector2 cell = CellOf(i++, out Vector2 size);
                c.sizeDelta = size;
                // Padding, child alignment and the children's own layout sizes are ignored, unlike
                // Unity's layout groups, which honour them; each child is placed by its cell from
                // the top left corner.
                c.localPosition = new Vector3(r.xMin + cell.x + size.x * c.pivot.x, r.yMax - cell.y - size.y * (1 - c.pivot.y), c.localPosition.z);
            }
        }
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
        protected override Vector2 CellOf(int index, out Vector2 size)
        {
            size = cellSize;
            // FixedRowCount is treated as Flexible, so columns are fitted to the width, whereas
            // Unity holds the row count at constraintCount.
            int cols = constraint == Constraint.FixedColumnCount ? Math.Max(1, constraintCount) : Math.Max(1, (int)((((RectTransform)transform).rect.width + spacing.x) / (cellSize.x + spacing.x)));
            return new Vector2((index % cols) * (cellSize.x + spacing.x), (index / cols) * (cellSize.y + spacing.y));
        }
    }
    public class VerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public float childHeight { get; set; } = 60;
        protected override Vector2 CellOf(int index, out Vector2 size)
        {
            // Every child gets the group's full width and childHeight, a member Unity lacks; Unity
            // sizes children from their own layout sizes.
            size = new Vector2(((RectTransform)transform).rect.width, childHeight);
            return new Vector2(0, index * (childHeight + spacing));
        }
    }
}

namespace UnityEngine
{
}
