/*
 * Fills a scrolling hero profile with localized name, height, weight and background text for a
 * hero group, pushing each section down by however much the labels above it grew past one line.
 * The single-line label height and the container's base height are recorded on the first call. The
 * accumulated growth is then added to the container widget and its 2D collider, and the scroll
 * view position is reset.
 */
using UnityEngine;

public class HeroIntroduce : MonoBehaviour
{
    public UIScrollView scrollView;

    public GameObject container;

    public UILabel lableName;
    public UILabel lableHeight;
    public UILabel lableWeight;
    public UILabel lableBackgroundStory;

    public GameObject pivotName;
    public GameObject pivotHeight;
    public GameObject pivotWeight;
    public GameObject pivotBackgroundStory;

    private int heightContainerWidget = -1;
    private int heightOfTextSingleLine = -1;

    public void SetData(int heroGroupId)
    {
        // Measured before any text is set, so the name label's editor height becomes the
        // single-line baseline for all four labels; later calls reuse it.
        if (heightOfTextSingleLine < 0 &&
            null != lableName)
            heightOfTextSingleLine = GetWidgetHeight(lableName.gameObject);
        if (heightContainerWidget < 0 &&
            null != container)
            heightContainerWidget = GetWidgetHeight(container.gameObject);

        int widgetHeight = 0;
        int offset = 0;
        if(null != lableName)
        {
            lableName.text = Localization.Get("INFO_NAME_" + heroGroupId);
            widgetHeight = GetWidgetHeight(lableName.gameObject);
            // Only growth beyond one line counts; e.g. a baseline of 30 and a label now 90 high
            // adds 60, moving every later section 60 units down.
            offset += Mathf.Max(0, widgetHeight - heightOfTextSingleLine);
        }
        if (null != lableHeight)
        {
            if (null != pivotHeight)
                pivotHeight.transform.SetLocalPositionY(-offset);
            lableHeight.text = Localization.Get("INFO_HEIGHT_" + heroGroupId);
            widgetHeight = GetWidgetHeight(lableHeight.gameObject);
            offset += Mathf.Max(0, widgetHeight - heightOfTextSingleLine);
        }
        if (null != lableWeight)
        {
            if (null != pivotWeight)
                pivotWeight.transform.SetLocalPositionY(-offset);
            lableWeight.text = Localization.Get("INFO_WEIGHT_" + heroGroupId);
            widgetHeight = GetWidgetHeight(lableWeight.gameObject);
            offset += Mathf.Max(0, widgetHeight - heightOfTextSingleLine);
        }
        if (null != lableBackgroundStory)
        {
            if (null != pivotBackgroundStory)
                pivotBackgroundStory.transform.SetLocalPositionY(-offset);
            lableBackgroundStory.text = Localization.Get("INFO_BACKGROUND_" + heroGroupId);
            widgetHeight = GetWidgetHeight(lableBackgroundStory.gameObject);
            offset += Mathf.Max(0, widgetHeight - heightOfTextSingleLine);
        }

        // The offset includes the background story's own growth, so the container also fits the
        // last label.
        SetContainerSizeY(offset);
        scrollView.ResetPosition(true);
    }
    
    private int GetWidgetHeight(GameObject go)
    {
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null)
        {
            return widget.height;
        }
        return 0;
    }

    private void SetContainerSizeY(int offsetHeight)
    {
        if (null == container)
        {
            Debug.LogError("ScrollView Content(Container) is null", LogFilter.SYSTEM);
            return;
        }
        
        UIWidget widget = container.gameObject.GetComponent<UIWidget>();
        if (null != widget)
            widget.SetDimensions(widget.width, (heightContainerWidget + offsetHeight));

        BoxCollider2D collider2D = container.gameObject.GetComponent<BoxCollider2D>();
        if (null != collider2D)
            collider2D.SetSizeY((heightContainerWidget + offsetHeight));
    }
}
