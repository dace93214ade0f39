/*
 * Shows a row of grade markers built from this object's children: each child is one slot, and its
 * own first, second and third children are the awaken, normal and grey variants. SetGrade turns on
 * the first `grade` slots (awakened ones first), then grey slots up to the `grey` count, and hides
 * the rest. With alignCenter it also re-spaces the visible slots so they sit centred within the
 * span of the original layout. The slot list and spacing are read once, on the first SetGrade,
 * from the children's editor positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroGrade : MonoBehaviour
{
    public bool alignCenter = true;

    private float startX;
    private float totalWidth;
    private float space;

    private List<GradeSprite> gradeList = new List<GradeSprite>();

    public void SetGrade(int grade, int gradeAwaken = 0, int grey = 0)
    {
        CollectGradeSprite();
        // Clamped so no more than the configured maximum slots are ever marked filled.
        grade = Math.Min(grade, Global.constant.MaxGrade);
        int countSprite = gradeList.Count;
        if (countSprite == 0)
            return;
        if (alignCenter)
        {
            // Align center
            float emptyWidth = totalWidth;
            // Worked example: children at x = 0, 20, 40, 60, 80 give startX 0, space 20 and
            // totalWidth 100; grade 3 leaves 40 empty, so marks land at 20, 40 and 60, centred on
            // 50 like the full row.
            if (grade > 0)
                emptyWidth -= (grade * space);
            else if (grey > 0)
                emptyWidth -= (grey * space);
            float x = startX + emptyWidth * 0.5f;
            float y = gradeList[0].obj.transform.localPosition.y;

            for (int i = 0; i < countSprite; ++i)
            {
                GradeSprite spr = gradeList[i];
                if (i < grade)
                {
                    // The first gradeAwaken filled slots show the awaken variant and the rest show
                    // normal; e.g. grade 5 with gradeAwaken 2 gives two awaken then three normal.
                    spr.SetData(i < gradeAwaken, i >= gradeAwaken, false);
                    spr.obj.transform.localPosition = new Vector3(x, y, -3);
                    x += space;
                }
                else if (i < grey)
                {
                    spr.SetData(false, false, true);
                    spr.obj.transform.localPosition = new Vector3(x, y, -3);
                    x += space;
                }
                else
                {
                    spr.SetActiveOff();
                }
            }
        }
        else
        {
            // Without centring the slots keep their editor positions; only their variants change.
            for (int i = 0; i < countSprite; ++i)
            {
                GradeSprite spr = gradeList[i];
                if (i < grade)
                {
                    spr.SetData(i < gradeAwaken, i >= gradeAwaken, false);
                }
                else if (i < grey)
                {
                    spr.SetData(false, false, true);
                }
                else
                {
                    spr.SetActiveOff();
                }
            }
        }
    }

    private void CollectGradeSprite()
    {
        // Filled only once, so children added or removed later are not picked up.
        if (gradeList.Count != 0)
            return;
        int count = gameObject.transform.childCount;
        for (int i = 0; i < count; ++i)
        {
            GradeSprite spr = new GradeSprite();
            spr.obj = gameObject.transform.GetChild(i).gameObject;
            Transform sub = spr.obj.transform;
            int grandson = sub.childCount;
            // A slot with fewer than two children keeps null variants; SetData and SetActiveOff
            // skip nulls and toggle just the slot itself.
            if (grandson >= 2)
            {
                spr.awaken = sub.GetChild(0).gameObject;
                spr.normal = sub.GetChild(1).gameObject;
            }
            if (grandson > 2)
            {
                spr.grey = sub.GetChild(2).gameObject;
            }
            gradeList.Add(spr);
        }

        // Spacing is measured from the first two children and assumes even spacing; with two or
        // fewer children startX, space and totalWidth stay zero.
        if (count > 2)
        {
            float last = gradeList[count - 1].obj.transform.localPosition.x;
            startX = gradeList[0].obj.transform.localPosition.x;
            space = gradeList[1].obj.transform.localPosition.x - startX;
            // One extra space covers the last slot's own cell, e.g. 0 to 80 with space 20 gives
            // 100.
            totalWidth = last - startX + space;
        }
    }

    public Vector2 GetPosition(int n)
    {
        if (n < 0 || n >= gradeList.Count)
            return Vector2.zero;
        // Returns a world position, unlike the local positions used for layout, and zero before
        // the first SetGrade since the list is filled lazily.
        return gradeList[n].obj.transform.position;
    }

    // 매직넘버는 끔찍한 결과를 가져다 줌, 절대 사용하지 마시오.
    public GameObject Get(int n)
    {
        if (n < 0 || n >= gradeList.Count)
            return null;
        return gradeList[n].obj;
    }

    public class GradeSprite
    {
        public GameObject obj;
        public GameObject normal;
        public GameObject awaken;
        public GameObject grey;

        public void SetActiveOff()
        {
            if (awaken != null)
                awaken.SetActive(false);
            if (normal != null)
                normal.SetActive(false);
            if (grey != null)
                grey.SetActive(false);
            obj.SetActive(false); // 상위 오브젝트를 닫아버림
        }

        public void SetData(bool awakenActive, bool normalActive, bool greyActive)
        {
            obj.SetActive(true);
            if (awaken != null)
            {
                SetActiveGrade(awaken, awakenActive);
            }
            if (normal != null)
            {
                SetActiveGrade(normal, normalActive);
            }
            if (grey != null)
            {
                SetActiveGrade(grey, greyActive);
            }
        }

        private void SetActiveGrade(GameObject go, bool isActive)
        {
            // Tweens restart only when visibility actually changes, so applying the same grade
            // again does not replay the scale and alpha tweens.
            bool oldState = go.activeSelf;
            go.SetActive(isActive);
            if (oldState != isActive)
            {
                TweenScale oldScale = go.GetComponent<TweenScale>();
                if (null != oldScale)
                {
                    oldScale.ResetToBeginning();
                    oldScale.PlayForward();
                }
                TweenAlpha oldAlpha = go.GetComponent<TweenAlpha>();
                if (null != oldAlpha)
                {
                    oldAlpha.ResetToBeginning();
                    oldAlpha.PlayForward();
                }
            }
        }
    }
}
