/*
 * Party slot indexes where names share values: None and Leader are both -1, and the PVP slots
 * reuse 0 to 2.
 */
using UnityEngine;

public enum PARTY_INDEX
{
	None = -1,
	
	Leader = -1,
	Member1 = 0,
	Member2 = 1,
	Friend = 2,
	PVPMember1 = 0,
	PVPMember2 = 1,
	PVPMember3 = 2,
	PVPSupporter1 = 3,
	PVPSupporter2 = 4,
	PVPSupporter3 = 5,
}
