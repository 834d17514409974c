/*
 * Serializable pair of a map id and its rank, for JsonUtility.
 */
using System;
using UnityEngine;


[Serializable]
public class DailyMapData
{
    public string mapid;
    public int rank;
    public DailyMapData(string mapid,int rank)
    {
        this.mapid = mapid;
        this.rank = rank;
    }
}
