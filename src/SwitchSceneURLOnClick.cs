using System;
using UnityEngine;

public class SwitchSceneURLOnClick : MonoBehaviour
{
    /// <summary>
    /// True : 링크의 위치를 체크해서 클릭 여부를 판단 (기본값 True(기존 방식)) 
    /// False : Label의 전체 영역에서 클릭 여부를 판단 (NGUI 3.7.3이나 3.7.4 버전의 버그로 인하여 옵션을 False로 했을 때 정상 작동)
    /// </summary>
    [Tooltip(" True : 링크위치를 체크\n False : Lable의 전체 범위로 체크")]
    public bool checkPosOnLink = true;

    void OnClick()
    {
        UILabel lbl = GetComponent<UILabel>();
        if (lbl != null)
        {
            string url = lbl.GetUrlAtPosition(UICamera.lastWorldPosition, checkPosOnLink);
            if (!string.IsNullOrEmpty(url))
            {
                // The link text is read as "<scene number>_<param>", and empty pieces are dropped.
                string[] parms = url.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                if (parms.Length == 0)
                    return;

                Global.audioMgr.PlaySFX("ui_click");
                
                // int.Parse throws when the first piece is not a number.
                SCENE target = (SCENE)int.Parse(parms[0]);
                string parm = (parms.Length >= 2) ? parms[1] : string.Empty;

                Global.sceneMgr.SwitchSceneWithCondition(target, parm);
            }
        }    
    }
}
