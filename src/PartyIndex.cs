/*
 * Numbers the slots a character can take in a battle: the party heroes, friends and other allies,
 * the PvP and enemy sides, summons and transforms. Static checks sort a slot into a group by set
 * membership or by numeric range. The range checks depend on the enum's numeric layout, so
 * renumbering values changes their results.
 */
using UnityEngine;
using JsonParser = LitJson.JsonMapper;
using JsonData = LitJson.JsonData;

#region PartyIndex
public struct PartyIndex
{
    public enum TYPE
    {
        /// <summary>
        /// Tag0 shares None's value of -1, so a test for None also matches the first party hero;
        /// Hero1 is that same slot.
        /// </summary>
        None        = -1,   Tag0        = None,
                            Tag1        = 0,
                            Tag2        = 1,
                            Friend      = 2,
                            IntrusionAlly = 3,
                            Striker     = 4,
                            Union       = 5,
                            Tag0PVP     = 6,
                            Tag1PVP     = 7,
                            Tag2PVP     = 8,
                            Tag3PVP     = 9,
                            Tag4PVP     = 10,
                            Tag5PVP     = 11,
                            Tag0Enemy   = 12,
                            Tag1Enemy   = 13,
                            Tag2Enemy   = 14,
                            Tag3Enemy   = 15,
                            Tag4Enemy   = 16,
                            Tag5Enemy   = 17,
                            /// <summary>
                            /// Values 18 and 19 are unused; summon slots run from 20 to 27, and
                            /// SummonerMax is an exclusive bound.
                            /// </summary>
                            Summoner1   = 20,
                            Summoner2   = 21,
                            Summoner3   = 22,
                            Summoner4   = 23,
                            Summoner5   = 24,
                            Summoner6   = 25,
                            Summoner7   = 26,
                            Summoner8   = 27,
                            SummonerMax = 28,
                            TagTransform        = 30,
                            FriendTransform     = 31,
                            Max                 = 32,   // past every index: no index

        // The first hero of a party (slot 0), and the first PvP hero of each side.
        Hero1           = Tag0,
        PlayerCharacter = Tag0PVP,
        EnemyCharacter  = Tag0Enemy,
    }

    /// <summary>
    /// Returns true for exactly five slots: Friend, IntrusionAlly, Striker, Union and
    /// FriendTransform. Every other slot returns false, including Tag1 and Tag2.
    /// </summary>
    public static bool IsNotReceiveDamage(TYPE type)
    {
        switch (type)
        {
        case TYPE.Friend:
        case TYPE.IntrusionAlly:
        case TYPE.Striker:
        case TYPE.Union:
        case TYPE.FriendTransform:
            return true;
        default:
            return false;
        }
    }

    public static bool IsSummoner(TYPE type)
    {
        // Half-open range, so 27 (Summoner8) is a summoner and 28 (SummonerMax) is not.
        return (int)TYPE.Summoner1 <= (int)type && (int)type < (int)TYPE.SummonerMax;
    }

    public static bool IsTransform(TYPE type)
    {
        return (type == TYPE.TagTransform || type == TYPE.FriendTransform);
    }

    public static bool IsPvPHero(TYPE type)
    {
        // The inclusive range 6 to 11 covers the six player-side PvP slots and none of the enemy
        // slots 12 to 17.
        return (int)TYPE.Tag0PVP <= (int)type && (int)type <= (int)TYPE.Tag5PVP;
    }

    public static bool IsControlHero(TYPE type)
    {
        switch (type)
        {
        // None and Tag0 are the same value, so this case covers the first party hero.
        case TYPE.None: //   == Tag0
        case TYPE.Tag0PVP:
            return true;
        default:
            return false;
        }
    }
}
#endregion
