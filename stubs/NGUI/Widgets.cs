// Stand-in for NGUI: rectangles, widgets (sprite, texture, label), panels, atlas data and roots; they keep their state, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>An anchor side, kept as stored values only.</summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();

    public Transform cachedTransform { get { return transform; } }
    /// <summary>The nearest rectangle above this one.</summary>
    public UIRect parent { get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent) : null; } }
    public GameObject cachedGameObject { get { return gameObject; } }
    public abstract float alpha { get; set; }

    /// <summary>Anchors are stored only, so there is nothing to move.</summary>
    public void UpdateAnchors() { }

    public void Update() { UpdateAnchors(); }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    public Pivot pivot = Pivot.Center;
    public int depth;
    public bool autoResizeBoxCollider;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int width { get { return mWidth; } set { SetDimensions(value, mHeight); } }
    public int height { get { return mHeight; } set { SetDimensions(mWidth, value); } }
    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
    public bool isVisible { get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; } }

    /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            Transform t = transform;
            return new[] { t.TransformPoint(new Vector3(x0, y0)), t.TransformPoint(new Vector3(x0, y1)), t.TransformPoint(new Vector3(x1, y1)), t.TransformPoint(new Vector3(x1, y0)) };
        }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = Mathf.Max(2, w);
        mHeight = Mathf.Max(2, h);
        if (autoResizeBoxCollider) ResizeCollider();
    }

    /// <summary>Sizes the widget and places it so its bottom-left corner is at (x, y) in the parent.</summary>
    public void SetRect(float x, float y, float w, float h)
    {
        Vector2 po = NGUIMath.GetPivotOffset(pivot);
        SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
        transform.localPosition = new Vector3(x + po.x * w, y + po.y * h, transform.localPosition.z);
    }

    public void ResizeCollider()
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if (box != null) NGUITools.UpdateWidgetCollider(box, false);
    }

    public virtual void MarkAsChanged() { }
    public virtual void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public Flip flip;
    [SerializeField] float mFill = 1f;

    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    public override void MakePixelPerfect()
    {
        UISpriteData sd = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (sd != null) SetDimensions(sd.width, sd.height);
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Material material;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    public override void MakePixelPerfect()
    {
        if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height);
    }
}

/// <summary>A text widget; the printed size is an approximation (half the font size a Latin character, the full size a wide one).</summary>
public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = string.Empty;
    [SerializeField] int mFontSize = 16;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    public NGUIText.Alignment alignment;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public bool chatArabic;

    public string text { get { return mText; } set { mText = value ?? string.Empty; MarkAsChanged(); } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; MarkAsChanged(); } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; MarkAsChanged(); } }

    public Vector2 printedSize
    {
        get
        {
            bool wrap = mOverflow != Overflow.ResizeFreely;
            float w = 0f;
            int lines = 0;
            foreach (string line in NGUIText.StripSymbols(mText).Split('\n'))
            {
                float lw = 0f;
                foreach (char c in line) lw += c >= 0x1100 ? mFontSize : mFontSize * 0.5f;
                lines += wrap && lw > mWidth ? Mathf.CeilToInt(lw / mWidth) : 1;
                w = Mathf.Max(w, wrap ? Mathf.Min(lw, mWidth) : lw);
            }
            return new Vector2(w, lines * mFontSize);
        }
    }

    /// <summary>Resizes the label to its text when its overflow method asks for it.</summary>
    public override void MarkAsChanged()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        Vector2 size = printedSize;
        SetDimensions(mOverflow == Overflow.ResizeFreely ? Mathf.CeilToInt(size.x) : mWidth, Mathf.CeilToInt(size.y));
    }

    /// <summary>The first [url=...] link of the text; with checkPos, only when the point lies on the label.</summary>
    public string GetUrlAtPosition(Vector3 worldPos, bool checkPos)
    {
        if (checkPos)
        {
            Vector3[] c = worldCorners;
            if (worldPos.x < c[0].x || worldPos.x > c[2].x || worldPos.y < c[0].y || worldPos.y > c[2].y) return null;
        }
        int start = mText.IndexOf("[url=", StringComparison.Ordinal);
        if (start < 0) return null;
        start += 5;
        int end = mText.IndexOf(']', start);
        return end < 0 ? null : mText.Substring(start, end - start);
    }
}

public static class UIDrawCall
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

/// <summary>A panel: its clip region (centre x, y and size z, w in its own space) and the offset scrolling has applied.</summary>
public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
    public Vector2 clipOffset;
    public Vector2 clipSoftness = new Vector2(4f, 4f);

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public Vector4 finalClipRegion
    {
        get
        {
            if (clipping == UIDrawCall.Clipping.None) return new Vector4(0f, 0f, Screen.width, Screen.height);
            return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w);
        }
    }

    public float width { get { return finalClipRegion.z; } }

    public Vector2 GetViewSize() { Vector4 cr = finalClipRegion; return new Vector2(cr.z, cr.w); }

    public bool IsVisible(Vector3 worldPos)
    {
        if (clipping == UIDrawCall.Clipping.None) return true;
        Vector3 p = transform.InverseTransformPoint(worldPos);
        Vector4 cr = finalClipRegion;
        return Mathf.Abs(p.x - cr.x) <= cr.z * 0.5f && Mathf.Abs(p.y - cr.y) <= cr.w * 0.5f;
    }

    /// <summary>
    /// How far the panel must move so content spanning min..max (in the panel's space) lies within the
    /// clip region when it fits, or covers it when it is larger.
    /// </summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float hx = cr.z * 0.5f - clipSoftness.x, hy = cr.w * 0.5f - clipSoftness.y;
        return new Vector3(Constrain(min.x, max.x, cr.x - hx, cr.x + hx), Constrain(min.y, max.y, cr.y - hy, cr.y + hy), 0f);
    }

    static float Constrain(float min, float max, float areaMin, float areaMax)
    {
        bool fits = max - min <= areaMax - areaMin;
        if (fits ? min < areaMin : min > areaMin) return areaMin - min;
        if (fits ? max > areaMax : max < areaMax) return areaMax - max;
        return 0f;
    }
}

public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;

    public int activeHeight { get { return manualHeight; } }
}

/// <summary>The root object of floating HUD elements; HUDRoot.go is the object carrying the live component.</summary>
public class HUDRoot : MonoBehaviour
{
    public static GameObject go;

    void Awake() { go = gameObject; }
    void OnDestroy() { if (go == gameObject) go = null; }
}

public class UIAnchor : MonoBehaviour { }

public class UIStretch : MonoBehaviour
{
    public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

    public Style style;
    public Vector2 initialSize = new Vector2(1f, 1f);
}
