/*
 * Shows a grade badge in one of two looks. Enable activates it with the default or the awakening
 * sprite, and Disable hides it.
 */
using UnityEngine;

public class HeroCardGrade : MonoBehaviour
{
    public UISprite defaultSprite;
    public UISprite awakeningSprite;

    public void Enable(bool awakening)
    {
        gameObject.SetActive(true);

        defaultSprite.gameObject.SetActive(!awakening);
        awakeningSprite.gameObject.SetActive(awakening);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

}
