/*
 * Replies of DBHelper (database reads; null on failure) and StorageHelper (map downloads).
 */
using System.Collections.Generic;

public delegate void CallbackMap(List<MapData> maps);
public delegate void CallbackUser(UserData user);
public delegate void CallbackTime(string dailyKey);
public delegate void CallbackMapDown(string mapid, bool success);
public delegate void CallbackMapsDown(int done, int total, string mapid, bool success);
