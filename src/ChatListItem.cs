/*
 * Lays out one chat message as a row of child objects: plain text labels, clickable id entries and
 * character entries, placed left to right and wrapped onto lower lines. SetMessage stores the
 * spacing and system flag, then Set clears old children and splits the message on "[#key:value]"
 * tags. Each piece goes to AddLabel, AddId or AddCharacter, which all place objects through
 * CreateObject at the running xOffset_/yOffset_ cursor. The wrap width comes from the scroll panel
 * and is shared in a static field, and the total height reached resizes the drag view and the box
 * collider.
 */
using UnityEngine;

public class ChatListItem : MonoBehaviour 
{
	public GameObject idPrefab;
	public GameObject labelPrefab;
	public GameObject characterPrefab;
	/// <summary>
	/// When true, text is capped at previewMaxCharLen visible characters, labels are never wrapped,
	/// and id clicks are disabled.
	/// </summary>
	public bool isPreview = false;
	public UIDragScrollView dragview;

	/// <summary>
	/// Base row height; Set adds the depth reached by wrapped lines to it.
	/// </summary>
	static public float cellHeight;
	
	[HideInInspector]
	public string reportMsg = "";

	[HideInInspector]
	public float marginY;

	[HideInInspector]
	public int idx = 0;

	/// <summary>
	/// Cursor for the next child: x grows to the right along a line, and y goes negative as lines
	/// are added below.
	/// </summary>
	private float xOffset_;
	private float yOffset_; 
	private bool isSystem_;

	/// <summary>
	/// Visible characters placed so far, compared against previewMaxCharLen in preview mode.
	/// </summary>
	private int textLen = 0;
	private int previewMaxCharLen = 30;

	/// <summary>
	/// Static, so the first item that finds a scroll view sets the wrap width for all items; while
	/// it is 0, GetMaxWidth reports 1000 without storing it.
	/// </summary>
	private static float maxWidth = 0;

	void Start()
	{
		maxWidth = GetMaxWidth();
	}

	private float GetMaxWidth()
	{
		if (maxWidth == 0)
		{
			if (dragview != null && dragview.scrollView)
			{
				maxWidth = dragview.scrollView.panel.GetViewSize().x;
			}
			else
			{
				return 1000;
			}
		}
		return maxWidth;
	}
	
	public void SetMessage(long uID, string msg, bool isSystem = false, float marginY = 0)
	{
		this.marginY = marginY;
		isSystem_ = isSystem;
	
		Set(uID, msg);
	}
	
	
	void Set(long uID, string msg)
	{	
		Reset();
		
		int offset = 0;
		
		// Example: "hi [#id:Bob] ok" gives the label "hi ", then the keyword "id:Bob" (index 5 up
		// to the ']' at 11) goes to AddId and offset moves to 12; the remaining " ok" becomes the
		// last label and reportMsg.
		while(msg.Length > 0 && offset < msg.Length)
		{
			
			int pos1 = msg.IndexOf("[#", offset);
			
			// 일반 텍스트만 있을 경우.
			if (pos1 == -1)
			{
				reportMsg = msg.Substring(offset);
				AddLabel(reportMsg);
				break;
			}
			
			// 일반 텍스트를 미리 부른다.
			if (offset != pos1)
				AddLabel(msg.Substring(offset, pos1 - offset));
			
			// (예외처리)메시지의 마지막에 "[#"가 단독으로 들어옴.
			if (pos1 >= msg.Length - 1)
				break;
			
			// 부가 정보 텍스트 시작.
			int pos2 = msg.IndexOf("]", pos1);
			
			// (예외처리)메시지 종료 부분에 닫히지 않은 부가 정보 텍스트 들어옴.
			if (pos2 == -1)
			{
				AddLabel(msg.Substring(pos1));
				break;
			}
			
			string keyword = msg.Substring(pos1 + 2, pos2 - pos1 - 2);
			// (예외처리)해석할 수 없는 부가 정보일 경우 그냥 텍스트로 출력. 
			if (ParseKeyword(uID, keyword) == false)
				AddLabel("[#" + keyword + "]");
			offset = pos2 + 1;
		}

		// yOffset_ is zero or negative, so subtracting it adds the wrapped depth: cellHeight 40
		// and yOffset_ -60 give a height of 100.
		float height = cellHeight;
		if (dragview)
		{
			dragview.addHeight = -yOffset_;
			height += dragview.addHeight;
		}

		BoxCollider2D boxCollider2D = GetComponent<BoxCollider2D>();
		if (boxCollider2D)
		{
			// The center sits half the height below the top edge, so the box hangs down from the
			// item's origin, matching the downward layout.
			boxCollider2D.center = new Vector2(boxCollider2D.size.x*0.5f, -(height*0.5f));
			boxCollider2D.size = new Vector2(boxCollider2D.size.x, height);
		}
	}

	void Reset()
	{
		textLen = 0;
		xOffset_ = 0;
		yOffset_ = 0;
		
		// Destroy takes effect at the end of the frame, so child indices stay valid during this
		// loop.
		for (int i = 0; i < transform.childCount; ++i)
		{
			GameObject obj = transform.GetChild(i).gameObject;
			Destroy(obj);
		}
	}
	
