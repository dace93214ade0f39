/*
 * Debug settings panel that exposes toggle and radio groups for the inspector and has handlers for
 * replay testing, a marketing event report and a test local notification.
 */
using UnityEngine;

public class ConfigUIDebugPanel : MonoBehaviour
{
	public CheckButtonGroup 	showDebugInfo;
	public CheckButtonGroup 	fps;
	public CheckButtonGroup 	time;
	public RadioButtonGroup		timeType;
	public CheckButtonGroup 	autoTest;
	public CheckButtonGroup		autoTestNext;
	public CheckButtonGroup 	remoteDebug;
	public UILabel				ip;

	public CheckButtonGroup 	forceRelay;
	public CheckButtonGroup		shieldLab;
	public RadioButtonGroup 	screenResolution;

	public void OnClickUploadLogFile()
	{
	}

	public void OnClickReplay()
	{
		ReplayTestPopup.Show();
	}

	public void OnClickCrash()
	{
		Plugins.thirdparty.ReportMarketingEvent();
	}

	// 개발 테스트용
	public void OnClickLocalPush()
	{
		Plugins.FenretoS.SetLocalNotification(5, "TEST LOCAL PUSH", 2);
	}
}
