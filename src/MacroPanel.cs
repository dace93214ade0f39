/*
 * A chat-macro popup. OnClickActive toggles it open or closed with optional in and out animations,
 * and OnEnable snaps it to the last state without animating. Pressing a macro button sends the
 * macroList entry at that index and disables all buttons for delay seconds. In PvP the macro goes
 * over the network RPC, or is shown as a local speech bubble when offline, and the panel closes;
 * otherwise it goes through multiplayer chat. The back key, or a click outside the panel's allowed
 * targets, also closes the panel while uiCamera is assigned.
 */
using System;
using UnityEngine;
using Monster;

public class MacroPanel : MonoBehaviour 
{
    public Animation Ani;
    public string inAniName;
    public string outAniName;
	public string[] macroList;
    public UIButton[] buttonList;
    public GameObject uiCamera;

    /// <summary>
    /// Toggled by OnClickActive and read by SetMacroAni. It survives disabling, so a re-enabled
    /// panel shows the last open or closed state.
    /// </summary>
    private bool activeMacro = false;
    /// <summary>
    /// Cooldown in seconds before the macro buttons are enabled again.
    /// </summary>
    public double delay = 2.0f;

    private void OnEnable()
    {
        SetMacroAni();
    }

    private void EnableMacroButton()
    {
        foreach (UIButton button in buttonList)
        {
            button.isEnabled = true;
        }
    }

    private void UnableMacroButton()
    {
        foreach (UIButton button in buttonList)
        {
            button.isEnabled = false;
        }
    }

    private void UseMacro(int macro)
    {
        SendMacroChat(macro);
        UnableMacroButton();
        // Invoke looks the method up by its string name, so renaming EnableMacroButton stops the
        // buttons from ever re-enabling.
        this.Invoke("EnableMacroButton", (float)delay);
    }

    public void OnClickMacro1()
    {
        OnClickMacro(0);
    }

    public void OnClickMacro2()
    {
        OnClickMacro(1);
    }

    public void OnClickMacro3()
    {
        OnClickMacro(2);
    }

    public void OnClickMacro4()
    {
        OnClickMacro(3);
    }

    /// <summary>
    /// macro indexes macroList and must lie within it; the four button handlers pass 0 to 3.
    /// </summary>
    public void OnClickMacro(int macro)
    {
        UseMacro(macro);
    }
    
    public void OnClickActive()
    {
        // Opening plays inAniName, or the default clip if none is named. Closing animates only
        // when outAniName is set.
        activeMacro = !activeMacro;
        if (activeMacro == true)
        {
            if (string.IsNullOrEmpty(inAniName) == true)
            {
                Ani.Play();
            }
            else
            {
                Ani.Play(inAniName);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(outAniName) == false)
            {
                Ani.Play(outAniName);
            }
        }
    }

	private void SendMacroChat(int index)
	{
        // PvP with a connection sends the macro key to all clients through the active hero's
        // netView. PvP without a connection shows the localized text locally as a bubble over the
        // hero. Either way the panel closes. Outside PvP the key is sent as a MACRO chat message
        // and the panel stays open.
        if (LevelPlayData.IsPvP() == true)
        {
            if (MonsterNetwork.isConnected == true)
            {
                AI buster = LevelManager.Instance.GetActiveHeroAI();
                if (buster != null && buster.netView != null)
                {
                    MonsterNetwork.Rpc(buster.netView, InGameRpc.RemoteChatMacro.ToString(), 0, Targets.All, false,
                        new object[] { macroList[index] });
                }
            }
            else
            {
                AI buster = LevelManager.Instance.GetActiveHeroAI();
                if (buster != null)
                {

                    buster.ShowBubbleTextWithDelay(0.0f, Localization.Get(macroList[index]));
                }
            }

            this.gameObject.SetActive(false);
        }
        else
        {
            Global.chatClientMultiPlay.SendChat(macroList[index], CHAT_TYPE.MACRO);
        }
	}
	
    void Update()
    {
        if (uiCamera != null)
        {
            // The back-key check runs only while uiCamera is assigned, which is the same gate
            // LateUpdate uses.
            if (CommonUtil.IsBackKeyPressed(this.gameObject, false) == true)
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    void LateUpdate()
    {
        if (uiCamera != null)
        {           
            if (Input.GetMouseButtonDown(0) == true)
            {
                // A click that hits nothing, or hits an object on a layer other than the UI
                // camera's, closes the panel.
                if (UICamera.hoveredObject == null
                    || UICamera.hoveredObject.layer != uiCamera.layer)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {
                    // Clicks on the chat button or on any direct child of an object named iconlist
                    // keep the panel open. Every other UI click closes it.
                    if (UICamera.hoveredObject.name.Equals("Button-Chat") == true)
                    {
                        return;
                    }

                    Transform parent = UICamera.hoveredObject.transform.parent;
                    if (parent != null)
                    {
                        if (parent.gameObject.name.Equals("iconlist") == true)
                        {
                            return;
                        }
                    }

                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    private void SetMacroAni()
    {
        string aniName = null;
        if (activeMacro == true)
        {
            aniName = inAniName;
        }
        else
        {
            aniName = outAniName;
        }

        // The clip is played and then moved to its end, so the panel appears in the final open or
        // closed pose with no visible animation.
        if (string.IsNullOrEmpty(aniName) == false && Ani[aniName] != null)
        {
            if (Ani.Play(aniName) == true)
            {
                Ani[aniName].time = Ani[aniName].length;
            }
        }
    }
}
