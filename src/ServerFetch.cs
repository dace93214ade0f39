/*
 * Holds the data types that a server-list response is read into: chat channel ranges, multiplayer
 * servers with GPS coordinates, and per-zone server details. ServerDetail keeps separate web, SSL
 * and log server addresses for each login channel. Its properties pick one of them on every access
 * by asking Global.service which service type is active and whether QQ is connected.
 * MultiServerInfo can also fill itself from a LitJson token stream, and Server_Response turns
 * itself back into JSON text.
 */
using UnityEngine;
using System;
using Monster;

[Serializable]
public class ChatServerInfo
{
	public int min_channel;
	public int max_channel;
	public string server_ip;
	public int server_port;
}

[Serializable]
public class MultiServerInfo
{
	public string server_ip;
	public int server_port;
	public float gps_x;
	public float gps_y;

	/// <summary>
	/// A new vector is built from gps_x and gps_y on each read, so changes made through SetGpsCoord
	/// or LoadJson show up at once.
	/// </summary>
	public Vector2 gpsCoord
	{
		get { return new Vector2(gps_x, gps_y); }
	}

	public void SetGpsCoord(float x, float y)
	{
		gps_x = x;
		gps_y = y;
	}

	/// <summary>
	/// Returns the distance from this server's coordinates to coord, as computed by the
	/// GetGpsDistanceKm extension on Vector2.
	/// </summary>
	public float GetDistance(Vector2 coord)
	{
		return gpsCoord.GetGpsDistanceKm(coord);
	}

	/// <summary>
	/// Reads tokens until the first ObjectEnd, so the reader should sit at or just before this
	/// server's object. The keys host, port, x and y fill server_ip, server_port, gps_x and gps_y.
	/// Any other key leaves the fields as they were.
	/// </summary>
	public void LoadJson(LitJson.JsonReader reader)
	{
		while(reader.Read())
		{
			if(reader.Token == LitJson.JsonToken.ObjectStart)
			{
				
			}
			else if(reader.Token == LitJson.JsonToken.ObjectEnd)
			{
				break;
			}
			else if(reader.Token == LitJson.JsonToken.PropertyName)
			{
				string propertyName = JsonUtil.GetPropertyName(reader);
				if(propertyName.Equals("host"))
				{
					server_ip = JsonUtil.GetValue(reader);
				}	
				else if(propertyName.Equals("port"))
				{
					server_port = JsonUtil.GetValueInt(reader);
				}
				else if(propertyName.Equals("x"))
				{
					gps_x = JsonUtil.GetValueFloat(reader);
				}
				else if(propertyName.Equals("y"))
				{
					gps_y = JsonUtil.GetValueFloat(reader);
				}
			}
		}
	}
}

[Serializable]
public class SelectServer
{
    public string type;
}

[Serializable]
public class ServerDetail
{
	public int maintenance;
	public string maintenanceTime;
    /// <summary>
    /// zone starts as "dev", and both version bounds start as null.
    /// </summary>
    public string zone = "dev";
    public ContentOnOff content = new ContentOnOff();
    public string min_ver = null;
	public string max_ver = null;
	public int logsvr_port;
    public string websvr_qq;
    public string websvr_wechat;
    public string websvr_ssl_qq;
    public string websvr_ssl_wechat;
    public string logsvr_qq;
    public string logsvr_wechat;
    public string logsvr_gl;

	public string WebServer
	{
		get
		{
			// The address is chosen again on every read, so the same ServerDetail returns a
			// different address after the connected channel changes.
			Service.TYPE type = Global.service.GetType();
			switch(type)
			{
				case Service.TYPE.CN_MSDK:
				{
					if(Global.service.IsQQConnected())
						return websvr_qq;
					else 
						return websvr_wechat;
				}

				default:
				{
					return websvr;
				}
			}
		}

		// Under CN_MSDK one value is written to both the QQ and WeChat fields, so the getter
		// returns it whichever channel is connected. Other service types store it only in websvr.
		set
        {
			if(Global.service.GetType() == Service.TYPE.CN_MSDK)
				websvr_qq = websvr_wechat = value;
			else
				websvr = value; 
		}
	}

	public string LogServer
	{
		// Unlike WebServer, this getter tests IsGlobal first. If that is false, it falls back to
		// the QQ or WeChat field depending on which one is connected.
		get
		{
            if(Global.service.IsGlobal())
            {
                return logsvr_gl;
            }
            else
            {
                if(Global.service.IsQQConnected())
                    return logsvr_qq;
                else 
                    return logsvr_wechat;
            }
		}
		// The setter branches on CN_MSDK rather than IsGlobal. Under CN_MSDK both channel fields
		// get the value; otherwise only logsvr_gl does.
		set
		{
			if(Global.service.GetType() == Service.TYPE.CN_MSDK)
				logsvr_qq = logsvr_wechat = value;
			else
				logsvr_gl = value; 
		}
	}

