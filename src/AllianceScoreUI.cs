/*
 * Draws the alliance score gauge for one reward tier. The fill runs from the tier's scoreMin to
 * its scoreMax, an effect sits at the fill's edge, and nickname markers are placed along the gauge
 * for alliance records whose scores fall in that range. Setup must run first with a tier; AddScore
 * then adds to the running score and redraws against it. Marker objects are kept in recordUIList
 * and reused on later Setup calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AllianceScoreUI : MonoBehaviour {
	public UISprite spr_score;
	public UILabel lb_score;
	public UILabel lb_scoreGoal;
	public UILabel lb_rewardItem;

	public GameObject recordPrefab;

	public Animation gugage_effect_ani;
	public GameObject gugage_effect_obj;

	
	private int curScore = 0;
	private LevelAllianceReward reward;

	private ParticleSystem[] gugage_particles = null;

	/// <summary>
	/// These are fallbacks; Awake replaces them with the sprite's real width and the effect's
	/// starting x, which SetScore treats as the gauge's left edge.
	/// </summary>
	private float gugageWidth = 776;
	private float gugage_effect_posx = -388;

	private List<UserNickNameWithBubble> recordUIList = new List<UserNickNameWithBubble>();

	void Awake(){
		if (spr_score != null) {
			UIWidget spr_score_widget = spr_score.GetComponent<UIWidget> ();
			if (spr_score_widget != null) {
				gugageWidth = spr_score_widget.width;
			}
		}

		if(gugage_effect_obj != null) {
			gugage_effect_posx = gugage_effect_obj.transform.localPosition.x;

			gugage_particles = gugage_effect_obj.GetComponentsInChildren<ParticleSystem>(true);
			gugage_effect_obj.SetActive(false);
		}

	}


	private void SetupAllianceMemberRecord( LevelAllianceReward ar ){
		List<LevelAllianceRecord> laList = LevelPlayData.AllianceMode.GetRecordListWithScoreRange(ar.scoreMin, ar.scoreMax);

		// This local hides the field and holds half the sprite width, so marker x is measured from
		// the gauge centre. For example, width 776 and ratio 0.5 give 388 - 388 = 0, the centre.
		int gugageWidth = (int)spr_score.width/2;
		int index = 0;
		int recordDepth = 50;

		for( index = 0; index < laList.Count; index++){
			UserNickNameWithBubble user_nick_ui;

			// The pool grows only when there are more records than existing markers; the loop
			// after this one hides any leftover markers.
			if( recordUIList.Count <= index ){
				user_nick_ui=CreateUserNickNamePrefab();
				recordUIList.Add( user_nick_ui );
			}
			else{
				user_nick_ui = recordUIList[index];
				user_nick_ui.gameObject.SetActive( true );
			}

			// Max with 1 keeps a tier with equal bounds from dividing by zero.
			int scoreGoal = Mathf.Max( 1, ar.scoreMax-ar.scoreMin);
			int score = laList[index].score - ar.scoreMin;
			float ratio = (float)score/(float)scoreGoal;
			float pos_x = ratio*(float)spr_score.width-gugageWidth;

			user_nick_ui.gameObject.transform.localPosition = new Vector3(pos_x, 0, 0);			
			user_nick_ui.SetNick( laList[index].userNick);
			// Depth is passed by ref, so this call can change the value handed to the next marker.
			user_nick_ui.SetDepth(ref recordDepth);
		}

		for( ; index < recordUIList.Count; index++){
			recordUIList[index].gameObject.SetActive(false);
		}
	}


	private UserNickNameWithBubble CreateUserNickNamePrefab(){
		GameObject obj = NGUITools.AddChild( spr_score.gameObject, recordPrefab );

		if (obj != null) {
			UserNickNameWithBubble user_name = obj.GetComponent<UserNickNameWithBubble>();
			return user_name;
		}

		return null;
	}


	public void Setup(LevelAllianceReward ar){
		// With no tier, only the reward label is hidden; the previously stored tier and score
		// stay.
		if (ar == null) {
			lb_rewardItem.gameObject.SetActive(false);
			return;
		}
		reward = ar;
		if( gugage_effect_obj != null ){
			// Puts the effect back at the gauge's left edge before the score is redrawn.
			gugage_effect_obj.transform.SetLocalPositionX( gugage_effect_posx );
		}


		// curScore is not reset, so the score already gathered is redrawn against the new tier's
		// bounds.
		SetScore(curScore);
		SetScoreGoal(reward.scoreMax);

		SetRewarditem(ar.rewardData);

		SetupAllianceMemberRecord( ar );
	}


	public void AddScore(int addScore){
		curScore += addScore;
		SetScore(curScore);
	}
	

	// 획득 보상표기
	private void SetRewarditem(RewardData rewardData){
		if (lb_rewardItem != null) {	
			lb_rewardItem.text = string.Format(Localization.Get("PACKAGE_03"), rewardData.name, rewardData.qty);
		}
	}

	private void ParticlePlay()
	{
		if (gugage_particles != null)
		{
			for (int i = 0; i < gugage_particles.Length; ++i)
			{
				// Stop before Play restarts each system from the beginning, even if it is still
				// playing.
				gugage_particles[i].Stop();
				gugage_particles[i].Play();
			}
		}
	}


	private void SetScore(int curScore){
		if(spr_score != null && reward != null){

			int score = curScore - reward.scoreMin;
			int scoreGoal = reward.scoreMax - reward.scoreMin;
			
			float ratio = (float)score/(float)scoreGoal;
			// The fill is capped at full once the score passes scoreMax. For example, min 1000,
			// max 3000 and score 2500 give 1500 / 2000 = 0.75.
			ratio = Mathf.Min(1.0f, ratio);
			
			spr_score.fillAmount = ratio;

			if( gugage_effect_obj != null ){
				// The effect moves right from its start by the filled width. For example, -388 +
				// 776 * 0.75 = 194.
				float gugageCurrent = gugage_effect_posx + gugageWidth*ratio;
				gugage_effect_obj.transform.SetLocalPositionX( gugageCurrent );
				
				

				if (curScore > 0)
				{
					if (gugage_effect_obj.gameObject.activeSelf == false) {
						gugage_effect_obj.gameObject.SetActive(true);
					}

					if (gugage_effect_ani != null)
					{
						gugage_effect_ani.Play("AllianceArenaGetPoint");						
					}

					ParticlePlay();
				}
			}
		}

		if (lb_score != null)
		{
			// "n0" prints the score with group separators and no decimals.
			lb_score.text = curScore.ToString("n0");
		}
	}
	
	private void SetScoreGoal(int scoreGoal){
		lb_scoreGoal.text = scoreGoal.ToString("n0");
	}


}
