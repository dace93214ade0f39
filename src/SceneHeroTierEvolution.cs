/*
 * Shows the tier evolution panel for the hero the player owns within the preview hero's group, and
 * switches the lobby preview to that hero.
 */
using UnityEngine;
using LitJson;

public class SceneHeroTierEvolution : SceneBase<SceneHeroTierEvolution>
{
    public LobbyCharacterView preview;
    public HeroInfoTierEvolutionPanel evolutionPanel;

    private void Awake()
    {
        AddScene(SCENE.HeroTierEvolution);
    }

    override public void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);
        SetEvolveInfo();
    }

    /// <summary>
    /// Maps the current preview id to its hero group, then to the owned hero of that group. It
    /// overwrites PreviewHeroId before loading the preview so the model shown is the owned one. If
    /// either lookup fails, nothing on screen changes.
    /// </summary>
    private void SetEvolveInfo()
    {
        HeroData hData = Global.db.GetHeroData(LobbyPreviewManager.PreviewHeroId);
        MyHeroInfo hero = null;
        if (hData != null)
        {
            hero = Global.me.GetHeroByGroupId(hData.HeroGroupId);
        }

        if (hero != null)
        {
            LobbyPreviewManager.PreviewHeroId = hero.HeroId;
            preview.LoadPreviewHero(8);
            preview.PlayAnimation(0, "idle");
            evolutionPanel.Show(hero);
        }
    }
}
