/*
 * Maps chat icon types to "//"-prefixed text tokens and back, and shows the matching icon on a
 * UITexture. Awake falls back to the UITexture on the same object, Start applies startType when it
 * is set, and Setup(string) turns a token into a type through GetEnum before calling Setup(type),
 * which loads the image and an alpha mask.
 */
using UnityEngine;
using System;

public enum CHAT_ICON_TYPE {
	None = 0,
	Alliance_Notice,
	Notice
}
	
public class ChatIcon : MonoBehaviour
{
	public UITexture tex = null;
	public CHAT_ICON_TYPE startType = CHAT_ICON_TYPE.None;
	
	[NonSerialized]
	public CHAT_ICON_TYPE type = CHAT_ICON_TYPE.None;
	
	public static readonly string Prefix = "//";
	
	void Awake()
	{
		if(tex == null) {
			tex = GetComponent<UITexture>();
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		if(startType != CHAT_ICON_TYPE.None) {
			Setup(startType);
		}
	}
	
	public bool Setup(string str)
	{
		CHAT_ICON_TYPE e = ChatIcon.GetEnum(str);
		if(e == CHAT_ICON_TYPE.None) {
			return false;
		}
		return Setup(e);
	}
	
	public bool Setup(CHAT_ICON_TYPE type)
	{
		// The path uses the enum's integer value, so Notice (2) loads
		// "ui/chaticon/CHAT_ICON_2.png" and tries "ui/chaticon/CHAT_ICON_2_alpha.png" for the
		// mask.
		string path = "ui/chaticon/CHAT_ICON_" + (int)type;
		Texture image = AssetBundleLoader.Load<Texture>(path + ".png");
		if(image == null) {
			tex.gameObject.SetActive(false);
			return false;
		}
		
		Texture alphaImage = AssetBundleLoader.Load<Texture>(path + "_alpha.png");
		if(alphaImage == null) {
			// With no per-icon mask, a shared alpha texture is used instead.
			alphaImage = AssetBundleLoader.Load<Texture>("ui/chaticon/alpha.png");
		}
		
		Shader findShader = Shader.Find("Extend/" + "UI");
		// The material is kept while its shader matches the one found by name; otherwise a new
		// material is made.
		if(tex.material == null || findShader != tex.material.shader) {
			tex.material = new Material(findShader);
		}
		
		tex.mainTexture = image;
		if(alphaImage != null) {
			tex.material.SetTexture("_AlphaTex", alphaImage);
		}
		tex.gameObject.SetActive(true);
		
		this.type = type;
		
		return true;
	}
	
	public static string GetString(CHAT_ICON_TYPE type)
	{
		return ChatIcon.Prefix + type.ToString();
	}
	
	public static CHAT_ICON_TYPE GetEnum(string str)
	{
		if(!str.StartsWith(ChatIcon.Prefix)) {
			return CHAT_ICON_TYPE.None;
		}
		
		Array arr = Enum.GetValues(typeof(CHAT_ICON_TYPE));
		// Compares the whole token, so "//Notice" gives Notice, while "//None" gives None, which
		// Setup(string) reports as failure.
		foreach(CHAT_ICON_TYPE item in arr) {
			if(ChatIcon.GetString(item) == str) {
				return item;
			}
		}
		return CHAT_ICON_TYPE.None;
	}
}
