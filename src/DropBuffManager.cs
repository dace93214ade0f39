/// <summary>
/// Static effects on a class that allows no instances: Heal adds 30 HP to the active hero, and
/// HumanBomb defers to LevelManager.
/// </summary>
public class DropBuffManager
{
    private DropBuffManager() { }

    public static void Heal()
    {
        AI heroAI = LevelManager.Instance.GetActiveHeroAI();
        heroAI.AddHP(30f, false);
    }

    public static void HumanBomb()
    {
        LevelManager.Instance.HumanBomb();
    }
}
