/*
 * Scrolls text horizontally inside the enclosing NGUI panel in one of two styles. SetText stores
 * the item list, reads the panel width and lays out the labels. NORMAL joins every item, with
 * alternating colour tags, into two identical label copies that Update slides left end to end.
 * NEWS shows one item at a time on a single label: it pauses, scrolls if the item is too wide,
 * then moves to the next item. mX, mLabelWidth, mPanelWidth and mEndX are set during layout and
 * read every frame.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class FlowLabel : MonoBehaviour
{
	public enum STYLE
	{
		NORMAL,
		NEWS
	}

	public UILabel[] label;
	public UILabel labelNews;
	public FlowLabel.STYLE style;
	public Animation textInAnimation;
	public float speed = 100f;
	private float mPanelWidth;
	private float mStartX;
	private float mEndX;
	private float mLabelWidth;
	private int mRepeatCount;
	/// <summary>
	/// Current x of each label copy in NORMAL style; NEWS uses only mX[0].
	/// </summary>
	private float[] mX = new float[2];
	private List<string> textList;
	private int newsIndex;
	private float newsInterval;
	public bool NeedsScroll
	{
		get
		{
			return this.mLabelWidth > this.mPanelWidth;
		}
	}
	public int RepeatCount
	{
		get
		{
			return this.mRepeatCount;
		}
	}
	private void UpdatePanelWidth()
	{
		// The panel width is looked up only while it is still zero, but every call resets the wrap
		// counter.
		if (this.mPanelWidth == 0f)
		{
			UIPanel panel = NGUITools.FindInParents<UIPanel>(base.transform);
			this.mPanelWidth = panel.width;
		}
		this.mRepeatCount = 0;
	}
	private void Awake()
	{
		this.UpdatePanelWidth();
	}
	private void OnEnable()
	{
		// Re-enabling restarts the current news item from x = 0 and rewinds its animation.
		if (this.style == FlowLabel.STYLE.NEWS)
		{
			this.SetNewsText(this.newsIndex);
		}
	}
	public void SetText(List<string> textList)
	{
		this.textList = textList;
		this.UpdatePanelWidth();
		switch (this.style)
		{
		case FlowLabel.STYLE.NORMAL:
			this.SetTextAsNormalStyle();
			break;
		case FlowLabel.STYLE.NEWS:
			this.SetTextAsNewsStyle();
			break;
		}
	}
	private void SetTextAsNewsStyle()
	{
		this.newsIndex = 0;
		this.newsInterval = 0f;
		// An empty list hides the news label, and Update then returns at once.
		this.labelNews.gameObject.SetActive(textList.Count > 0);
		if (this.labelNews.gameObject.activeSelf)
		{
			this.SetNewsText(0);
		}
	}
	private void SetNewsText(int index)
	{
		if (this.textList == null)
		{
			return;
		}
		// An out-of-range index falls back to 0, so the ++newsIndex calls in Update loop from the
		// last item back to the first.
		if (!this.textList.Valid(index))
		{
			index = 0;
		}
		this.newsIndex = index;
		this.newsInterval = 0f;
		if (this.textList.Valid(this.newsIndex))
		{
			this.labelNews.text = this.textList[this.newsIndex];
		}
		this.mLabelWidth = (float)this.labelNews.width;
		// Example: panel 400, label 500 gives mEndX = -130, so at the end the label's right edge
		// (x + 500 = 370) stops 30 short of the panel width.
		this.mEndX = this.mPanelWidth - this.mLabelWidth - 30f;
		this.mX[0] = 0f;
		this.labelNews.transform.SetLocalPositionX(0f);
		if (this.textInAnimation != null)
		{
			this.textInAnimation.Rewind();
			// The intro animation plays only when items rotate or the text must scroll; Update
			// waits while it plays.
			if (this.textList.Count > 1 || this.NeedsScroll)
			{
				this.textInAnimation.Play();
			}
			else
			{
				this.textInAnimation.Stop();
			}
		}
	}
	private void SetTextAsNormalStyle()
	{
		string[] colors = new string[]
		{
			"[FF793E]",
			"[FF920B]"
		};
		int colorIndex = 0;
		StringBuilder[] builders = new StringBuilder[]
		{
			new StringBuilder(),
			new StringBuilder()
		};
		for (int i = 0; i < this.textList.Count; i++)
		{
			builders[0].Append(" ");
			builders[0].Append(colors[colorIndex++ % 2]);
			builders[0].Append(this.textList[i]);
			builders[0].Append("[-]");
			builders[0].Append(" ");
		}
		// colorIndex keeps counting from the first loop, so with an odd item count the second copy starts
		// on the other colour and the seam between copies still alternates.
		for (int j = 0; j < this.textList.Count; j++)
		{
			builders[1].Append(" ");
			builders[1].Append(colors[colorIndex++ % 2]);
			builders[1].Append(this.textList[j]);
			builders[1].Append("[-]");
			builders[1].Append(" ");
		}
		for (int k = 0; k < this.label.Length; k++)
		{
			this.label[k].text = builders[k].ToString();
			this.label[k].gameObject.SetActive(true);
		}
		this.mLabelWidth = (float)this.label[0].width;
		// If the text fits, the label is centred and the second copy hidden; disabling the
		// component stops Update from moving them.
		if (this.mLabelWidth < this.mPanelWidth)
		{
			base.enabled = false;
			this.label[0].transform.SetLocalPositionX(-this.mLabelWidth / 2f);
			this.label[1].gameObject.SetActive(false);
		}
		else
		{
			base.enabled = true;
			this.mStartX = this.mPanelWidth / 2f;
			// Example: panel 400, label 600 gives mStartX = 200 and mEndX = -800, and the copies
			// start at 200 and 800.
			this.mEndX = this.mStartX - this.mPanelWidth - this.mLabelWidth;
			this.mX[0] = this.mStartX;
			this.mX[1] = this.mStartX + this.mLabelWidth;
		}
	}
	private void Update()
	{
		switch (this.style)
		{
		case FlowLabel.STYLE.NORMAL:
			this.UpdateTextAsDefaultStyle();
			break;
		case FlowLabel.STYLE.NEWS:
			this.UpdateTextAsNewsStyle();
			break;
		}
	}
	private void UpdateTextAsNewsStyle()
	{
		if (!this.labelNews.gameObject.activeSelf)
		{
			return;
		}
		if (this.textInAnimation != null && this.textInAnimation.isPlaying)
		{
			return;
		}
		if (!this.NeedsScroll)
		{
			// Pauses are timed with RealTime.deltaTime and movement with Time.deltaTime.
			this.newsInterval += RealTime.deltaTime;
			if (this.newsInterval > 3f)
			{
				this.SetNewsText(++this.newsIndex);
			}
		}
		else if (this.mX[0] > this.mEndX)
		{
			// Holds for one second before scrolling starts; SetNewsText resets newsInterval to 0.
			if (this.newsInterval < 1f)
			{
				this.newsInterval += RealTime.deltaTime;
			}
			else
			{
				this.mX[0] -= Time.deltaTime * this.speed;
				if (this.mX[0] < this.mEndX)
				{
					this.mX[0] = this.mEndX;
				}
				this.labelNews.transform.SetLocalPositionX(this.mX[0]);
			}
		}
		else
		{
			// newsInterval is already at least 1 when scrolling ends, so the label rests about one
			// more second before the next item.
			this.newsInterval += RealTime.deltaTime;
			if (this.newsInterval > 2f)
			{
				this.SetNewsText(++this.newsIndex);
			}
		}
	}
	private void UpdateTextAsDefaultStyle()
	{
		for (int i = 0; i < 2; i++)
		{
			this.mX[i] -= Time.deltaTime * this.speed;
			if (this.mX[i] < this.mEndX)
			{
				// Continuing the 600-wide example, copy 0 passing -800 jumps by 1200 to 400, just
				// behind copy 1 at -200. This keeps the two copies end to end, and every wrap of
				// either copy counts.
				this.mX[i] += this.mLabelWidth * 2f;
				this.mRepeatCount++;
			}
			this.label[i].transform.SetLocalPositionX(this.mX[i]);
		}
	}
}
