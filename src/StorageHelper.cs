/*
 * Moves level files between the map folder in Firebase Storage and local "<mapid>.xml" files.
 * Downloads first check that the target path stays inside the CustomMap folder. The DownloadMap
 * overload without a callback drives the game on: after a share link it hands over to
 * DBHelper.getMapData, otherwise it loads the level and opens its preview. UploadMap sends a local
 * file and, once done, switches the editor to its publish panel.
 */
using Firebase.Extensions;
using Firebase.Storage;
using System.Collections.Generic;
using UnityEngine;

public class StorageHelper
{

    private void makeDirectory()
    {

    }

    /// <summary>
    /// Resolves both paths fully and compares them as case-sensitive text prefixes, so a map id
    /// such as "../x" that climbs out of the folder is refused.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        string folderFull = System.IO.Path.GetFullPath(folder);
        string pathFull = System.IO.Path.GetFullPath(path);
        return pathFull.StartsWith(folderFull, System.StringComparison.Ordinal);
    }

    /// <summary>
    /// Starts every download at once; downcount is shared, so with 3 ids the callback reports 1/3,
    /// 2/3, 3/3 in completion order.
    /// </summary>
    public static void DownloadMaps(List<string> mapids, CallbackMapsDown callback)
    {
        int total = mapids.Count;
        int downcount = 0;
        foreach (string mapid in mapids)
        {
            
            Debug.Log("Download Start: " + mapid);

            DownloadMap(mapid, (id, success) =>
            {
                downcount++;
                callback(downcount, total, id, success);
            });
        }
    }

    public static void DownloadMap(string mapid, CallbackMapDown callback)
    {
        FirebaseStorage storage = FirebaseStorage.DefaultInstance;

        StorageReference maplist = storage.GetReferenceFromUrl("gs://YOUR_PROJECT_ID.appspot.com/map");

        StorageReference mapRef = maplist.Child(mapid);

        // Writes to the map folder Level_IO reads (the data folder on desktop, persistentDataPath
        // elsewhere), created first as the other overload does.
        string mapfolder = Assets.Scripts.Level_IO.sFileLocation + "/Levels/CustomMap/";
        System.IO.Directory.CreateDirectory(mapfolder);
        string mappath = mapfolder + mapid + ".xml";

        if (!IsInsideFolder(mapfolder, mappath))
        {
            Debug.Log("File fail.");
            callback(mapid, false);
            return;
        }

        // Canceled and failed downloads both report false.
        mapRef.GetFileAsync(mappath).ContinueWithOnMainThread(task => {
            if (!task.IsFaulted && !task.IsCanceled)
            {
                Debug.Log("File downloaded.");
                callback(mapid, true);
                
            }
            else
            {
                Debug.Log("File fail.");
                callback(mapid, false);

            }
        });
    }




    public static void DownloadMap(string mapid)
    {
        FirebaseStorage storage = FirebaseStorage.DefaultInstance;

        StorageReference maplist = storage.GetReferenceFromUrl("gs://YOUR_PROJECT_ID.appspot.com/map");

        StorageReference mapRef = maplist.Child(mapid);
        string mappath = string.Empty;
        string mapfolder = string.Empty;
        
        // Desktop builds keep levels in the data folder, other devices in persistentDataPath; the
        // folder is created in both cases.
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            mapfolder = Application.dataPath + "/Levels/CustomMap/";
            System.IO.Directory.CreateDirectory(mapfolder);
            mappath = mapfolder + mapid + ".xml";
        }
        else
        {
            mapfolder = Application.persistentDataPath + "/Levels/CustomMap/";
            System.IO.Directory.CreateDirectory(mapfolder);
            mappath = mapfolder + mapid + ".xml";

        }

        if (!IsInsideFolder(mapfolder, mappath))
        {
            Debug.Log("File fail.");
            return;
        }
            
        
        mapRef.GetFileAsync(mappath).ContinueWithOnMainThread(task => {
            if (!task.IsFaulted && !task.IsCanceled)
            {
                Debug.Log("File downloaded.");

                // In the share-link flow DBHelper.getMapData reads the record and loads this file;
                // otherwise the level is loaded here and its preview opened. A failed preview
                // download does nothing further.
                if(Global.bDynamic)
                {
                    Debug.Log("File Load");
                    Singleton<DBHelper>.Instance.getMapData(mapid);
                    return;
                }
                else
                {
                LevelManager.levelManager.CancelLoading();
                Global.activeLevel = (Assets.Scripts.Level_EX)Assets.Scripts.Level_IO.LoadLevel(mapid + ".xml");
                Global.sCurrentFile = mapid;
                    LevelManager.levelManager.ScenePreview();
                }
                
            }
            else if (Global.bDynamic)
            {
                // A failed download drops the share link; in PreLoad the start goes on without it.
                Global.bDynamic = false;
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PreLoad")
                {
                    StartPreLoad.FinishedLoading();
                }
            }

        });
    }

    public static void UploadMap(string mapid, string mapPath)
    {

        FirebaseStorage storage = FirebaseStorage.DefaultInstance;

        StorageReference maplist = storage.GetReferenceFromUrl("gs://YOUR_PROJECT_ID.appspot.com/map");

        StorageReference mapRef = maplist.Child(mapid);

        mapRef.PutFileAsync(mapPath).ContinueWithOnMainThread(task => {
            if (task.IsFaulted || task.IsCanceled) {
               Debug.Log(task.IsFaulted ? task.Exception.ToString() : "Upload canceled.");

               // The waiting panel closes on the map name panel, and the notice tells why.
               GameEngine.engine.WaitingPanel.SetActive(false);
               PopupManager.popupManager.DisconnectNetwork();
            }
            else {
                Debug.Log("Finished uploading...");

                Debug.Log("download url = " + task.ToString());

                // On success the waiting panel is hidden, the last entry of
                // GameEngine.loadedObjects goes to Back, and the publish panel is shown and pushed
                // onto that list.
                GameEngine.engine.WaitingPanel.SetActive(false);

                GameEngine.engine.Back(GameEngine.loadedObjects[GameEngine.loadedObjects.Count - 1]);
                GameEngine.engine.Publish_MapEditor.SetActive(true);

                GameEngine.loadedObjects.Add(GameEngine.engine.Publish_MapEditor);

            }
        });
    }


}
