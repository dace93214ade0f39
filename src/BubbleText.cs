/*
 * A speech bubble that splits its text on '^' into pages, each shown for lifeTime seconds after an
 * optional initial delay. Show resets the state and restarts ShowTextRoutine, which hides the
 * bubble when the pages run out. Each page shown takes a fresh sequence id from BubbleTextManager
 * and asks it to re-sort; SortCompareWithLifeTime orders bubbles by that id, so the most recently
 * shown page sorts last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BubbleText : MonoBehaviour
{
	public UILabel label;
	public UISprite bg;
	public UISprite arrow;

	string speakerKey;
	List<string> textList;
	int textIndex;
	float lifeTime;
	uint sequenceId;

	UIFollowTarget followTarget;
	Animation _popupAni;
	/// <summary>
	/// Looked up lazily. playAutomatically is turned off so the animation plays only when the
	/// routine starts it.
	/// </summary>
	Animation popupAni {
		get {
			if (null == _popupAni) {
				_popupAni = gameObject.GetComponentInChildren<Animation>();
				if (null != _popupAni) {
					_popupAni.playAutomatically = false;
				}
			}
			return _popupAni;
		}
	}


	/// <summary>
	/// The UIFollowTarget is added once; later calls only change its target.
	/// </summary>
	public void SetTargetTrasform(Transform target)
	{
		if (null == followTarget) {
			followTarget = gameObject.AddComponent<UIFollowTarget>();
		}
		followTarget.target = target;
	}

	public void Show(string _text, float _lifeTime,  string _speakerKey, float _delayTime, uint _sequenceId, UILabel.Overflow overflow = UILabel.Overflow.ResizeHeight)
	{
		if (null != label)
		{
			speakerKey = _speakerKey;
			// "Hi^Bye" gives two pages; textIndex restarts at the first page.
			textList = new List<string>( _text.Split('^') );
			textIndex = 0;
			sequenceId = _sequenceId;
			lifeTime = _lifeTime;

			label.overflowMethod = overflow;
			// ResizeFreely starts at width 1 and lets the label size itself; other modes use a
			// fixed width of 350.
			if( label.overflowMethod == UILabel.Overflow.ResizeFreely )
			{
				label.width = 1;
			}
			else
			{
				label.width = 350;
			}
			label.transform.SetLocalPositionX(0);

			ShowUI(false);
			if ( HasText() )
			{
				gameObject.SetActive(true);
				// Stopping by name ends a previous run first, so only one page sequence plays at a
				// time.
				StopCoroutine ("ShowTextRoutine");
				StartCoroutine ("ShowTextRoutine", _delayTime);
			}
		}
	}

	IEnumerator ShowTextRoutine(float _delayTime)
	{
		if(0 < _delayTime)
		{
			yield return new WaitForSeconds(_delayTime);
		}
		while(true)
		{
			if( false == HasText() )
			{
				Hide();
				yield break;
			}
			// From the second page on, the bubble is hidden for 0.5 seconds between pages.
			if(0 < textIndex)
			{
				ShowUI(false);
				yield return new WaitForSeconds(0.5f);
			}
			label.SetText(textList[textIndex]);
			if (popupAni != null)
			{
				popupAni.Rewind();
				popupAni.Play("SpeechBubbleInGame");
			}
			// 팝업 애니메이션 생성시 한프레임대기후 위치계산에 반영
			yield return null;
			ShowUI(true);
			// Each new page gets a higher id than earlier ones, so it moves to the end of the
			// manager's order.
			sequenceId = BubbleTextManager.Instance.GetNextBubbleSequenceId();
			BubbleTextManager.Instance.SortBubbleTextList();
			yield return new WaitForSeconds(lifeTime);
			++textIndex;
		}
	}

	void ShowUI( bool isShow )
	{
		bg.gameObject.SetActive(isShow);
		label.gameObject.SetActive(isShow);
		arrow.gameObject.SetActive(isShow);
	}

	public bool HasText()
	{
		return textIndex < textList.Count;
	}

	public bool IsEqualSpeaker(string _speakerKey)
	{
		return speakerKey == _speakerKey;
	}

	/// <summary>
	/// Arrow, background and label take consecutive depths, and the next free depth is returned:
	/// starting at 10 gives 10, 11 and 12, and returns 13.
	/// </summary>
	public int SetDepth(int depth)
	{
		arrow.depth = depth;
		++depth;
		bg.depth = depth;
		++depth;
		label.depth = depth;
		++depth;
		return depth;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public bool IsHide()
	{
		// A bubble hidden with pages still left does not count as hidden here.
		return false == gameObject.activeSelf && false == HasText();
	}

	public int SortCompareWithLifeTime(BubbleText rhs)
	{
		if( sequenceId < rhs.sequenceId )
		{
			return -1;
		}
		
		if( sequenceId > rhs.sequenceId )
		{
			return 1;
		}

		return 0;
	}
}
