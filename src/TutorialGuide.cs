/*
 * Shows a one-time guide panel only while no tutorial is playing. Start checks the condition for
 * the step, and Active pushes the cameras and opens the panel. Closing is allowed only 0.2 seconds
 * later, through OnClose or the back key, which pops the cameras again.
 */
using UnityEngine;

public class TutorialGuide : MonoBehaviour {
	public enum STEP {
		FAIL_HEROINFO,
		GUIDE_ENCHANT_ITEM,
		GUIDE_ENHANCE_SKILL
	}

	public STEP step;
	public GameObject guide;
	bool enableClose;

	public GameObject onStartListener;
	public string onStartMethod;
	
	void Start () {
		if(Global.Tutorial.IsPlaying()) {
			return;
		}
			
		// 조건으로 확인.
		switch(step) {
			case STEP.FAIL_HEROINFO:
				// 전직 및 강화에 실패한 결과가 있으면 1회 오픈
					if(Tutorial.isHeroInfoDesc) {
						Active();
						Tutorial.isHeroInfoDesc = false;
					}
				break;
		}
	}

	void Update() {
		if(!guide.activeSelf) {
			return;
		}

		// 버튼을 누르면 종료.
		if(CommonUtil.IsBackKeyPressed(gameObject, false)) {
			// The back key enables closing first, so it works even within the 0.2 second delay.
			EnableClose();
			OnClose();
		}
	}

	void OnStartSendMessage() {
		if(onStartListener != null) {
			onStartListener.SendMessage(onStartMethod, this);
		}
	}
	
	void Active() {
		Global.UiCollisionManager.PushAllCamerasFromGameObject(gameObject, true);
		guide.SetActive(true);
		
		Invoke("EnableClose", 0.2f);
	}
	
	void EnableClose() {
		enableClose = true;
	}
	
	public void OnClose() {
		if(!enableClose) {
			return;
		}
			
		Global.UiCollisionManager.PopAllCamerasWithGameObject(gameObject);
		guide.SetActive(false);
	}
}
