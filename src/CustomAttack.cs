/*
 * Hands attack behaviour to an AIComponent that is updated manually each frame. Init must run
 * before the state is enabled, since OnEnable uses the component without a null check.
 */
using UnityEngine;

public class CustomAttack : State
{
    private AIComponent comp;
    private float targetCheckCycleTime;

    public void Init(AIComponent comp, AI ai)
    {
        this.ai = ai;
        this.comp = comp;
        comp.SetAI(ai);
    }

    public override STATETYPE StateType
    {
        get
        {
            return STATETYPE.CUSTOMATTACK;
        }
    }

    public void OnEnable()
    {
        // Binds the AI to the component again on each enable, as Init did.
        comp.SetAI(ai);
        ai.OnTargeted();
    }
    void Update()
    {
        if (ai.IsSummonMobBySkill())
        {
            if (this.ai.targetObject.IsNull())
            {
                // Time without a target adds up across frames and resets once a target exists; a
                // skill-summoned mob goes idle after 1 s in total.
                this.targetCheckCycleTime += Time.deltaTime;

                if (this.targetCheckCycleTime >= 1.0f)
                {
                    ai.GotoIdleState(false);
                    return;
                }
            }
            else
            {
                this.targetCheckCycleTime = 0.0f;
            }
        }

        if (this.comp != null)
            comp.UpdateManualy(LevelManager.Instance.IsUpdateEnabled());
    }
}
