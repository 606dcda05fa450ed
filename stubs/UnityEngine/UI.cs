// Stand-in for the Unity engine: the UI widgets (Canvas, CanvasGroup, Graphic, Image, Text, Button, Toggle, Slider,
// InputField, Dropdown, ScrollRect, layout components) as plain state with Unity's events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Holds Unity UI widgets as plain state. Setters clamp or round their input, store it and
	/// raise the widget's UnityEvent, and the matching SetValueWithoutNotify or
	/// SetTextWithoutNotify path stores without raising. Drawing, layout passes, dragging,
	/// raycasting and popups do nothing here. Some widgets also push values into others: a Toggle
	/// and its ToggleGroup share the group's list when switching each other off, ScrollRect writes
	/// into its scrollbars silently, and InputField and Dropdown write shown text into their Text
	/// components.
	/// </summary>
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public bool pixelPerfect { get; set; }
		public bool isRootCanvas { get { return rootCanvas == this; } }
		public Canvas rootCanvas
		{
			get
			{
				Canvas top = this;
				for (Transform t = transform == null ? null : transform.parent; t != null; t = t.parent) { Canvas c = t.GetComponent<Canvas>(); if (c != null) top = c; }
				return top;
			}
		}
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
		/// <summary>
		/// Does nothing here, and willRenderCanvases is never raised, while Unity runs pending
		/// layout and graphic rebuilds and raises that event before canvases render.
		/// </summary>
		public static void ForceUpdateCanvases() { }
		public static event Action willRenderCanvases;
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public sealed class CanvasRenderer : Component
	{
		float m_Alpha = 1f;
		Color m_Color = Color.white;
		public bool cull { get; set; }
		/// <summary>
		/// Always 0 here, while Unity reports the renderer's place in the canvas draw order.
		/// </summary>
		public int absoluteDepth { get { return 0; } }
		public void SetAlpha(float alpha) { m_Alpha = alpha; }
		public float GetAlpha() { return m_Alpha; }
		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void Clear() { }
	}

	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return rect != null && rect.rect.Contains(rect.InverseTransformPoint(screenPoint)); }
		/// <summary>
		/// The camera is ignored here; Unity uses it to cast the screen point into the rect's plane
		/// on canvases that are not screen-space overlay.
		/// </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) { return RectangleContainsScreenPoint(rect, screenPoint); }
		/// <summary>
		/// Always returns true here, while Unity returns false when the ray from the screen point
		/// misses the rect's plane.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect == null ? screenPoint : (Vector2)rect.InverseTransformPoint(screenPoint);
			return true;
		}
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint) { worldPoint = screenPoint; return true; }
		/// <summary>
		/// Returns the world point unchanged, while Unity projects it through the camera when one
		/// is given.
		/// </summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
		public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }
	}

	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, NintendoNetworkAccount, Social, Search }
	public class TouchScreenKeyboard
	{
		/// <summary>
		/// Fixed values here: no keyboard is ever supported or shown, and every keyboard reports
		/// done at once.
		/// </summary>
		public static bool isSupported { get { return false; } }
		public static bool hideInput { get; set; }
		public static bool visible { get { return false; } }
		public string text { get; set; } = "";
		public bool active { get; set; }
		public bool done { get { return true; } }
		public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard { text = text }; }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return Open(text); }
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure) { return Open(text); }
	}
}

