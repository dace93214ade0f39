/*
 * Reveals a label's text character by character with a coroutine, optionally playing a sound per
 * step. It can notify a target by SendMessage when finished. SetText stores the full text, and
 * TypingAnimation starts or restarts the reveal. SetFinish jumps to the full text at once, and
 * Arabic localization always takes that path. The coroutine is started and stopped by its string
 * name, so both calls use the same name.
 */
using UnityEngine;
using System.Collections;

public class LabelAnimation : MonoBehaviour {
	
	public UILabel NGUILabel;
	/// <summary>
	/// Delay in seconds between reveal steps.
	/// </summary>
	public float CharPerSecond = 0.25f;
	
	[HideInInspector]
	public bool isStarted;
	
	protected string Text = string.Empty;
	protected int currentLength = 0;

	public bool isStartAnimation = false;
	
	public GameObject EventTarget;
	public string FunctionName;
	public float EventDelayTime;
	public AudioClip audioClip;
	
	void Awake()
	{
		if(NGUILabel == null)
		{
			NGUILabel = GetComponent<UILabel>();
		}
	}
	
	protected virtual void Start()
	{
	    isStarted = true;
		if(isStartAnimation) {
			TypingAnimation();
		}
	}
	
	public virtual bool IsFinish() {
		// Finished when the label shows as many characters as the stored text.
		return Text.Length == NGUILabel.text.Length;
	}
	
	public virtual void SetFinish() {
		StopCoroutine("AnimateTextTayping");
		NGUILabel.text = Text;

		if(EventTarget) {
			// SetFinish always notifies the target. The coroutine notifies it only when
			// EventDelayTime is nonzero.
			EventTarget.SendMessage(FunctionName);			
		}
	}
	
	public virtual void TypingAnimation() {
		if(Localization.IsArabic()) {
			SetFinish();
		} else {
			StopCoroutine("AnimateTextTayping");
			StartCoroutine("AnimateTextTayping");
		}
	}
	
	IEnumerator AnimateTextTayping()
	{
	    currentLength = 0;
		NGUILabel.text = string.Empty;
        // Delay before the end-of-typing message, reused from one run to the next.
        WaitForSeconds w = new WaitForSeconds(EventDelayTime);
		
		while(Text != null)
		{
			Next();
			NGUILabel.text = Text.Substring(0, currentLength);

			if(currentLength == Text.Length)
			{
			    // With a zero EventDelayTime, the typing run ends without any message.
			    if(EventTarget != null && EventDelayTime != 0)
				{
					yield return w;
			        EventTarget.SendMessage(FunctionName);
				}
				break;
			}
			
			yield return new WaitForSeconds(this.CharPerSecond);
		}
	}
	
	void Next()
	{
		char     c   = Text[currentLength];
	    char     c2	= ((Text.Length > (currentLength + 1)) ? Text[currentLength + 1] : '0');
	    
	    // A backslash followed by 'n' is advanced over as one step, so the two-character escape is
	    // never shown half-typed.
	    if ((c == '\\') && (c2 == 'n')) {
	        currentLength += 2;
	    } else {
	        currentLength++;
	    }
        
		if(audioClip != null) {
			Global.audioMgr.PlaySFX(audioClip);
		}
	}

	public void SetText(string str)
	{
		Text = str;
	}
}
