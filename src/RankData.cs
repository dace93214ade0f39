
/// <summary>
/// Holds one ranking row read from JSON. The nick and alliance pass through private JSON-mapped
/// properties as Base64 and are decoded into the public fields, and decoding the nick also sets
/// isMe.
/// </summary>
[JsonContract]
public class RankData
{
	public string nick;
	public string alliance;
    [JsonMember("score")]
	public int score;
    [JsonMember("rank")]
	public int rank;
    [JsonMember("hID")]
	public int heroId;
	public bool isMe;
    
    [JsonMember("nick")]
	private string _nick {
		get { return CryptUtil.Base64Encode(nick); }
		set { nick = CryptUtil.Base64Decode(value); isMe = nick.Equals(Global.me.nick); }
	}
    [JsonMember("alliance")]
	private string _alliance {
		get { return CryptUtil.Base64Encode(alliance); }
		set { alliance = CryptUtil.Base64Decode(value); }
	}
	
	/// <summary>
	/// For the local player's row, the main hero is returned instead of the one named by heroId.
	/// </summary>
	public HeroData heroData{
		get{
			if (isMe) {
				return Global.db.GetHeroData (Global.me.mainHeroId);
			}
			return Global.db.GetHeroData (heroId);
		}
	}
	
	
	/// <summary>
	/// Builds the local player's row from influence-war state; heroId stays 0, which heroData
	/// ignores because isMe is true.
	/// </summary>
	public static RankData CreateMyInfluenceWar()
	{
		return new RankData()
		{
			nick = Global.me.nick,
			alliance = Global.me.myAlliance.GetName(),
			isMe = true,
			score = Global.me.influenceWar.score,
			rank = Global.me.influenceWar.rank,
		};
	}
}
