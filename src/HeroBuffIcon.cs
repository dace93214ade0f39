/*
 * Shows a buff that lands on the hero as one large icon above it, fading out before the next one.
 * Buffs that arrive together queue up and play one at a time. The isShowing_ flag and the fade
 * tween's OnEndTween callback drive that queue. While a large icon plays, the small icons in
 * debuffList_ are hidden, and they come back once the queue is empty. Debuffs on monsters skip the
 * queue and use the inherited Show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroBuffIcon : HUDBuffIcon
{
	private GameObject heroBuffIcon_;
	private UITexture texture_;
	private UILabel label_;

	private bool isShowing_ = false;
	/// <summary>
	/// Holds at most one entry per ABILITY type, because every add is checked with
	/// HasQueuedBigBuffIcon first. Entries are taken from index 0, so the oldest plays first.
	/// </summary>
	private List<HitBuffIconInfo> bigBuffIconQueue_ = new List<HitBuffIconInfo>();

	private GameObject heroBuffIcon
	{
		get
		{
			// The prefab is created on first access and placed under this object. It sits 66 units
			// up, or at the origin in skill preview.
			if (heroBuffIcon_ == null)
			{
				GameObject prefab = (GameObject)AssetBundleLoader.Load<GameObject>(string.Format("ui/HeroBuffIcon.prefab") );
				heroBuffIcon_ = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
				heroBuffIcon_.transform.parent = gameObject.transform;
				heroBuffIcon_.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				if (LevelPlayData.IsSkillPreview())
				{
					heroBuffIcon_.transform.localPosition = new Vector3(0, 0, 0);
				}
				else
				{
					heroBuffIcon_.transform.localPosition = new Vector3(0, 66, 0);
				}
			}
			return heroBuffIcon_;
		}
	}

	private UITexture texture
	{
		get
		{
			if (null == texture_)
			{
				// Reading this property creates the prefab instance if it does not exist yet.
				texture_ = heroBuffIcon.GetComponentInChildren<UITexture>();
			}
			return texture_;
		}
	}

	private UILabel label
	{
		get
		{
			if (null == label_)
			{
				label_ = heroBuffIcon.GetComponentInChildren<UILabel>();
			}
			return label_;
		}
	}

	public void ShowEx( HitBuffInfo hitBuffInfo, AI ai )
	{
		if( Global.TestPlayer.IsTestPlayerForEditor == true
		 && Global.TestPlayer.isUIVisible == false )
		{
			return;
		}
		
		AbilityGroupData abilityGroupData = hitBuffInfo.Data;
		
		if ( null == abilityGroupData ) { return; }
		
		ABILITY type = hitBuffInfo.Type;
		
		float time = hitBuffInfo.Time;
		
		// A buff with zero or negative duration gets no icon.
		if ( 0 >= time ) { return; }
		
		if( BuffIcon.ExistNormal( hitBuffInfo.Type, hitBuffInfo.GroupId, linkedAI ) == false )
		{
			return;
		}
		
		// ÇöÀç ÀåÂøµÇ¾îÀÖ´Â Å¥¿¡ ³Ö±â Àü¿¡ º¯°æ È®ÀÎÈÄ Áßº¹À¸·Î Ãß°¡µÇÁö ¾Êµµ·Ï ÇÑ´Ù.
		if( HasQueuedBigBuffIcon( type ) == true )
		{
			return;
		}
		
		bool isMonster = CommonUtil.IsMonsterType(ai.characterType);
		// Every buff on a non-monster is queued, but on a monster only types that
		// AbilityCachedData.IsBuff accepts are. Other monster effects go to the small-icon Show.
		if (isMonster == false || AbilityCachedData.IsBuff(type))
		{
			PushBigBuffIcon( hitBuffInfo );
			ShowNextIcon();
		}
		else
		{
			Show( hitBuffInfo, ai );
		}
	}

	protected void PushBigBuffIcon( HitBuffInfo hitBuffInfo )
	{
		if( HasQueuedBigBuffIcon( hitBuffInfo.Type ) == false )
		{
			bigBuffIconQueue_.Add( new HitBuffIconInfo( hitBuffInfo ) );
		}
	}

	private void ShowNextIcon()
	{
		if( isShowing_ == true )
		{
			return;
		}
		
		// Unity will not start a coroutine on an inactive object, so this returns before
		// StartCoroutine is called.
		if( gameObject.activeInHierarchy == false )
		{
			// SetActive(false) Æ¨Æ¨³»¼­ ÀüÅõÇÑ ÈÄ½Ç½Ã ÄÚ·çÆ¾ÀÌ ±ú¼øµÇÁö ¾Êµµ·Ï ¹Û¿¡¼­ °É·¯³½´Ù.
			return;
		}
		
		// With nothing left to show, this restores the small icons and leaves isShowing_ false.
		if( bigBuffIconQueue_.Count == 0 )
		{
			StartCoroutine( ShowAllIcons( true ) );
			
			return;
		}
		
		StartCoroutine( ShowAllIcons( false ) );
		
		// Blocks re-entry until OnEndTween clears the flag and pulls the next entry.
		isShowing_ = true;
		
		HitBuffIconInfo info = bigBuffIconQueue_[ 0 ];	
		bigBuffIconQueue_.RemoveAt( 0 );
		
		BuffIcon.SetIconNormal( texture, info.type, info.GroupId, linkedAI, false );
		
		if( texture != null )
		{
			TweenUtil.AddTweenAlpha( texture.cachedGameObject, 1.0f, 0.0f, 0.25f, 1.0f, new EventDelegate( this, "OnEndTween" ) );
		}
		
		if( label != null )
		{
			// The stack label appears only when the count is above 1. A single stack shows the
			// icon alone.
			label.gameObject.SetActive( info.stackCount > 1 );
			label.text = string.Format( Localization.Get( "MULTIPLICATION_COUNT" ), info.stackCount );

			if( label.gameObject.activeSelf == true )
			{
				TweenUtil.AddTweenAlpha( label.cachedGameObject, 1.0f, 0.0f, 0.25f, 1.0f, null );
			}
		}
	}
	
	IEnumerator ShowAllIcons( bool bShow )
	{
		// Waits one frame before toggling the small icons.
		yield return null;
		
		UITexture t = null;
		for( int i = 0; i < debuffList_.Count; ++i )
		{
			t = debuffList_[ i ].buffIcon.icon;

			t.cachedGameObject.SetActive( bShow );
		}
	}
	
	public override void RemoveAllIcons()
	{
		bigBuffIconQueue_.Clear();
		
		// Cuts off the running fade and blanks the texture, so a half-played icon does not stay on
		// screen.
		if( isShowing_ == true && texture != null )
		{
			TweenUtil.ClearTweens( texture.cachedGameObject );
			texture.mainTexture = null;
		}
		
		isShowing_ = false;
		
		base.RemoveAllIcons();
	}
	
	public override void OnRemoveBuff( HitBuffInfo buff, AI ai )
	{
		Remove( buff.Type, buff.uid, buff.skillKind, buff.skillId );
		
		if( buff.IsTrigger == true )
		{
			// Trigger buffs also drop any queued entries with the same type and skill id, so they
			// never play after removal.
			bigBuffIconQueue_.RemoveAll( d => buff.Type == d.type && d.skillId == buff.skillId );	
		}
	}
	
	protected bool HasQueuedBigBuffIcon( ABILITY ability )
	{
		foreach( HitBuffIconInfo info in bigBuffIconQueue_ )
		{
			if( info.type == ability )
			{
				return true;
			}
		}
		
		return false;
	}
	
	protected override int GetIconSize()
	{
		return 42;
	}
	
	protected override UIWidget.Pivot GetPivot()
	{
		return UIWidget.Pivot.Center;
	}
	
	protected override bool IsTooltipExist()
	{
		return false;
	}
	
	protected override void UpdatePosition()
	{
		if( debuffList_.Count <= 0 )
		{
			return;
		}
		// Lays icons out in rows of three, 42 units apart. For example, i = 4 gives x = -42 + 1·42
		// = 0 and y = 1·42 + 20 = 62. In skill preview a lone icon starts at -21.
		float startX = -42.0f;
		float startY = 20.0f;
		if (LevelPlayData.IsSkillPreview())
		{
			startY = 0.0f;
			if (debuffList_.Count == 1)
			{
				startX *= 0.5f;
			}
		}
		Transform iconTransform = null;
		for( int i = 0; i < debuffList_.Count; ++i )
		{
			iconTransform = debuffList_[ i ].buffIcon.transform;
			iconTransform.localPosition = new Vector3( startX + ( i % 3 ) * 42.0f, ( i / 3 ) * 42.0f + startY, 0.0f );
		}
	}
	
	private void OnEndTween()
	{
		// Runs when the fade ends, then moves on to the next queued icon.
		isShowing_ = false;
		
		ShowNextIcon();
	}

	public override void OnAddBuff( HitBuffInfo buff, AI ai )
	{
		ShowEx( buff, ai );
	}
}
