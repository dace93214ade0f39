/*
 * Forwards the press, drag and scroll events this object receives to every registered scroll view,
 * so one touch area can move several lists together. RegistScrollView replaces the whole set. Add
 * appends without a duplicate check, so a view added twice receives each event twice.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 한개의 UIDragScrollView에서 쓸수 없는 터치이벤트를 사용할 때 사용하는 UI컴포넌트
/// </summary>
public class UIDragScrollViewList : MonoBehaviour
{
	public List<UIScrollView> scrollViews = new List<UIScrollView>();
	public void RegistScrollView(ref List<UIScrollView> views)
	{
		scrollViews.Clear();
		scrollViews.AddRange(views);
	}

    public void Add(UIScrollView scrollView)
    {
        scrollViews.Add(scrollView);
    }

	void OnPress(bool pressed)
	{
		for (int i=0; i<scrollViews.Count; ++i )		
			scrollViews[i].Press(pressed);		
	}

	void OnDrag(Vector2 delta)
	{
        for (int i = 0; i < scrollViews.Count; ++i)
			scrollViews[i].Drag();			
	}

	void OnScroll(float delta)
	{		
		for (int i=0; i<scrollViews.Count; ++i)
			scrollViews[i].Scroll(delta);
	}
}
