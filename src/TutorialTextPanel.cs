/*
 * Text panel whose background sprite is resized every frame to fit the label's printed text plus
 * padding. Show activates the panel, sets the text and an optional font size, and lets the label
 * grow freely from width 76 at its origin. Update then recomputes the background size from the
 * printed text.
 */
using UnityEngine;

public class TutorialTextPanel : MonoBehaviour
{
    public UILabel textLabel;
    public UISprite textBg;
    public Vector2 panelSize = new Vector2(1, 1);

    private float iconSize;

    public void Show(string desc, int titleFontSize = 0, UnityEngine.GameObject target = null)
    {
        gameObject.SetActive(true);
        textLabel.text = desc;
        // A titleFontSize of 0 keeps the label's current font size.
        if (titleFontSize != 0) textLabel.fontSize = titleFontSize;
        textLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        textLabel.width = 76;
        textLabel.transform.SetLocalPosition(0, 0);
        iconSize = 0;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        UpdatePosition(iconSize);
    }

    private void UpdatePosition(float iconSize)
    {
        Vector2 labelSize = CommonUtil.CalculatePrintedSize(textLabel);

        // Width is twice the label's local x offset plus the text width plus padding; for a label
        // at (0,0) printing 100x20 with panelSize (1,1), the background becomes 101x21. Y is
        // negated because a label placed lower has a negative local y.
        float w = textLabel.transform.localPosition.x * 2 + labelSize.x + panelSize.x;
        float h = -textLabel.transform.localPosition.y * 2 + labelSize.y + panelSize.y;

        textBg.width = CommonUtil.RoundToInt(w);
        textBg.height = CommonUtil.RoundToInt(h);
    }
}
