using UnityEngine;
using System;

[RequireComponent(typeof(UIInput))]
[AddComponentMenu("NGUI/Examples/Chat InputEx")]
public class ChatInputEx : MonoBehaviour
{
    public UIInput channelInput;
    public bool fillWithDummyData = false;

    private UIInput mInput;
    private string currentChannelText;
    private long chatBeginTime = 0;
    private int chatCount = 0;
    private string lastChat = null;
    private int equalCount = 0;

    long _blockTime = -1;
    public long blockTime
    {
        get
        {
            if (_blockTime == -1)
            {
                string blockTimeText = PlayerPrefs.GetString("bt", "0");
                long.TryParse(blockTimeText, out _blockTime);
            }
            return _blockTime;
        }
        set
        {
            _blockTime = value;
            PlayerPrefs.SetString("bt", value.ToString());
        }
    }

    ChatPopup chatPopup;
    public CHAT_SERVER_TYPE serverType
    {
        get
        {
            return chatPopup.ServerType;
        }
    }

    public UILabel channelLabel
    {
        get
        {
            if (chatPopup == null)
                return null;
            return chatPopup.channelLabel;
        }
    }

    void Start()
    {
        mInput = GetComponent<UIInput>();
        chatPopup = NGUITools.FindInParents<ChatPopup>(gameObject);
    }

    public void Init()
    {
        equalCount = 0;
        lastChat = null;
        chatCount = 0;
        chatBeginTime = 0;
    }

    void OnChatBlock(string text)
    {
        mInput.value = string.Empty;
        mInput.isSelected = false;
        ChatSystem.AppendSystem(serverType, text);
    }

    public void OnSubmit()
    {
        string str_ = NGUIText.StripSymbols(mInput.value);

        if (string.IsNullOrEmpty(str_))
            return;

#if !UNITY_EDITOR
        long timestamp = CommonUtil.GetCurrentTimestamp();
        if (blockTime > timestamp)
        {
            long leftBlockTime = blockTime - timestamp;
            OnChatBlock(string.Format(Localization.Get("CHAT_MSG_BLOCK"), leftBlockTime));
            return;
        }
        else
        {
            if (timestamp - chatBeginTime > (long)Global.constant.ChatCheckTime)
            {
                chatBeginTime = timestamp;
                chatCount = 1;
                blockTime = 0;
            }
            else
            {
                ++chatCount;
                if (chatCount > (int)Global.constant.ChatCheckCount)
                {
                    blockTime = timestamp + (long)Global.constant.ChatBlockSec;
                    chatBeginTime = 0;
                    OnChatBlock(string.Format(Localization.Get("CHAT_MSG_BLOCK"), Global.constant.ChatBlockSec));
                    return;
                }
            }

            if(!string.IsNullOrEmpty(lastChat) && lastChat.Equals(str_))
            {
                ++equalCount;
            }
            else
            {
                equalCount = 0;
            }

            if (equalCount >= (int)Global.constant.ChatEqualCheckCount)
            {
                OnChatBlock(string.Format(Localization.Get("CHAT_MSG_BLOCK_2"), Global.constant.ChatEqualCheckCount));
                return;
            }
            else
            {
                lastChat = str_;
            }
        }
#endif
        ChatSystem.SendChat(CHAT_TYPE.COMMON, str_, serverType);
        mInput.value = string.Empty;
        mInput.isSelected = false;
    }

    public void OnSubmitChannel()
    {
        if (Global.chatClient != null)
        {
            string str = NGUIText.StripSymbols(channelInput.value);
            int channel;
            if (!string.IsNullOrEmpty(str) && int.TryParse(str, out channel))
            {
                Global.chatClient.OnRetryConnect();
                Global.chatClient.SendJoinChannel(channel, false, false);
                channelInput.value = string.Empty;
                channelInput.isSelected = false;
            }
        }
    }

    public void OnClickChannel()
    {
        if(Global.chatClient == null)
        {
            Global.popup.ShowOk("Global.chatClient is null", null);
            return;
        }

        if(channelLabel == null)
        {
            Global.popup.ShowOk("channelLabel null", null);
            return;
        }

        if(channelInput == null)
        {
            Global.popup.ShowOk("channelInput null", null);
            return;
        }

        if(mInput == null)
        {
            Global.popup.ShowOk("mInput is null", null);
            return;
        }

        if (mInput.label == null)
        {
            Global.popup.ShowOk("mInput.label is null", null);
            return;
        }

        currentChannelText = channelLabel.text;
        channelLabel.text = Localization.Get("CHAT_CHANGE_CH");
        string txt = Localization.Get("CHAT_CHANGE_TEXT");
        channelInput.defaultText = txt;
        mInput.label.text = txt;
        channelInput.isSelected = true;
    }

    public void OnDeselectChannelInput()
    {
        mInput.label.text = Localization.Get("CHAT_DEFAULT_TXT");
        channelLabel.text = currentChannelText;
    }
}
