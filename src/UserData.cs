/*
 * Player record stored under user/<id> as JsonUtility JSON, with favourite and cleared maps kept
 * as lists of MapUser entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UserData
{

    /// <summary>
    /// Firebase id 
    /// </summary>
    public string userId;

    public List<MapUser> favorites;

    /// <summary>
    /// Map for 3 star
    /// </summary>
    public int star;

    public string username;

    public string country;

    public List<MapUser> clearmap;

    public UserData(string userId, List<MapUser> favorites, int star, string username, string country, List<MapUser> clearmap)
    {
        this.userId = userId;
        this.favorites = favorites;
        this.star = star;
        this.username = username;
        this.country = country;
        this.clearmap = clearmap;
    }
}

/// <summary>
/// Holds one map id so those lists serialize as JSON objects.
/// </summary>
[Serializable]
public class MapUser
{
    public string mapid;
}
