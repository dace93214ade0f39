/*
 * Button that shows either a not-made or a made look. SetState toggles the two state roots and
 * their object lists, and in the made state puts the given sprite on that state's button as its
 * normal sprite.
 */
using UnityEngine;

public class ShieldLabEquipButton : MonoBehaviour
{
	public GameObject noMakeState;
	public GameObject[] noMakeObjectList;

	public GameObject makeState;
	public GameObject[] makeObjectList;

	public UISprite spriteSelected;
    public GameObject objAlarm;

    public bool Select
    {
        get
        {
            // Without a selection sprite, Select reads false and any value assigned to it is
            // ignored.
            return null != spriteSelected ? spriteSelected.gameObject.activeSelf : false;
        }
        set
        {
            if (null != spriteSelected)
                spriteSelected.gameObject.SetActive(value);
        }
    }

    void Awake()
    {
        Select = false;
    }

	public void SetState(bool make, string spriteName)
	{
		noMakeState.SetActive(!make);
		makeState.SetActive(make);

		if (make)
		{
			UIButton button = makeState.GetComponent<UIButton>();
			if (button)
			{
				button.normalSprite = spriteName;
			}
		}
		
		CommonUtil.SetActive(noMakeObjectList, !make);
		CommonUtil.SetActive(makeObjectList, make);
	}
    
}
