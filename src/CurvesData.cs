/*
 * Looks up named animation curves set in the inspector. SetupCurvesData must run first to fill the
 * lookup table that GetEvaluate reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CurvesData : MonoBehaviour
{
    [Serializable]
    public class Data
    {
        public string key;
        public AnimationCurve curve;
    }

    public List<Data> listCurves;
    Dictionary<string, Data> dicCurves = new Dictionary<string, Data>();

    // Use this for initialization
    public void SetupCurvesData()
    {
        for (int i = 0; i < listCurves.Count; i++)
        {
            // A duplicate key, or a second call, makes Add throw.
            dicCurves.Add(listCurves[i].key, listCurves[i]);
        }
    }

    public float GetEvaluate(string key, float time)
    {
        if (dicCurves.ContainsKey(key))
        {
            return dicCurves[key].curve.Evaluate(time);
        }

        // A missing key logs an error and gives 0.
        Debug.LogError(key + " CurveData가 없습니다.", LogFilter.SYSTEM);
        return 0f;
    }
}
