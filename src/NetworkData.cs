/*
 * Request bodies CustomNetwork posts to the game's server as JSON (JsonUtility, public fields).
 */
using System;

[Serializable]
public class Data_id
{
    /// <summary>
    /// JsonUtility uses each field name as its JSON key, so renaming a field in any of these
    /// classes changes the key the server receives.
    /// </summary>
    public string id;
}

[Serializable]
public class Data_CheckLogin
{
    public string id;
    public string gid;
}

[Serializable]
public class Data_ChangeLogin
{
    public string device_id;
    public string google_id;
    public int uuid;
}

[Serializable]
public class Data_ChangePlayerData
{
    public string google_id;
    public string device_id;
    public bool setting;
    public int uuid;
    /// <summary>
    /// user_data travels as a single string value, so save data has to be turned into text before
    /// it is placed here.
    /// </summary>
    public string user_data;
    public int version;
}

[Serializable]
public class Data_uuid
{
    public int uuid;
}

[Serializable]
public class Data_CreateAccount
{
    public string id;
    public int uuid;
}

[Serializable]
public class Data_UserData
{
    public int uuid;
    public int version;
    public string user_data;
}

[Serializable]
public class Data_SpecialPurchaseData
{
    public int uuid;
    public string pid;
}
