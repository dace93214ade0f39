/*
 * Fills the intrusion reward panel of the result screen from the ally and enemy rewards of a level
 * drop. SetReward chooses a layout by which rewards are present and activates that layout's root.
 * It then passes each reward to SetRewardToRewardUI, which initializes the item, marks its side
 * and adds hero extra text.
 */
using UnityEngine;

public class LevelResultIntrusionReward : MonoBehaviour
{
    private enum SHOW_TYPE
    {
        Ally,
        Enemy,
        Both
    }

    public GameObject allyRewardRoot;
    public GameObject enemyRewardRoot;
    public GameObject bothRewardRoot;

    public LevelResultRewardItem allyReward;
    public LevelResultRewardItem enemyReward;
    public LevelResultRewardItem bothAllyReward;
    public LevelResultRewardItem bothEnemyReward;

	private void SetReward( RewardData _intrusionAllyReward, RewardData _intrusionEnemyReward)
	{
		
		// Both rewards use the combined layout, and a single reward uses its own layout. With
		// neither reward, or when the chosen layout's items are unassigned, nothing is activated.
		if( _intrusionAllyReward != null && _intrusionEnemyReward != null)
		{
			if( this.bothAllyReward != null && this.bothEnemyReward != null )
			{
				SetActivyWithShowType( SHOW_TYPE.Both );
				SetRewardToRewardUI( ref this.bothAllyReward, _intrusionAllyReward, true);
				SetRewardToRewardUI( ref this.bothEnemyReward, _intrusionEnemyReward, false);
			}
			else
			{
				return;
			}

		}
		else if(_intrusionAllyReward != null)
		{
			if( this.allyReward != null )
			{
				SetActivyWithShowType( SHOW_TYPE.Ally );
				SetRewardToRewardUI( ref this.allyReward, _intrusionAllyReward, true);
			}
			else
			{
				return;
			}
		}
		else
		{
			if( _intrusionEnemyReward != null )
			{
				if( this.enemyReward != null )
				{
					SetActivyWithShowType( SHOW_TYPE.Enemy );
					SetRewardToRewardUI( ref this.enemyReward, _intrusionEnemyReward, false);
				}
				else
				{
					return;
				}
			}
			else
			{
				return;
			}
		}
	}

	public void SetReward( LevelItemDrop _levelItemDrop )
	{
		// Both fields are read directly, so _levelItemDrop must not be null.
		SetReward( _levelItemDrop.intrusionAllyReward, _levelItemDrop.intrusionEnemyReward );
	}

    /// <summary>
    /// Only switches the chosen root on; roots of the other layouts keep whatever state they
    /// already have.
    /// </summary>
    private void SetActivyWithShowType( SHOW_TYPE _type )
    {
        switch( _type )
        {
            case SHOW_TYPE.Ally:
                this.allyRewardRoot.SetActive( true );
                break;
            case SHOW_TYPE.Enemy:
                this.enemyRewardRoot.SetActive( true );
                break;
            case SHOW_TYPE.Both:
                this.bothRewardRoot.SetActive( true );
                break;
        }
    }
	   
	private void SetRewardToRewardUI(ref LevelResultRewardItem reward, RewardData rewardData, bool isAlly)
	{
		// isAlly decides which side the intrusion text marks.
		reward.Init(rewardData, false);

		reward.SetTextIntrusion (isAlly);

		//아이템 렘프 처리
        reward.ShowEffect(rewardData, reward.gameObject);

		// Extra text appears only for hero rewards. An ownable hero shows SHOP_EXTRA_1. Otherwise,
		// when evoNoCoinCheck is set and TierUpgrade is not, SHOP_EXTRA_2 is shown, formatted with
		// nextEvoGrade.
		HeroList.Desc heroData = rewardData.GetHeroDesc ();
		if (heroData != null) {
			//획득함처리
			if (heroData.Ownable) {
				reward.ShowExtraText (Localization.Get ("SHOP_EXTRA_1"));
			}
			//진화가능
			else if (heroData.evoNoCoinCheck && !heroData.TierUpgrade) {
				reward.ShowExtraText (string.Format(Localization.Get ("SHOP_EXTRA_2"), heroData.nextEvoGrade));
			}
		}
	}
}
