/*
 * On click, opens the integrated hero info scene previewing this object's HeroCard hero, unless
 * the card is empty.
 */
using UnityEngine;

[RequireComponent(typeof(HeroCard))]

public class HeroCardOnClick : MonoBehaviour
{
    void OnClick()
    {
        HeroCard heroCard = GetComponent<HeroCard>();
        if (heroCard.HeroId < 0)
        {
            return;
        }
        LobbyPreviewManager.PreviewHeroId = heroCard.HeroId;
        Global.sceneMgr.SwitchScene(SCENE.heroinfo_intergration);
    }
}
