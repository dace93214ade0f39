/*
 * Shows the first `count` sprites of a child sprite row and hides the rest, centring the visible
 * ones inside the row's original width when the pivot is Center and leaving them in place when it
 * is Left. Sprites are collected once, sorted by name, and their spacing is taken from the first
 * two. Until Show is called, the object deactivates itself in Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
    
public class ImageArray : MonoBehaviour
{
    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;

    private float startX;
	private float totalWidth;
	private float space;
	
	private List<UISprite> imgList = new List<UISprite>();
	private bool shown;

    void Awake()
    {
        // Show sets shown before activating, so an object first activated by Show stays visible
        // instead of hiding itself here.
        if (!shown)
            gameObject.SetActive(false);
    }

    public void Show(int count)
    {
        shown = true;
        // Zero or a negative count hides the whole row; zero also returns before any sprites are
        // collected.
        gameObject.SetActive(count > 0);
        if (count == 0)
            return;
        SetImageList();
        int countSprite = imgList.Count;
        if (countSprite == 0)
            return;
        if (pivot == UIWidget.Pivot.Center)
        {
            // Align center
            float emptyWidth = totalWidth - (count * space);
            float x = startX + emptyWidth * 0.5f;
            float y = imgList[0].transform.localPosition.y;

            for (int i = 0; i < countSprite; ++i)
            {
                if (i < count)
                {
                    imgList[i].gameObject.SetActive(true);
                    imgList[i].transform.localPosition = new Vector3(x, y, -3);
                    x += space;
                }
                else
                {
                    imgList[i].gameObject.SetActive(false);
                }
            }
        }
        else if (pivot == UIWidget.Pivot.Left)
        {
            for (int i = 0; i < countSprite; ++i)
            {
                if (i < count)
                {
                    imgList[i].gameObject.SetActive(true);
                }
                else
                {
                    imgList[i].gameObject.SetActive(false);
                }
            }
        }
    }
    
    private void SetImageList()
    {
		if(imgList.Count != 0)
			return;
		
        // Includes inactive sprites so ones hidden by an earlier Show are still found; names
        // compare as strings, so "img10" sorts before "img2".
        UISprite[] allSprite = gameObject.GetComponentsInChildren<UISprite>(true);
		int count = allSprite.Length;
        for (int i = 0; i < count; ++i)
        {
            imgList.Add(allSprite[i]);
        }
        imgList.Sort(delegate(UISprite lhs, UISprite rhs)
        {
            return lhs.name.CompareTo(rhs.name);
        });
        // Read after sorting, so the first and last by name define the row's span.
        float last = imgList[count - 1].transform.localPosition.x;
        startX = imgList[0].transform.localPosition.x;
        space = imgList[1].transform.localPosition.x - startX;
        totalWidth = last - startX + space;
        
    }
}
