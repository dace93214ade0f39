/*
 * Holds the intruding enemy mob and the helping hero of a stage, read from a small JSON object by
 * LoadIntrusionInfo. The caller passes a JsonReader placed inside that object; "boss" fills the
 * enemy and "teamUp" fills the ally. HasAlly and HasEnemy treat an id of zero as absent, and the
 * enemy's respwaned flag is kept through IsEnemyRespwaned and SetEnemyRespwaned.
 */
using System;
using LitJson;
using UnityEngine;

public class StageIntrusionInfo
{
    public class Ally
    {
        public int heroId;
        public int heroLevel;
        public int heroAwakenLevel;
        public int speechTextId;

        public void ClearData()
        {
            this.heroId = 0;
            this.heroLevel = 0;
            this.heroAwakenLevel = 0;
            this.speechTextId = 0;
        }
    }

    public class Enemy
    {
        public int mobId;
        public bool respwaned;

        public void ClearData()
        {
            this.mobId = 0;
            this.respwaned = false;
        }
    }

    public StageIntrusionInfo.Ally ally;
    public StageIntrusionInfo.Enemy enemy;

    /// <summary>
    /// Resets both parts to zeros without dropping them; a null part is skipped.
    /// </summary>
    public void ClearData()
    {
        if (this.ally != null)      this.ally.ClearData();
        if (this.enemy != null)     this.enemy.ClearData();
    }

    /**
     *	침입몹, 아군 등장 정보
     *	{"boss":{"mobId":150002}}
     *	{"teamUp":{"heroId":9,"level":80}}
     *	{"boss":{"mobId":150012},"teamUp":{"heroId":18,"level":80}}
     *	{"boss":{"mobId":150004},"teamUp":{"heroId":19,"level":80}}
     */
    public void LoadIntrusionInfo(JsonReader reader)
    {
        // Existing ally and enemy objects are reused without clearing, so keys missing from this
        // JSON keep earlier values unless ClearData ran first.
        try
        {
            if (this.ally == null)
            {
                this.ally = new StageIntrusionInfo.Ally();
                this.ally.ClearData();
            }

            if (this.enemy == null)
            {
                this.enemy = new StageIntrusionInfo.Enemy();
                this.enemy.ClearData();
            }

            while (reader.Read())
            {
                // The first ObjectEnd seen at this level ends the intrusion object and the method.
                if (reader.Token == JsonToken.ObjectEnd)
                    break;

                if (reader.Token == JsonToken.PropertyName)
                {
                    string statement_propertyName = JsonUtil.GetPropertyName(reader);
                    if (statement_propertyName.Equals("boss"))
                    {
                        // Reads the boss object's keys up to its own ObjectEnd, so the outer loop
                        // resumes after it.
                        while (reader.Read())
                        {
                            if (reader.Token == JsonToken.ObjectEnd)
                                break;

                            if (reader.Token == JsonToken.PropertyName)
                            {
                                string bossDataPropertyName = JsonUtil.GetPropertyName(reader);
                                if (bossDataPropertyName.Equals("mobId"))
                                {
                                    this.enemy.mobId = JsonUtil.GetValueInt(reader);
                                    // A newly read mob starts as not respwaned.
                                    this.enemy.respwaned = false;
                                }
                            }
                        }
                    }
                    else if (statement_propertyName.Equals("teamUp"))
                    {
                        // Keys in teamUp may come in any order; unrecognised keys are read past
                        // and ignored.
                        while (reader.Read())
                        {
                            if (reader.Token == JsonToken.ObjectEnd)
                                break;

                            if (reader.Token == JsonToken.PropertyName)
                            {
                                string teamUpDataPropertyName = JsonUtil.GetPropertyName(reader);
                                if (teamUpDataPropertyName.Equals("level"))
                                {
                                    this.ally.heroLevel = JsonUtil.GetValueInt(reader);
                                }
                                else if (teamUpDataPropertyName.Equals("speechId"))
                                {
                                    this.ally.speechTextId = JsonUtil.GetValueInt(reader);
                                }
                                else if (teamUpDataPropertyName.Equals("heroId"))
                                {
                                    this.ally.heroId = JsonUtil.GetValueInt(reader);
                                }
								else if (teamUpDataPropertyName.Equals("awakenLevel"))
								{
									this.ally.heroAwakenLevel = JsonUtil.GetValueInt(reader);
								}
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            // An exception is logged and swallowed; fields set before it keep their values.
            Debug.LogError("[E] LoadIntrusionInfo  exception:" + e.ToString(), LogFilter.SYSTEM);
        }
    }

    public bool HasAlly()
    {
        // A hero id of 0 or below means no ally, e.g. JSON with only "boss" leaves heroId at 0.
        return this.ally != null && 0 < ally.heroId;
    }

    public bool HasEnemy()
    {
        return this.enemy != null && 0 < this.enemy.mobId;
    }

    public bool IsEnemyRespwaned()
    {
        return this.enemy != null && this.enemy.respwaned;
    }

    /// <summary>
    /// Does nothing when no enemy exists yet.
    /// </summary>
    public void SetEnemyRespwaned(bool _respwaned)
    {
        if (this.enemy != null)
            this.enemy.respwaned = _respwaned;
    }
}
