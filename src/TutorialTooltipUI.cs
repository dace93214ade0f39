/*
 * Shows a text tooltip next to a world-space point and keeps it there. Show sets the text and
 * stores the point, the alignment and an offset built from the icon size and the tooltip distance.
 * It then positions and activates the object, and can start a timer that hides it. Update
 * repositions the tooltip every frame, so its background follows the printed text size. Each
 * reposition first rebuilds the offset, so in test mode the inspector distance replaces the one
 * passed to Show.
 */
using UnityEngine;
using System.Collections;

public class TutorialTooltipUI : MonoBehaviour
{
    public GameObject defaultTooltip;
    public UISprite textBg;

    public UILabel textLabel;
    float x;
    float y;
    Vector2 iconSize;
    TextAnchor alignment;
    float timeout;

    public float gapX = 1f;
    public float gapY = 1f;
    // distance from center to gab labe;
    Vector2 tooltipDistance = Vector2.zero;

    public bool isDistanceTest = false;
    public Vector2 testTooltipDistance = Vector2.zero;
    /// <summary>
    /// Raw icon size from the last Show, kept so the offset can be rebuilt every frame.
    /// </summary>
    Vector2 testIconSize = Vector2.zero;

    /// <summary>
    /// timeOut is in seconds; zero or less means the tooltip stays until Hide.
    /// </summary>
    public void Show(string desc, float x, float y, Vector2 iconSize, TextAnchor alignment, int textWidth = 0, int titleFontSize = 30, int timeOut = 0, float tooltipDistX = 0, float tooltipDistY = 0)
    {
        // icon 클릭/포커스/하이라이트 시, Center(0, 0) 기준으로 tooltip 출력 거리
        tooltipDistance = new Vector2(tooltipDistX, tooltipDistY);
        testIconSize = iconSize;

        defaultTooltip.SetActive(true);
        textLabel.text = desc;
        textLabel.fontSize = titleFontSize;
        // The label grows to fit its text, so the width set next is only a starting value.
        textLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        textLabel.width = 76;
        textLabel.transform.SetLocalPosition(0f, 0f);

        this.x = x;
        this.y = y;

        switch (alignment)
        {
            case TextAnchor.LowerLeft:
            case TextAnchor.LowerRight:
            case TextAnchor.MiddleCenter:
            case TextAnchor.UpperLeft:
            case TextAnchor.UpperRight:
            case TextAnchor.UpperCenter:
            case TextAnchor.LowerCenter:
                // For upper, lower and centered anchors the vertical offset is half the icon
                // height plus the distance; an icon 100 high with distance (0, 10) gives (0, 60).
                this.iconSize = new Vector2(tooltipDistance.x, iconSize.y * 0.5f + tooltipDistance.y);
                break;

            case TextAnchor.MiddleLeft:
            case TextAnchor.MiddleRight:
                // Side anchors use half the icon width: an icon 80 wide with distance (5, 0) gives
                // (45, 0).
                this.iconSize = new Vector2(iconSize.x * 0.5f + tooltipDistance.x, tooltipDistance.y);
                break;
        }

        this.alignment = alignment;
        timeout = timeOut;

        UpdatePosition(x, y, alignment);
        gameObject.SetActive(true);

        if (timeout > 0f)
        {
            // Stopping first restarts the countdown when Show is called again while a timer is
            // running.
            StopCoroutine("TimeoutRoutine");
            StartCoroutine("TimeoutRoutine", timeout);
        }
    }

    public void Hide()
    {
        // Cancels any pending timeout before deactivating.
        StopCoroutine("TimeoutRoutine");
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Runs only while the object is active and keeps the tooltip on the stored point as the
        // text or layout changes.
        UpdatePosition(x, y, alignment);
    }

    IEnumerator TimeoutRoutine(float timeout)
    {
        yield return new WaitForSeconds(timeout);
        gameObject.SetActive(false);
    }

