/*
 * Holds hall-of-fame entries and their alliance rankings as JSON contracts. Names travel
 * Base64-encoded: the JSON-mapped wrapper properties decode into plain fields on set and encode
 * them on get, so other code reads and writes the plain fields. The rank list reaches JSON as an
 * array copied out of, and into, a list created with the object.
 */
using UnityEngine;
using System.Collections.Generic;

[JsonContractAttribute]
public class TournamentHonorData
{
	/// <summary>
	/// The honor popup sorts entries by this number in descending order and shows it in the
	/// selected entry's title.
	/// </summary>
	[JsonMemberAttribute("orderNo")]
	public int orderNo;
	[JsonMemberAttribute("mvpUser")]
	public string mvpUser_ { get { return CryptUtil.Base64Encode(mvpUser); } set { mvpUser = CryptUtil.Base64Decode(value); } }
	public string mvpUser;
	[JsonMemberAttribute("mvpGuildName")]
	public string mvpGuildName_ { get { return CryptUtil.Base64Encode(mvpGuildName); } set { mvpGuildName = CryptUtil.Base64Decode(value); } }
	public string mvpGuildName;
	[JsonMemberAttribute("mvpGuildCountry")]
	public string mvpGuildCountry;
	[JsonMemberAttribute("mvpPoint")]
	public int mvpPoint;
	[JsonMemberAttribute("mvpUID")]
	public long mvpUID;
	[JsonMemberAttribute("rankList")]
	public TournamentHonorAllianceData[] rankList_ { get { return rankList.ToArray (); } set { rankList.Clear (); rankList.AddRange (value); } }
	public List<TournamentHonorAllianceData> rankList = new List<TournamentHonorAllianceData>();
}

[JsonContractAttribute]
public class TournamentHonorAllianceData
{
	[JsonMemberAttribute ("guildName")]
	private string allianceName_ { get { return CryptUtil.Base64Encode(allianceName); } set { allianceName = CryptUtil.Base64Decode(value); } }
	public string allianceName;
	[JsonMemberAttribute("country")]
	public string country;
	[JsonMemberAttribute("guildID")]
	public long allianceId;
	[JsonMemberAttribute("tournamentRank")]
	public int tournamentRank;
	[JsonMemberAttribute("totalUserPoint")]
	public int totalUserPoint;
}
