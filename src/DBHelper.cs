/*
 * Keeps player and level records in the Firebase Realtime Database: levels under "map/<key>",
 * players under "user/<id>", daily picks under "dailymax" and "dailymap". Writes and counter
 * transactions are started but never awaited, so callers regain control before the server has the
 * data. Reads finish in task continuations on the main thread that pass results to CallbackUser or
 * CallbackMap delegates and start or cancel the LevelSelect loading indicator. The daily lists fetch
 * map ids first and resolve them through the id-list SearchMap, and getMapData completes a share-link
 * open after StorageHelper has saved the level file.
 */
using System;
using Firebase.Unity.Editor;
using Firebase;
using Firebase.Database;
using Firebase.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DBHelper : Singleton<DBHelper>
{
    public void Init()
    {
        // Registers the database URL with the default app for runs inside the Unity editor.
        FirebaseEditorExtensions.SetEditorDatabaseUrl(
            FirebaseApp.DefaultInstance,
            "https://YOUR_PROJECT_ID.firebaseio.com/"
        );
    }

    public string GetNewMapKey()
    {
        DatabaseReference RootReference = FirebaseDatabase.DefaultInstance.RootReference;
        // Push() only builds a unique, time-ordered key on the client and writes nothing; the key
        // becomes the map's node name, and the difficulty search relies on key order matching
        // creation order.
        string newMapKey = RootReference.Child("map").Push().Key;

        return newMapKey;
    }

    public string UpdateNewMap(MapData map, string mapkey)
    {
        DatabaseReference RootReference = FirebaseDatabase.DefaultInstance.RootReference;
        string json = JsonUtility.ToJson(map);

        // Replaces the whole map node with the serialized record, counters included, and is not
        // awaited, so the key is returned before the write lands.
        RootReference.Child("map/" + mapkey).SetRawJsonValueAsync(json);

        return mapkey;
    }
    
    public void GoodMap(string mapid)
    {
        DatabaseReference RootReference = FirebaseDatabase.DefaultInstance.RootReference;
        // The transaction covers the whole map node, not just its "good" field, so the handler
        // reads and updates that child itself.
        DatabaseReference reference = RootReference.Child("map").Child(mapid);

        reference.RunTransaction(data =>
        {
            long counter = 0;

            // Firebase can first run the handler against a cached null value; returning the data
            // unchanged lets the server compare and rerun it with the stored node, and a map that
            // does not exist stays absent.
            if (data.Value == null)
            {
            }
            else
            {
                // Whole numbers arrive as long, hence the cast; a stored 4 is written back as 5.
                counter = (long)data.Child("good").Value;
                counter++;
                data.Child("good").Value = counter;
            }
            return TransactionResult.Success(data);
        });
    }
    public void BadMap(string mapid)
    {
        DatabaseReference RootReference = FirebaseDatabase.DefaultInstance.RootReference;
        // Unlike GoodMap, the transaction targets the "bad" field directly, so a missing field is
        // left missing rather than created at 1.
        DatabaseReference reference = RootReference.Child("map").Child(mapid).Child("bad");
        reference.RunTransaction(data =>
        {
            long counter = 0;
            if (data.Value == null)
            {
            }
            else {
                counter = (long)data.Value;
                counter++;
                data.Value = counter;
            }
            return TransactionResult.Success(data);
        });
    }
    public void PlayCountup(string mapid)
    {
        DatabaseReference RootReference = FirebaseDatabase.DefaultInstance.RootReference;
        // Same increment pattern on "playcount", the field TopPlayMap sorts by.
        DatabaseReference reference = RootReference.Child("map").Child(mapid).Child("playcount");
        reference.RunTransaction(data =>
        {
            long counter = 0;
            if (data.Value == null)
            {
            }
            else
            {
                counter = (long)data.Value;
                counter++;
                data.Value = counter;
            }
            return TransactionResult.Success(data);
        });
    }
    
    public void ClearStar(string mapid, int star)
    {
        DatabaseReference RootReference = FirebaseDatabase.DefaultInstance.RootReference;
        // The star result picks the counter field by index: star 0 updates "zerostar" and star 3
        // updates "threestar"; any value outside 0 to 3 throws before the database is touched.
        string[] starFields = { "zerostar", "onestar", "twostar", "threestar" };
        string starField = starFields[star];
        DatabaseReference reference = RootReference.Child("map").Child(mapid).Child(starField);
        reference.RunTransaction(data =>
        {
            long counter = 0;

            if (data.Value == null)
            {
            }
            else {
                counter = (long)data.Value;
                counter++;
                data.Value = counter;
            }
            return TransactionResult.Success(data);
        });
    }

    /// <summary>
    /// Update.
    /// </summary>
    /// <param name="user"></param>
    /// <param name="userId"></param>
    public void UpdateUser(UserData user, string userId)
    {
        DatabaseReference RootReference = FirebaseDatabase.DefaultInstance.RootReference;
        string json = JsonUtility.ToJson(user);

        // Overwrites the entire record under user/<userId> and is not awaited.
        RootReference.Child("user").Child(userId).SetRawJsonValueAsync(json);
    }

    /// <summary>
    /// Select
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="callback"></param>
    public void getUserData(string userId, CallbackUser callback)
    {

        // Reads the player record once; on failure the callback receives null, otherwise it always
        // receives a record, possibly a freshly created one.
        FirebaseDatabase.DefaultInstance
          .GetReference("user/" + userId)
          .GetValueAsync().ContinueWithOnMainThread(task => {
              if (task.IsFaulted)
              {
                  Debug.Log("User Error");
                  callback(null);
              }
              else if (task.IsCompleted)
              {
                  Debug.Log("Get User Data");
                  DataSnapshot snapshot = task.Result;

                  // When the parse yields null, a default record is built and written, keyed by
                  // the id from Data.pData.GetUUID(), with star 0, an empty name, "flag1" as
                  // country and no favorites or cleared maps; the callback gets it without waiting
                  // for the write.
                  UserData user = JsonUtility.FromJson<UserData>(snapshot.GetRawJsonValue());
                  if (user == null)
                  {
                      user = new UserData(Data.pData.GetUUID().ToString(), null, 0, string.Empty, "flag1",null);
                      UpdateUser(user, Data.pData.GetUUID().ToString());
                  }
                  callback(user);
              }
          });
    }

    public void getMapData(string mapid)
    {
        // Second step of opening a shared level: StorageHelper.DownloadMap(mapid) calls this once
        // the level file is on disk while Global.bDynamic is set.
        FirebaseDatabase.DefaultInstance
          .GetReference("map/" + mapid)
          .GetValueAsync().ContinueWithOnMainThread(task => {
              // A failed read drops the share link; in PreLoad the start goes on without it.
              if (task.IsFaulted)
              {
                  Global.bDynamic = false;
                  if (SceneManager.GetActiveScene().name == "PreLoad")
                  {
                      StartPreLoad.FinishedLoading();
                  }
              }
              else if (task.IsCompleted)
              {
                 
                  DataSnapshot snapshot = task.Result;

                  MapData map = JsonUtility.FromJson<MapData>(snapshot.GetRawJsonValue());
                  
                  // Only the share-link flow acts on the result: it stores the record and id,
                  // clears bDynamic so later calls do nothing, switches to CustomMap_Play, loads
                  // the level from the downloaded "<mapid>.xml" and then ends the preload.
                  if (Global.bDynamic)
                  {
                      GameEngine.CurrentCustomMapData = map;
                      Global.currentMapid = mapid;

                      Global.bDynamic = false;
                      Global.nMode = Global.Mode.CustomMap_Play;
                      Global.activeLevel = (Assets.Scripts.Level_EX)Assets.Scripts.Level_IO.LoadLevel(mapid + ".xml");
                      StartPreLoad.FinishedLoading();
                  }
              }
          });
    }

    #region Select

    /// <summary>
    /// Resolves a list of map ids to records by starting one read per id at once; the callback
    /// fires a single time, when every read has finished, with records in completion order rather
    /// than input order.
    /// </summary>
    public void SearchMap(List<string> mapids, CallbackMap callback)
    {
        Debug.Log("Search Map Meta Start");

        List<MapData> maps = new List<MapData>();

        int total = mapids.Count;
        // i and maps are shared by all continuations; failed reads still advance i but add
        // nothing, so with 5 ids and one failure the callback gets 4 records.
        int i = 0;
        foreach (string id in mapids)
        {
            FirebaseDatabase.DefaultInstance.GetReference("map/" + id).GetValueAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted)
                {
                    // Handle the error...
                    Debug.Log("IsFaulted ");

                }
                else if (task.IsCompleted)
                {
                    if(SceneManager.GetActiveScene().name == "LevelSelect")
                    {
                        LevelManager.levelManager.StartLoading();
                    }

                    DataSnapshot snapshot = task.Result;
                    
                    MapData map = JsonUtility.FromJson<MapData>(snapshot.GetRawJsonValue());

                    maps.Add(map);

                }
               

                i++;
                Debug.Log("Progress: " + i + "/" + total);
                if (i == total)
                {
                    callback(maps);
                }
            });
        }

        // An empty id list starts no reads, so the callback never fires; only the LevelSelect
        // loading indicator is cancelled.
        if(SceneManager.GetActiveScene().name == "LevelSelect" && total == 0)
        {
            LevelManager.levelManager.CancelLoading();
        }
        
    }

    /// <summary>
    /// Lists all maps whose userid field equals the given id, through a server-side equality query
    /// on that child.
    /// </summary>
    public void SearchMap(string userid, CallbackMap callback) 
    {
        FirebaseDatabase.DefaultInstance
            .GetReference("map/")
            .OrderByChild("userid").EqualTo(userid)
            .GetValueAsync().ContinueWithOnMainThread(task => {
                // StartLoading runs before the result is checked, and only in LevelSelect with the
                // MyMap tab chosen; an empty result cancels it again, while a failed read does
                // not.
                if (SceneManager.GetActiveScene().name == "LevelSelect" && Global.C_Type == Global.CustomMapLevelSelectType.MyMap)
                {
                    LevelManager.levelManager.StartLoading();
                }
                if (task.IsFaulted)
                {
                    callback(null);
                }
                else if (task.IsCompleted)
                {
                    
                    DataSnapshot snapshot = task.Result;

                    IEnumerable<DataSnapshot> mapsnapshot = snapshot.Children;
                    List<MapData> ret = new List<MapData>();

                    foreach (DataSnapshot map in mapsnapshot)
                    {
                        map.GetRawJsonValue();
                        MapData maptmp = JsonUtility.FromJson<MapData>(map.GetRawJsonValue());
                        
                        ret.Add(maptmp);

                    }
                    if (SceneManager.GetActiveScene().name == "LevelSelect" && ret.Count == 0)
                    {
                        LevelManager.levelManager.CancelLoading();
                    }
                    callback(ret);
                }
            });
    }



    public void TopPlayMap(CallbackMap callback)
    {
        // Orders maps by playcount and keeps the last 40, the most played; children come back in
        // ascending play count, so the most played map ends up last in the list.
        FirebaseDatabase.DefaultInstance
       .GetReference("map/")
     .OrderByChild("playcount")
     .LimitToLast(40)
     .GetValueAsync().ContinueWithOnMainThread(task => {
         if (task.IsFaulted)
         {
             callback(null);
         }
         else if (task.IsCompleted)
         {
             if (SceneManager.GetActiveScene().name == "LevelSelect")
             {
                 LevelManager.levelManager.StartLoading();
             }
             DataSnapshot snapshot = task.Result;

             IEnumerable<DataSnapshot> mapsnapshot = snapshot.Children;
             List<MapData> ret = new List<MapData>();

             foreach (DataSnapshot map in mapsnapshot)
             {
                 MapData maptmp = JsonUtility.FromJson<MapData>(map.GetRawJsonValue());

                 ret.Add(maptmp);

             }
             if (SceneManager.GetActiveScene().name == "LevelSelect" && ret.Count == 0)
             {
                 LevelManager.levelManager.CancelLoading();
             }
             callback(ret);
         }
     });
    }

    /// <summary>
    /// Difficulty is not stored, so this takes the 40 newest maps by key and filters them on the
    /// client with getGameDifficulty, returning at most 10 matches.
    /// </summary>
    public void SearchMap(GameDifficulty mode, CallbackMap callback) 
     {
        FirebaseDatabase.DefaultInstance
       .GetReference("map/")
     .OrderByKey()
     .LimitToLast(40)
     .GetValueAsync().ContinueWithOnMainThread(task => {
         if (task.IsFaulted)
         {
             callback(null);
         }
         else if (task.IsCompleted)
         {
             if (SceneManager.GetActiveScene().name == "LevelSelect")
             {
                 LevelManager.levelManager.StartLoading();
             }

             DataSnapshot snapshot = task.Result;
             IEnumerable<DataSnapshot> mapsnapshot = snapshot.Children;

             List<MapData> ret = new List<MapData>();

             int count = 0;
             // Children arrive oldest first among those 40. Maps with no plays get a random clear
             // rate, so whether they match can differ from one call to the next.
             foreach (DataSnapshot mapsnap in mapsnapshot)
             {
                 MapData map = JsonUtility.FromJson<MapData>(mapsnap.GetRawJsonValue());
                 if (map.getGameDifficulty().Equals(mode))
                 {
                     ret.Add(map);
                     count++;
                     // The check follows the add, so the loop stops once the tenth match is in:
                     // count goes 1 to 10 and 10 > 9 breaks.
                     if (count > 9)
                     {
                         break;
                     }
                 }
                 

             }
             if (SceneManager.GetActiveScene().name == "LevelSelect" && count == 0)
             {
                 LevelManager.levelManager.CancelLoading();
             }
             callback(ret);
         }
     });

    }

    /// <summary>
    /// Reads only the newest entry under dailymax (largest key), passes its key to callbackTime,
    /// and resolves the map ids stored as its children through the id-list SearchMap, with no cap
    /// on their number.
    /// </summary>
    public void TopPlayMapDaily(CallbackMap callback, CallbackTime callbackTime)
    {
        FirebaseDatabase.DefaultInstance
       .GetReference("dailymax/")
       .OrderByKey()
       .LimitToLast(1)
       .GetValueAsync().ContinueWithOnMainThread(task => {
           if (task.IsFaulted)
           {
               callback(null);
           }
           else if (task.IsCompleted)
           {
               DataSnapshot snapshot = task.Result;
               IEnumerable<DataSnapshot> mapsnapshot = snapshot.Children;

               List<string> maprank = new List<string>();

               foreach (DataSnapshot daily in mapsnapshot)
               {
                  
                   callbackTime(daily.Key);
                   IEnumerable<DataSnapshot> mapids = daily.Children;
                   foreach (DataSnapshot id in mapids)
                   {
                       string idstring = (string)id.Value;
                       maprank.Add(idstring);
                       Debug.Log(idstring);
                   }
               }
               // With no ids the callback gets null, and SearchMap still runs on the empty list,
               // which fires no further callback and only cancels loading in LevelSelect.
               if (maprank.Count == 0)
               {
                   callback(null);
               }
               SearchMap(maprank, callback);
           }
       });
    }

    /// <summary>
    /// Same two-step lookup as TopPlayMapDaily on the newest dailymap entry, but keeps at most 15
    /// ids.
    /// </summary>
    public void getDailyMap(CallbackMap callback, CallbackTime callbackTime)
    {

        FirebaseDatabase.DefaultInstance
          .GetReference("dailymap/")
        .OrderByKey()
        .LimitToLast(1)
        .GetValueAsync().ContinueWithOnMainThread(task => {
            if (task.IsFaulted)
            {
                Debug.Log("rank Error");
                callback(null);
            }
            
            else if (task.IsCompleted)
            {
              
                DataSnapshot snapshot = task.Result;
                IEnumerable<DataSnapshot> mapsnapshot = snapshot.Children;

                List<string> maprank = new List<string>();

                foreach (DataSnapshot daily in mapsnapshot)
                {
                    callbackTime(daily.Key);
                    IEnumerable<DataSnapshot> mapids = daily.Children;
                    foreach (DataSnapshot id in mapids)
                    {
                        string idstring = (string)id.Value;
                        // After 15 ids the inner loop breaks; LimitToLast(1) leaves the outer loop
                        // at most one entry.
                        if (maprank.Count < 15)
                        {
                            maprank.Add(idstring);
                        }
                        else
                            break;
                        
                    }
                }
                if (maprank.Count == 0)
                {
                    callback(null);
                }
                Debug.Log(maprank.Count);
                SearchMap(maprank, callback);
            }
        });
    }

    /// <summary>
    /// Shows the free solution button only when the raw JSON at "reward" is exactly true; any other
    /// value, or a failed read, leaves it as it was.
    /// </summary>
    public void setReward()
    {
        FirebaseDatabase.DefaultInstance
          .GetReference("reward")
        .GetValueAsync().ContinueWithOnMainThread(task => {
            if (task.IsFaulted)
            {
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                string reward = snapshot.GetRawJsonValue();
                if (reward.Equals("true"))
                {
                    MainScene.mainScene.FreeSolution_Button.SetActive(true);
                }
            }
        });
    }
    #endregion
}