	/// <summary>
	/// Uses the same channel selection as WebServer, applied to the SSL fields, with websvr_ssl as
	/// the fallback for non-CN_MSDK types.
	/// </summary>
	public string WebServerSSL
	{
		get
		{
			Service.TYPE type = Global.service.GetType();
			switch(type)
			{
				case Service.TYPE.CN_MSDK:
				{
					if(Global.service.IsQQConnected())
						return websvr_ssl_qq;
					else 
						return websvr_ssl_wechat;
				}

				default:
				{
					return websvr_ssl;
				}
			}
		}
		set
		{
			if(Global.service.GetType() == Service.TYPE.CN_MSDK)
				websvr_ssl_qq = websvr_ssl_wechat = value;
			else
				websvr_ssl = value; 
		}
	}
    public string cafeurl = "http://alpha.community.example/gateway/login?cafeId=futurefight_en";
	public string cafeurl_ko = "http://cafe.community.example/futurefight";
	public string cafeurl_ja = "http://alpha.community.example/gateway/login?cafeId=futurefight_ja";
	public string websvr;
	public string websvr_ssl;
	public ChatServerInfo[] chat_server_list;
    public ChatServerInfo[] chat_server_list_en;
    public ChatServerInfo[] chat_server_list_ko;
    public ChatServerInfo[] chat_server_list_fr;
    public ChatServerInfo[] chat_server_list_de;
    public ChatServerInfo[] chat_server_list_it;
    public ChatServerInfo[] chat_server_list_es;
    public ChatServerInfo[] chat_server_list_ja;
    public ChatServerInfo[] chat_server_list_zh_cn;
    public ChatServerInfo[] chat_server_list_zh;
    public ChatServerInfo[] chat_server_list_pt;
    public ChatServerInfo[] chat_server_list_ru;
    public ChatServerInfo[] chat_server_list_tr;
    public ChatServerInfo[] chat_server_list_th;
    public ChatServerInfo[] chat_server_list_in;
    public ChatServerInfo[] chat_server_list_qq;
    public ChatServerInfo[] chat_server_list_ar;
    public ChatServerInfo[] chat_server_list_wechat;
	public ChatServerInfo[] alliance_server_list;
	public ChatServerInfo[] alliance_server_list_qq;
	public ChatServerInfo[] alliance_server_list_wechat;
	//멀티 팀원 초대
	public string inviteurl = "link.example/invite";
	//멀티 서버 리스트
	public string pveInviteUrl = "http://203.0.113.10/YK/r.htm";
	/// <summary>
	/// Version strings for the PvE, PvP and event arena server lists, each defaulting to "0".
	/// </summary>
	public string pve_server_info_ver = "0";
	public string pvp_server_info_ver = "0";
	public string event_arena_server_info_ver = "0";
	public MultiServerInfo[] pve_server_list;
	public MultiServerInfo[] pvp_server_list;
	public MultiServerInfo[] event_arena_server_list;
	//푸시 허용
    public string pushAllowUrl = "http://push-dev.publisher.example/v1/push/allow";
	//개인정보처리방침 url
	public string privacy_policy_ko = "http://help.publisher.example/policy/privacy_policy.asp?locale=ko";
    public string privacy_policy = "http://help.publisher.example/policy/privacy_policy.asp";
    //이용약관 url
    public string terms_of_service_ko = "http://help.publisher.example/policy/terms_of_service.asp?locale=ko";
    public string terms_of_service = "http://help.publisher.example/policy/terms_of_service.asp";
    //카페 url
	public string cafeurl_fr;
    public string cafeurl_de;
    public string cafeurl_it;
    public string cafeurl_es;
    public string cafeurl_zh_cn;
    public string cafeurl_zh;
    public string cafeurl_pt;
    public string cafeurl_ru;
    public string cafeurl_tr;
    public string cafeurl_th;
    public string cafeurl_in;
}

[Serializable]
public class ServerData
{
	public string type;
	public ServerDetail detail;
}
    
[Serializable]
public class MaketURLList
{
    public string id;
    public string url;
}

public class Server_Response
{
	public string market_url;
    public MaketURLList[] market_url_list;
    public SelectServer select_server;
    public ServerData[] server_list;
    public string download_version;
	

	/// <summary>
	/// Returns the text that JsonParser.ToJsonString produces for this response object.
	/// </summary>
	public override string ToString()
	{
		return JsonParser.ToJsonString(this);
	}
}