    void UpdatePosition(float x, float y, TextAnchor alignment)
    {
        // Rebuilds iconSize from testIconSize before it is used below.
        TestUpdateDistance(testIconSize, isDistanceTest);

        // actual printed size
        // 실제 그려진 크기를 구해서, 앵커에 사용
        Vector2 printedSize = CommonUtil.CalculatePrintedSize(textLabel);

        // The background is the printed text plus the label's offset on both sides plus the gap; a
        // label at (0, 0) printing 200x40 with both gaps 1 gives 201x41.
        float w = textLabel.transform.localPosition.x * 2 + printedSize.x + gapX;
        float h = -textLabel.transform.localPosition.y * 2 + printedSize.y + gapY;

        textBg.width = CommonUtil.RoundToInt(w);
        textBg.height = CommonUtil.RoundToInt(h);

        // The parent is placed on the target in world space, then offset in local space, so the
        // offsets below are in UI units.
        textLabel.transform.parent.position = new Vector3(x, y, 0f);
        Vector3 pos = textLabel.transform.parent.localPosition;

        // Each anchor moves the box to that side of the point, with its near edge iconSize away.
        // For UpperLeft with w 200, h 40 and iconSize (0, 60), the center shifts by (-100, +80).
        switch (alignment)
        {
            case TextAnchor.UpperLeft:
                pos.x -= w * 0.5f + iconSize.x;
                pos.y += h * 0.5f + iconSize.y;
                break;

            case TextAnchor.UpperCenter:
                pos.x += iconSize.x;
                pos.y += h * 0.5f + iconSize.y;
                break;

            case TextAnchor.UpperRight:
                pos.x += w * 0.5f + iconSize.x;
                pos.y += h * 0.5f + iconSize.y;
                break;

            case TextAnchor.MiddleLeft:
                pos.x -= w * 0.5f + iconSize.x;
                pos.y += iconSize.y;
                break;

            case TextAnchor.MiddleCenter:
                // MiddleCenter centers on the point and ignores iconSize.
                break;

            case TextAnchor.MiddleRight:
                pos.x += w * 0.5f + iconSize.x;
                pos.y += iconSize.y;
                break;

            case TextAnchor.LowerLeft:
                pos.x -= w * 0.5f + iconSize.x;
                pos.y -= h * 0.5f + iconSize.y;
                break;

            case TextAnchor.LowerCenter:
                pos.x += iconSize.x;
                pos.y -= h * 0.5f + iconSize.y;
                break;

            case TextAnchor.LowerRight:
                pos.x += w * 0.5f + iconSize.x;
                pos.y -= h * 0.5f + iconSize.y;
                break;
        }
        textLabel.transform.parent.localPosition = pos;

        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        float refH = 720f;
        // Bounds use a fixed height of 720 and a width from the root's active height times the
        // aspect ratio; an active height of 720 on a 1920x1080 screen gives 1280.
        float refW = root.activeHeight * Screen.width / Screen.height;

        // 화면을 벗어나지 않도록 벽에 붙임.
        bool isReset = false;
        // Each edge is clamped inside the bounds. When the box is larger than the bounds the later
        // checks win, so the right and bottom edges take priority.
        if (pos.x - w * 0.5f < -refW * 0.5f) { pos.x = -refW * 0.5f + w * 0.5f; isReset = true; }
        if (pos.x + w * 0.5f > refW * 0.5f) { pos.x = refW * 0.5f - w * 0.5f; isReset = true; }
        if (pos.y + h * 0.5f > refH * 0.5f) { pos.y = refH * 0.5f - h * 0.5f; isReset = true; }
        if (pos.y - h * 0.5f < -refH * 0.5f) { pos.y = -refH * 0.5f + h * 0.5f; isReset = true; }
        // Writes the position back only when a clamp moved it.
        if (isReset) textLabel.transform.parent.localPosition = pos;
    }

    void TestUpdateDistance(Vector2 iconSize, bool isTest)
    {
        // In test mode the inspector distance is used in place of the one from Show, so offsets
        // can be tuned live.
        Vector2 distance = isTest ? testTooltipDistance : tooltipDistance;

        switch (alignment)
        {
            case TextAnchor.LowerLeft:
            case TextAnchor.LowerRight:
            case TextAnchor.MiddleCenter:
            case TextAnchor.UpperLeft:
            case TextAnchor.UpperRight:
            case TextAnchor.UpperCenter:
            case TextAnchor.LowerCenter:
                this.iconSize = new Vector2(distance.x, iconSize.y * 0.5f + distance.y);
                break;

            case TextAnchor.MiddleLeft:
            case TextAnchor.MiddleRight:
                this.iconSize = new Vector2(iconSize.x * 0.5f + distance.x, distance.y);
                break;
        }
    }
}
