/*
 * A popup where the player ticks which grades to sell. Show stores the two callbacks and shows or
 * hides the awaken row, moving the grade row to a set Y position when that row is hidden, then
 * opens through the shared instance. Each grade click flips one check button and rebuilds the list
 * of checked grades. That list goes to onGradeSelected, whose return value enables or disables
 * Sell. OnClickSell closes the popup, then calls onSell.
 */
using UnityEngine;
using System.Collections.Generic;

public class SellGradeItemPopup : AbstractPopupUI<SellGradeItemPopup>
{
    public delegate bool OnGradeSelected(List<int> grades);
    public delegate void OnSell();
    public CheckButton[] checkButtons;
    public UIButton btnSell;
    public Transform grade;
    public GameObject awakenGrade;
    public float gradeYWhenAwakenUnActive;

    private OnGradeSelected onGradeSelected;
    private OnSell onSell;

    public static void Show(OnGradeSelected onGradeSelected, OnSell onSell, bool awaken)
    {
        instance.Show_(onGradeSelected, onSell, awaken);
    }

    void Show_(OnGradeSelected onGradeSelected, OnSell onSell, bool awaken)
    {
        this.onGradeSelected = onGradeSelected;
        this.onSell = onSell;

        this.awakenGrade.SetActive(awaken);

        // The grade row is moved only when awaken is off.
        if (!awaken)
        {
            grade.SetLocalPositionY(gradeYWhenAwakenUnActive);
        }

        OnShow(null, string.Empty);
    }

    /// <summary>
    /// Unity runs Start once, so the buttons are unchecked only on the first activation, and later
    /// shows keep earlier checks. UpdateUI calls onGradeSelected here, so Show_ must have stored it
    /// before the object first becomes active.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < checkButtons.Length; ++i)
        {
            checkButtons[i].Check(false);
        }
        UpdateUI();
    }

    /// <summary>
    /// Grades are 1-based, so checkButtons[0] stands for grade 1; ticking buttons 0 and 2 passes
    /// [1, 3].
    /// </summary>
    private void UpdateUI()
    {
        List<int> grades = new List<int>();
        for (int i = 0; i < checkButtons.Length; ++i)
        {
            if (checkButtons[i].IsChecked())
                grades.Add(i + 1);
        }

        btnSell.isEnabled = onGradeSelected(grades);
    }

    public void OnClickSell()
    {
        OnClose();
        onSell();
    }

    /// <summary>
    /// index is the button position, which is one less than the grade it selects.
    /// </summary>
    public void OnClickGrade(int index)
    {
        checkButtons[index].Reverse();
        UpdateUI();
    }

    public void OnClickGrade0()
    {
        OnClickGrade(0);
    }
    public void OnClickGrade1()
    {
        OnClickGrade(1);
    }
    public void OnClickGrade2()
    {
        OnClickGrade(2);
    }
    public void OnClickGrade3()
    {
        OnClickGrade(3);
    }
    public void OnClickGrade4()
    {
        OnClickGrade(4);
    }
    public void OnClickGrade5()
    {
        OnClickGrade(5);
    }
    public void OnClickGrade6()
    {
        OnClickGrade(6);
    }
    public void OnClickGrade7()
    {
        OnClickGrade(7);
    }
    public void OnClickGrade8()
    {
        OnClickGrade(8);
    }
    public void OnClickGrade9()
    {
        OnClickGrade(9);
    }
    public void OnClickGrade10()
    {
        OnClickGrade(10);
    }
    public void OnClickGrade11()
    {
        OnClickGrade(11);
    }
}
