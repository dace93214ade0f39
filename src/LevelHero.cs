/*
 * Holds a hero's level and experience values and a snapshot of its battle state. Save copies HP
 * and the accumulated-damage state from an AI and its SkillManager, and Load writes them back onto
 * an AI, with some HP rules.
 */
using UnityEngine;

public class LevelHero
{
    public int ExpGain = 0;
    public int heroId;
    public int expMax = 0;
    public int levelMax = 0;
    public int Level = 0;
    public int Exp = 0;
    public bool transformed = false;
    /// <summary>
    /// int.MinValue marks that no HP has been saved, and Load then gives full HP.
    /// </summary>
    public int hp = int.MinValue;
    
    public bool accumDamageOnSignal;
    public int accumDamagePhysic;
    public int accumDamageEnergy;
    public float accumDamageMaxRate;

    /// <summary>
    /// Private, unlike the other accumulated-damage fields; only Save sets it and only Load reads
    /// it.
    /// </summary>
    private ATTACKTYPE accumDamageTypeSignal;

    public int ExpMaxServer = 0;
    public bool isBestConditionAppied = false;



    public LevelHero()
    {

    }

    /// <summary>
    /// A null ai is ignored. Without a SkillManager, only hp is updated and the earlier
    /// accumulated-damage values stay.
    /// </summary>
    public void Save(AI ai)
    {
        if (ai == null)
            return;
        this.hp = ai.GetHP();
        SkillManager skillManager = ai.skillManager;
        if (skillManager != null)
        {
            this.accumDamageOnSignal = skillManager.IsOnAccumDamage;
            this.accumDamageTypeSignal = skillManager.AccumDamageType;
            this.accumDamagePhysic = skillManager.AccumDamagePhysic;
            this.accumDamageEnergy = skillManager.AccumDamageEnergy;
            this.accumDamageMaxRate = skillManager.AccumDamageMaxRate;
        }
	}

    public void Load(AI ai)
    {
        if (ai == null)
            return;
        // Chaotic mode always restores max HP and ignores any saved hp.
        if (LevelPlayData.GameMode == GAMEMODE.Chaotic)
        {
            ai.SetHP(ai.status.MaxHp, false);
        }
        else
        {
            if (hp == int.MinValue)
            {
                ai.SetHP(ai.status.MaxHp, false);
            }
            else
            {
                ai.SetHP(hp, false);
            }
        }
        // If Save never captured a SkillManager, this restores the field defaults (false and
        // zeros).
        SkillManager skillManager = ai.skillManager;
        if (skillManager != null)
        {
            skillManager.IsOnAccumDamage = this.accumDamageOnSignal;
            skillManager.AccumDamageType = this.accumDamageTypeSignal;
            skillManager.AccumDamagePhysic = this.accumDamagePhysic;
            skillManager.AccumDamageEnergy = this.accumDamageEnergy;
            skillManager.AccumDamageMaxRate = this.accumDamageMaxRate;
        }
    }
}
