using UnityEngine;

//차원전이 모험 결과 > 보상 한개 아이콘
public class DimensionShiftingRewardSlot : ItemIcon
{
    public void Init(RewardData reward)
    {
        // A null reward leaves the icon unchanged.
        if (null == reward) { return; }

        Init(reward, false);

        // tooltip setting
        Tooltip t = GetComponent<Tooltip>();
        if (null != t)
        {
            t.SetData(reward.name, reward.desc, null);
        }

        // sfx setting
        PlaySFX sfx = GetComponent<PlaySFX>();
        if (sfx)
        {
            sfx.Play();
        }
    }
}
