/*
 * Shows one lobby slot bound to a network member index, which MultiRoom.Awake sets to the slot's
 * array position. RefreshAll fetches that member's hero through MultiRoom.GetHeroInfo and loads or
 * unloads the preview and speech bubble.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class MultiRoomPlayer : MonoBehaviour
{
	public LobbyBubbleText bubbleText;
	public LobbyCharacterView preview;

	private int mNetworkMemberIdx = 0;
	private int mHeroId = 0;
	public int MemberIdx
	{
		set { mNetworkMemberIdx = value; }
		get { return mNetworkMemberIdx;  }
	}
	public bool IsMine
	{
		get {
			return mNetworkMemberIdx == Monster.MonsterNetwork.netPeer.myMemberIdx;
		}
	}
	public bool IsInvite
	{
		get {
			// True only for the master of a secret room.
			return Monster.MonsterNetwork.isInRoom && Monster.MonsterNetwork.room.isSecret && Monster.MonsterNetwork.isMasterClient;
		}
	}

	public void Init(int _memberIndex)
	{
		mNetworkMemberIdx = _memberIndex;
	}
	
	public void RefreshAll()
	{
		MyHeroInfo heroInfo = MultiRoom.GetHeroInfo(MemberIdx);
		if (heroInfo == null) {
			mHeroId = 0;
			// With no hero, the slot clears its preview, hides the bubble and resets mHeroId.
			if (preview != null) preview.UnloadDeckHero(MemberIdx, true);
			if (bubbleText != null) bubbleText.Hide();
		} else if (preview != null) {
			preview.LoadDeckHero(MemberIdx, heroInfo.HeroId, true, (data) =>
			{
				if (bubbleText != null)
				{
					// Anchors the bubble to the first transform whose name contains "head", if
					// there is one.
					var head = data.obj.transform.FindByContanName("head");
					if(head != null)
						bubbleText.SetTargetTrasform(head);
				}
				
				// The success animation plays only when the hero differs from the last one shown.
				// Otherwise idle is resumed if nothing is playing.
				if (mHeroId != heroInfo.HeroId)
					preview.PlaySuccAnimation(MemberIdx);
				else if (!data.ani.isPlaying)
					preview.PlayAnimation(MemberIdx, "idle");
				mHeroId = heroInfo.HeroId;
			});
		}
	}
}