	bool ParseKeyword(long uID, string keyword)
	{
		// Exactly one ':' is required; "id:a:b" fails and Set prints it back as raw text.
		string[] splits = keyword.Split(':');
		if (splits.Length != 2)
			return false;

		if (splits[0] == "id")
		{
			AddId(uID, splits[1]);
		}
		else if (splits[0] == "character")
		{
			AddCharacter(splits[1]);
		}
		else if (splits[0] == "hidden")
		{
			int groupId;
			if (int.TryParse(splits[1], out groupId) == false)
				return false;
			AddLabel("[FF0000]" + HiddenStageGroupData.Name(groupId) + "[-]");
		}
		else
			return false;

		return true;
	}
	
	void AddLabel(string msg)
	{	
		// 저장 용.
		string originMsg = msg;

		GameObject obj = CreateObject(labelPrefab);
		UILabel label = obj.GetComponent<UILabel>();

		// 여러 줄의 text가 있을 경우 출력이 이상해지므로 한 줄로 만든다.
		msg = msg.Replace('\n', ' ');

		string msg1 = NGUIText.StripSymbols(msg);
		if (isPreview)
		{
			int msg1Len = msg1.Length;
			// Example with the cap of 30: with 25 characters shown and a 10-character piece, cut
			// is 5, so 5 characters plus "..." are kept; with 30 already shown, cut equals the
			// length and only "..." remains.
			if (textLen + msg1Len > previewMaxCharLen)
			{
				int cut = (textLen + msg1Len) - previewMaxCharLen;
				if (cut < msg1Len)
				{
					msg = msg1.Substring(0, msg1Len - cut) + "...";
				}
				else
				{
					msg = "...";
				}
			}
		}

		int msgLength = msg.Length;
		int idx = msgLength;
		float offsetX = 0;
		Vector2 printSize = Vector2.zero;
		// Outside preview, drops one character from the end per pass until the label's scaled
		// width, starting at the current x, fits the row.
		while (true)
		{
			label.text = msg;
			printSize = CommonUtil.CalculatePrintedSize(label);
			
			offsetX = xOffset_ + printSize.x * obj.transform.localScale.x;
			
			if (isPreview)
				break;
			
			if (offsetX <= GetMaxWidth())
				break;

			idx--;
			msg = msg.Substring(0, idx);
		}

		// x offset은 한 줄에서 오른쪽으로 갈 수록 최대 offset으로 저장..
		xOffset_ = Mathf.Max(xOffset_, offsetX);
		// Counts the characters actually shown; if the label was shortened, the part that did not
		// fit is laid out from the start of a new line by recursion, taken from the text before
		// newline replacement, which the recursive call repeats.
		textLen += NGUIText.StripSymbols(label.text).Length;

		// 잘린 부분 다음 글자를 다시 계산. 
		if (idx < msgLength)
		{
			// 다음 줄의 x offset 값.
			xOffset_ = 0;

			// 다음 줄의 y offset 저장.
			yOffset_ -= printSize.y + marginY;

			// 다음 줄에 추가.
			AddLabel(originMsg.Substring(idx));
		}
	}

	void AddId(long uID, string id)
	{		
		GameObject obj = CreateObject(idPrefab);		
		ChatId chatId = obj.GetComponent<ChatId>();
		chatId.disableClick = isPreview;
		Vector2 printSize = chatId.SetId(uID, id, isSystem_);

		// Only y moves, so the next element starts below the id at the same x.
		yOffset_ -= printSize.y + marginY;
	}
	
	void AddCharacter(string msg)
	{
		int heroID = 0;
		int lv = 0;
		int awaking = 0;
		
		// Expects "heroId=..,lv=..,awaken=.."; pairs that are unparsable or unknown are skipped,
		// so missing fields stay 0.
		string[] splits = msg.Split(',');
		for (int i = 0; i < splits.Length ; ++i)
		{
			string[] split2 = splits[i].Split('=');
			if (split2.Length < 2)
				continue;
			string field1 = split2[0];
			string field2 = split2[1];
			
			int value;
			if (int.TryParse(field2, out value) == false)
				continue;
			
			if (field1.Equals("heroId"))		heroID = value;
			else if (field1.Equals("lv"))		lv = value;
			else if (field1.Equals("awaken"))	awaking = value;
		}
		
		GameObject obj = CreateObject(characterPrefab);
		ChatCharacter chatCharacter = obj.GetComponent<ChatCharacter>();
		int _textLen = 0;
		Vector2 printSize = chatCharacter.SetCharacter(heroID, lv, awaking, ref _textLen, isPreview);

		float offsetX = xOffset_ + printSize.x;
		// An entry that would overflow moves to x 0 on a new line, and the cursor continues after
		// it.
		if (offsetX > GetMaxWidth())
		{
			yOffset_ -= printSize.y + marginY;
			obj.transform.localPosition = new Vector3(0, yOffset_, -1);
			xOffset_ = printSize.x;
		}
		else
			xOffset_ += printSize.x;

		textLen += _textLen;
	}
	
	GameObject CreateObject(GameObject prefab)
	{
		GameObject obj = Object.Instantiate(prefab) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3( xOffset_, yOffset_, -1);
		// instantiate할 때, scale이 변할 가능성이 있으닌깐..
		obj.transform.localScale = prefab.transform.localScale;
		return obj;
	}
	
}