namespace UnityEngine.UI
{
	// ---------------- graphics ----------------
	public abstract class Graphic : UIBehaviour
	{
		public static Material defaultGraphicMaterial { get; } = new Material((Shader)null) { name = "Default UI Material" };
		Color m_Color = Color.white;
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get; set; }
		public virtual Material materialForRendering { get { return material ?? defaultGraphicMaterial; } }
		public virtual Texture mainTexture { get { return null; } }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public CanvasRenderer canvasRenderer { get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); } }
		public int depth { get { return 0; } }
		public virtual void SetAllDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
		public virtual void Rebuild(CanvasUpdate update) { }
		// Fades apply at once (no renderer to animate).
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { canvasRenderer.SetColor(targetColor); }
		/// <summary>
		/// Both overloads set the whole colour and ignore useAlpha and useRGB, while Unity tweens
		/// only the chosen channels and keeps the others.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB) { canvasRenderer.SetColor(targetColor); }
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
		/// <summary>
		/// Reads only raycastTarget, while Unity checks that the graphic is active and asks
		/// ICanvasRaycastFilter components up the hierarchy, such as masks.
		/// </summary>
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return raycastTarget; }
	}
	public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
		public bool isMaskingGraphic { get; set; }
		public MaskableGraphic.CullStateChangedEvent onCullStateChanged { get; set; } = new CullStateChangedEvent();
		[Serializable] public class CullStateChangedEvent : UnityEvent<bool> { }
	}

	public class Image : MaskableGraphic, ILayoutElement
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public enum OriginHorizontal { Left, Right }
		public enum OriginVertical { Bottom, Top }
		public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }
		public enum Origin180 { Bottom, Left, Top, Right }
		public enum Origin360 { Bottom, Right, Top, Left }

		float m_FillAmount = 1f;
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get { return m_Override ?? sprite; } set { m_Override = value; } }
		Sprite m_Override;
		public Type type { get; set; }
		public bool preserveAspect { get; set; }
		public bool fillCenter { get; set; } = true;
		public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public bool fillClockwise { get; set; } = true;
		public int fillOrigin { get; set; }
		public float alphaHitTestMinimumThreshold { get; set; }
		public bool useSpriteMesh { get; set; }
		public float pixelsPerUnitMultiplier { get; set; } = 1f;
		public bool hasBorder { get { return sprite != null && sprite.border != Vector4.zero; } }
		public override Texture mainTexture { get { return overrideSprite == null ? null : overrideSprite.texture; } }
		public float pixelsPerUnit { get { return sprite == null ? 100f : sprite.pixelsPerUnit; } }
		public override void SetNativeSize() { if (overrideSprite != null && rectTransform != null) rectTransform.sizeDelta = overrideSprite.rect.size; }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return 0; } }
		public virtual float preferredWidth { get { return overrideSprite == null ? 0 : overrideSprite.rect.width; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight { get { return overrideSprite == null ? 0 : overrideSprite.rect.height; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
		public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
		public override Texture mainTexture { get { return texture; } }
		public override void SetNativeSize() { if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height); }
	}

	public class Text : MaskableGraphic, ILayoutElement
	{
		string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool alignByGeometry { get; set; }
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMinSize { get; set; } = 10;
		public int resizeTextMaxSize { get; set; } = 40;
		public float lineSpacing { get; set; } = 1f;
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public float pixelsPerUnit { get { return 1f; } }
		public TextGenerator cachedTextGenerator { get { return new TextGenerator(this); } }
		public TextGenerator cachedTextGeneratorForLayout { get { return cachedTextGenerator; } }
		public override Texture mainTexture { get { return font == null || font.material == null ? null : font.material.mainTexture; } }
		// Plain estimates: half the font size per character, one line per newline.
		int Lines { get { int n = 1; foreach (char c in m_Text) if (c == '\n') n++; return n; } }
		int LongestLine { get { int best = 0, cur = 0; foreach (char c in m_Text) { if (c == '\n') { cur = 0; continue; } if (++cur > best) best = cur; } return best; } }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return 0; } }
		public virtual float preferredWidth { get { return LongestLine * fontSize * 0.5f; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight { get { return Lines * fontSize * lineSpacing * 1.15f; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
		public void FontTextureChanged() { }
	}

	public class TextGenerator
	{
		readonly Text m_Text;
		public TextGenerator() { }
		internal TextGenerator(Text t) { m_Text = t; }
		public int lineCount { get { if (m_Text == null) return 0; int n = 1; foreach (char c in m_Text.text) if (c == '\n') n++; return n; } }
		public int characterCount { get { return m_Text == null ? 0 : m_Text.text.Length; } }
		public int characterCountVisible { get { return characterCount; } }
		public float GetPreferredWidth(string str, TextGenerationSettings settings) { return (str ?? "").Length * settings.fontSize * 0.5f; }
		/// <summary>
		/// Ignores the string and always gives one line's height, while Unity measures the real
		/// laid-out text.
		/// </summary>
		public float GetPreferredHeight(string str, TextGenerationSettings settings) { return settings.fontSize * 1.15f; }
	}
	public struct TextGenerationSettings { public Font font; public int fontSize; public Color color; public float lineSpacing; public bool richText; public float scaleFactor; public FontStyle fontStyle; public TextAnchor textAnchor; public Vector2 generationExtents; public Vector2 pivot; }

	public class Outline : Shadow { }
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
		public bool useGraphicAlpha { get; set; } = true;
	}
	public class PositionAsUV1 : BaseMeshEffect { }
	public abstract class BaseMeshEffect : UIBehaviour
	{
		protected Graphic graphic { get { return GetComponent<Graphic>(); } }
	}

	public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; public RectTransform rectTransform { get { return transform as RectTransform; } } }
	public class RectMask2D : UIBehaviour { public Vector4 padding { get; set; } public Vector2Int softness { get; set; } }

	// ---------------- selectables ----------------
	public enum Transition { None, ColorTint, SpriteSwap, Animation }
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color selectedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1), pressedColor = new Color(0.78f, 0.78f, 0.78f, 1),
					selectedColor = new Color(0.96f, 0.96f, 0.96f, 1), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
				};
			}
		}
	}
	[Serializable]
	public struct SpriteState { public Sprite highlightedSprite { get; set; } public Sprite pressedSprite { get; set; } public Sprite selectedSprite { get; set; } public Sprite disabledSprite { get; set; } }
	[Serializable]
	public class AnimationTriggers
	{
		public string normalTrigger { get; set; } = "Normal";
		public string highlightedTrigger { get; set; } = "Highlighted";
		public string pressedTrigger { get; set; } = "Pressed";
		public string selectedTrigger { get; set; } = "Selected";
		public string disabledTrigger { get; set; } = "Disabled";
	}
	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		bool m_Interactable = true;
		public static List<Selectable> allSelectablesArray { get { List<Selectable> l = new List<Selectable>(); foreach (Object o in FindObjectsOfType(typeof(Selectable))) l.Add((Selectable)o); return l; } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public SpriteState spriteState { get; set; }
		public AnimationTriggers animationTriggers { get; set; } = new AnimationTriggers();
		public Navigation navigation { get; set; } = Navigation.defaultNavigation;
		public Graphic targetGraphic { get { return m_TargetGraphic ?? GetComponent<Graphic>(); } set { m_TargetGraphic = value; } }
		Graphic m_TargetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }
		// Interactable unless switched off here or by a CanvasGroup above (as Unity's Selectable does).
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}
		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
		/// <summary>
		/// These return the navigation fields whatever the mode, while Unity uses them only in
		/// Explicit mode and otherwise searches for the nearest selectable in that direction.
		/// </summary>
		public Selectable FindSelectableOnUp() { return navigation.selectOnUp; }
		public Selectable FindSelectableOnDown() { return navigation.selectOnDown; }
		public Selectable FindSelectableOnLeft() { return navigation.selectOnLeft; }
		public Selectable FindSelectableOnRight() { return navigation.selectOnRight; }
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
		public virtual void OnMove(AxisEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None, Fade }
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool m_IsOn;
		ToggleGroup m_Group;
		public ToggleTransition toggleTransition { get; set; } = ToggleTransition.Fade;
		public Graphic graphic { get; set; }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null)
				{
					m_Group.RegisterToggle(this);
					if (m_IsOn) m_Group.NotifyToggleOn(this);
				}
			}
		}
		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }
		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null)
			{
				if (m_IsOn) m_Group.NotifyToggleOn(this, sendCallback);
				else if (!m_Group.allowSwitchOff && !m_Group.AnyTogglesOn()) m_IsOn = true;
			}
			if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
			// When a group forces this toggle back on, no callback is sent here, while Unity still
			// invokes onValueChanged with true. The graphic's alpha also snaps at once here
			// instead of fading.
			if (sendCallback && m_IsOn == value) onValueChanged.Invoke(m_IsOn);
		}
		protected virtual void OnEnable() { if (m_Group != null) m_Group.RegisterToggle(this); }
		protected virtual void OnDisable() { }
		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			InternalToggle();
		}
		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> m_Toggles = new List<Toggle>();
		public bool allowSwitchOff { get; set; }
		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
		public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }
		/// <summary>
		/// No check that the toggle belongs to this group, while Unity throws ArgumentException for
		/// a toggle outside the group.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t == toggle || Object.IsNull(t) || !t.isOn) continue;
				if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
			}
		}
		public bool AnyTogglesOn() { return m_Toggles.Exists(t => !Object.IsNull(t) && t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.FindAll(t => !Object.IsNull(t) && t.isOn); }
		public Toggle GetFirstActiveToggle() { return m_Toggles.Find(t => !Object.IsNull(t) && t.isOn); }
		public void SetAllTogglesOff() { SetAllTogglesOff(true); }
		public void SetAllTogglesOff(bool sendCallback)
		{
			bool old = allowSwitchOff;
			allowSwitchOff = true;
			foreach (Toggle t in m_Toggles.ToArray()) if (!Object.IsNull(t)) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
			allowSwitchOff = old;
		}
		public void EnsureValidState() { if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count > 0) m_Toggles[0].isOn = true; }
	}

	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float m_Min, m_Max = 1f, m_Value;
		bool m_Whole;
		public RectTransform fillRect { get; set; }
		public RectTransform handleRect { get; set; }
		public Direction direction { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get { return m_Min; } set { m_Min = value; Set(m_Value, true); } }
		public float maxValue { get { return m_Max; } set { m_Max = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_Whole; } set { m_Whole = value; Set(m_Value, true); } }
		public virtual float value { get { return m_Whole ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
		public float normalizedValue
		{
			get { return Mathf.Approximately(m_Min, m_Max) ? 0 : Mathf.InverseLerp(m_Min, m_Max, value); }
			set { this.value = Mathf.Lerp(m_Min, m_Max, value); }
		}
		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }
		protected virtual void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp(input, m_Min, m_Max);
			if (m_Whole) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) onValueChanged.Invoke(v);
		}
		/// <summary>
		/// Dragging does nothing here, while Unity moves the value to the pointer. SetDirection
		/// below also ignores includeRectLayouts, while Unity flips the child layouts when it is
		/// true.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
		public void SetDirection(Direction direction, bool includeRectLayouts) { this.direction = direction; }
	}

	public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		float m_Value, m_Size = 0.2f;
		public RectTransform handleRect { get; set; }
		public Direction direction { get; set; }
		public int numberOfSteps { get; set; }
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		/// <summary>
		/// numberOfSteps is ignored here, while Unity's getter snaps the value to the nearest step
		/// when there are more than one.
		/// </summary>
		public float value { get { return m_Value; } set { Set(value, true); } }
		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }
		void Set(float input, bool sendCallback)
		{
			float v = Mathf.Clamp01(input);
			if (m_Value == v) return;
			m_Value = v;
			if (sendCallback) onValueChanged.Invoke(v);
		}
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
	}

	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IUpdateSelectedHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum InputType { Standard, AutoCorrect, Password }
		public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class EndEditEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		string m_Text = "";
		int m_CharacterLimit;
		bool m_Focused;
		public Text textComponent { get; set; }
		public Graphic placeholder { get; set; }
		public ContentType contentType { get; set; }
		public InputType inputType { get; set; }
		public TouchScreenKeyboardType keyboardType { get; set; }
		public CharacterValidation characterValidation { get; set; }
		public LineType lineType { get; set; }
		public bool multiLine { get { return lineType != LineType.SingleLine; } }
		public bool readOnly { get; set; }
		public bool shouldHideMobileInput { get; set; }
		public bool shouldActivateOnSelect { get; set; } = true;
		public char asteriskChar { get; set; } = '*';
		public Color caretColor { get; set; } = Color.black;
		public Color selectionColor { get; set; } = new Color(0.66f, 0.81f, 1f, 0.75f);
		public bool customCaretColor { get; set; }
		public float caretBlinkRate { get; set; } = 0.85f;
		public int caretWidth { get; set; } = 1;
		public int caretPosition { get; set; }
		public int selectionAnchorPosition { get; set; }
		public int selectionFocusPosition { get; set; }
		public bool isFocused { get { return m_Focused; } }
		public bool wasCanceled { get { return false; } }
		public TouchScreenKeyboard touchScreenKeyboard { get { return null; } }
		public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
		public EndEditEvent onEndEdit { get; set; } = new EndEditEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		[Obsolete] public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }
		public OnValidateInput onValidateInput { get; set; }
		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit); }
		}
		public string text { get { return m_Text; } set { SetText(value, true); } }
		public void SetTextWithoutNotify(string input) { SetText(input, false); }
		/// <summary>
		/// characterValidation and onValidateInput are not applied here, while Unity filters
		/// assigned text through them.
		/// </summary>
		void SetText(string value, bool sendCallback)
		{
			if (value == null) value = "";
			if (!multiLine) value = value.Replace("\0", "");
			if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
			if (m_Text == value) return;
			m_Text = value;
			caretPosition = value.Length;
			if (textComponent != null) textComponent.text = contentType == ContentType.Password || inputType == InputType.Password ? new string(asteriskChar, value.Length) : value;
			if (sendCallback) onValueChanged.Invoke(m_Text);
		}
		public void ActivateInputField() { m_Focused = true; }
		public void DeactivateInputField() { if (!m_Focused) return; m_Focused = false; onEndEdit.Invoke(m_Text); }
		public void DeactivateInputField(bool clearSelection) { DeactivateInputField(); }
		public override void OnSelect(BaseEventData eventData) { if (shouldActivateOnSelect) ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		/// <summary>
		/// Fires onSubmit and ends editing at once here, while Unity's OnSubmit only queues
		/// activation of an unfocused field and raises onSubmit from keyboard input.
		/// </summary>
		public virtual void OnSubmit(BaseEventData eventData) { onSubmit.Invoke(m_Text); DeactivateInputField(); }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void OnUpdateSelected(BaseEventData eventData) { }
		public void MoveTextEnd(bool shift) { caretPosition = m_Text.Length; }
		public void MoveTextStart(bool shift) { caretPosition = 0; }
		public void ForceLabelUpdate() { }
	}

	public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
	{
		[Serializable]
		public class OptionData
		{
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
			public string text { get; set; }
			public Sprite image { get; set; }
		}
		[Serializable]
		public class OptionDataList
		{
			public List<OptionData> options { get; set; } = new List<OptionData>();
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		List<OptionData> m_Options = new List<OptionData>();
		int m_Value;
		public RectTransform template { get; set; }
		public Text captionText { get; set; }
		public Image captionImage { get; set; }
		public Text itemText { get; set; }
		public Image itemImage { get; set; }
		public float alphaFadeSpeed { get; set; } = 0.15f;
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public List<OptionData> options { get { return m_Options; } set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }
		public int value { get { return m_Value; } set { Set(value, true); } }
		public void SetValueWithoutNotify(int input) { Set(input, false); }
		void Set(int input, bool sendCallback)
		{
			int v = m_Options.Count == 0 ? 0 : Mathf.Clamp(input, 0, m_Options.Count - 1);
			if (m_Value == v && input == v) { RefreshShownValue(); return; }
			if (m_Value == v) return;
			m_Value = v;
			RefreshShownValue();
			if (sendCallback) onValueChanged.Invoke(m_Value);
		}
		public void RefreshShownValue()
		{
			OptionData d = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
			if (captionText != null) captionText.text = d == null ? "" : d.text ?? "";
			if (captionImage != null) { captionImage.sprite = d == null ? null : d.image; captionImage.enabled = captionImage.sprite != null; }
		}
		public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
		public void AddOptions(List<string> options) { foreach (string s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
		public void AddOptions(List<Sprite> options) { foreach (Sprite s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
		public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
		/// <summary>
		/// Show and Hide do nothing here, while Unity builds and removes the option list from the
		/// template.
		/// </summary>
		public void Show() { }
		public void Hide() { }
		public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
		public virtual void OnSubmit(BaseEventData eventData) { Show(); }
		public virtual void OnCancel(BaseEventData eventData) { Hide(); }
	}

	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ILayoutGroup
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		Vector2 m_Normalized = new Vector2(0, 1);
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public float elasticity { get; set; } = 0.1f;
		public bool inertia { get; set; } = true;
		public float decelerationRate { get; set; } = 0.135f;
		public float scrollSensitivity { get; set; } = 1f;
		public Scrollbar horizontalScrollbar { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
		public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
		public float horizontalScrollbarSpacing { get; set; }
		public float verticalScrollbarSpacing { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		public Vector2 velocity { get; set; }
		public Vector2 normalizedPosition { get { return m_Normalized; } set { SetNormalized(value); } }
		public float horizontalNormalizedPosition { get { return m_Normalized.x; } set { SetNormalized(new Vector2(value, m_Normalized.y)); } }
		public float verticalNormalizedPosition { get { return m_Normalized.y; } set { SetNormalized(new Vector2(m_Normalized.x, value)); } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		/// <summary>
		/// The position is only stored and passed to the scrollbars, and content never moves here,
		/// while Unity derives it from the content and viewport bounds and moves the content.
		/// </summary>
		void SetNormalized(Vector2 v)
		{
			if (m_Normalized == v) return;
			m_Normalized = v;
			if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(v.x);
			if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(v.y);
			onValueChanged.Invoke(v);
		}
		public void StopMovement() { velocity = Vector2.zero; }
		public void Rebuild(CanvasUpdate executing) { }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void OnScroll(PointerEventData data) { }
	}

	// ---------------- layout ----------------
	public interface ILayoutElement
	{
		void CalculateLayoutInputHorizontal();
		void CalculateLayoutInputVertical();
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}
	public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
	public interface ILayoutGroup : ILayoutController { }
	public interface ILayoutSelfController : ILayoutController { }
	public interface ILayoutIgnorer { bool ignoreLayout { get; } }

	public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
	{
		public virtual bool ignoreLayout { get; set; }
		public virtual float minWidth { get; set; } = -1;
		public virtual float minHeight { get; set; } = -1;
		public virtual float preferredWidth { get; set; } = -1;
		public virtual float preferredHeight { get; set; } = -1;
		public virtual float flexibleWidth { get; set; } = -1;
		public virtual float flexibleHeight { get; set; } = -1;
		public virtual int layoutPriority { get; set; } = 1;
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
	}

	public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
	{
		public RectOffset padding { get; set; } = new RectOffset();
		public TextAnchor childAlignment { get; set; }
		protected RectTransform rectTransform { get { return transform as RectTransform; } }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return 0; } }
		public virtual float preferredWidth { get { return 0; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight { get { return 0; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
		/// <summary>
		/// No children are arranged and the sizes above are zero here, while Unity measures and
		/// places the children.
		/// </summary>
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
		public bool childForceExpandWidth { get; set; } = true;
		public bool childForceExpandHeight { get; set; } = true;
		public bool childControlWidth { get; set; } = true;
		public bool childControlHeight { get; set; } = true;
		public bool childScaleWidth { get; set; }
		public bool childScaleHeight { get; set; }
		public bool reverseArrangement { get; set; }
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
		public enum Axis { Horizontal, Vertical }
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
		public Corner startCorner { get; set; }
		public Axis startAxis { get; set; }
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
		public Constraint constraint { get; set; }
		public int constraintCount { get; set; } = 2;
	}
	public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}
	public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
	{
		public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
		public AspectMode aspectMode { get; set; }
		public float aspectRatio { get; set; } = 1f;
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
		public ScaleMode uiScaleMode { get; set; }
		public ScreenMatchMode screenMatchMode { get; set; }
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
		public float matchWidthOrHeight { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
	}
	public class GraphicRaycaster : BaseRaycaster
	{
		public enum BlockingObjects { None, TwoD, ThreeD, All }
		public bool ignoreReversedGraphics { get; set; } = true;
		public BlockingObjects blockingObjects { get; set; }
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Both calls do nothing here, while Unity recalculates layout at once or at the next
		/// canvas update.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}

	public static class LayoutUtility
	{
		/// <summary>
		/// Takes the largest value over all components here. Unity skips components whose
		/// ignoreLayout is true and skips negative values. Among the rest it keeps only those of
		/// the highest layoutPriority.
		/// </summary>
		static float Get(RectTransform rect, Func<ILayoutElement, float> f, float dflt)
		{
			if (rect == null) return dflt;
			float best = dflt;
			foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>()) { float v = f(e); if (v > best) best = v; }
			return best;
		}
		public static float GetMinWidth(RectTransform rect) { return Get(rect, e => e.minWidth, 0); }
		/// <summary>
		/// Returns the preferred width alone here, while Unity raises it to at least the min width.
		/// </summary>
		public static float GetPreferredWidth(RectTransform rect) { return Get(rect, e => e.preferredWidth, 0); }
		public static float GetFlexibleWidth(RectTransform rect) { return Get(rect, e => e.flexibleWidth, 0); }
		public static float GetMinHeight(RectTransform rect) { return Get(rect, e => e.minHeight, 0); }
		public static float GetPreferredHeight(RectTransform rect) { return Get(rect, e => e.preferredHeight, 0); }
		public static float GetFlexibleHeight(RectTransform rect) { return Get(rect, e => e.flexibleHeight, 0); }
		public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
		public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
	}
}
