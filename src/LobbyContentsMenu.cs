/*
 * Shows or hides a menu together with its camera object, and hides both when a left click lands on
 * nothing, or on something outside the camera's layer unless it is named Button-content.
 */
using UnityEngine;

public class LobbyContentsMenu : MonoBehaviour {

    public GameObject cameraObject;

    public void Show()
    {
        cameraObject.SetActive(true);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        cameraObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public bool IsShow()
    {
        return gameObject.activeSelf;
    }

	private void LateUpdate()
	{
		if (Input.GetMouseButtonDown(0))
		{
			if(UICamera.hoveredObject == null
			   || (UICamera.hoveredObject.layer != cameraObject.layer 
			       && UICamera.hoveredObject.name.Equals("Button-content") == false))
			{
				Hide();
			}
		}
	}


}
