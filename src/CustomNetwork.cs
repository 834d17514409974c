/*
 * Talks to two HTTP endpoints: a certification server whose address is set in Start, and a game
 * server whose address comes from the login reply, the account check or SetAddressGame. The
 * upper-case public methods are entry points. Each forwards to a private method that starts a
 * coroutine; the coroutine POSTs a WWWForm with an "index" operation number and usually a JSON
 * "data" field, waits for the WWW, and passes the text to a Get_ handler. The handler parses it
 * with SimpleJSON and updates Data.pData, Global state or PlayerPrefs. Data requests are gated on
 * mIsLogin, and calls made before login wait in a coroutine that polls it each frame. Player saves
 * travel as the PlayerPrefs "PlayerData" string, AES-encrypted and base64-encoded by the helper
 * pair at the end.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Every request runs as a coroutine on this one component, so deactivating or destroying its
/// GameObject stops a request in flight and its handler never runs.
/// </summary>
public class CustomNetwork : MonoBehaviour{
    /// <summary>
    /// When true, each send and receive step and every non-success result code are written to the
    /// Unity log; it does not change what is sent.
    /// </summary>
    public bool debug = true;
    /// <summary>
    /// The certification address receives indexes 1 to 5 (version, login, change login, account
    /// check, login check). The game address receives 2, 3, 10, 11, 12, 15, 16 and 17. The game
    /// address is null until Get_Login, Get_IsAccount or SetAddressGame assigns it.
    /// </summary>
    private string mServerAddress_cer, mServerAddress_game;
    /// <summary>
    /// mIsLogin becomes true in Get_Login for an existing user, or after the create-account reply
    /// for a new one. No code here sets it back to false, so Login and Create_Account become no-ops
    /// from then on.
    /// </summary>
    private bool mIsLogin = false;
    /// <summary>
    /// Mirrors the last Is_Account reply: it is false only when that reply's result equals
    /// NONE_ACCOUNT.
    /// </summary>
    private bool mIsAccount = false;

    /// <summary>
    /// The three callback shapes match the one-shot fields below: no arguments, the UUID, or the
    /// UUID plus a product id.
    /// </summary>
    public delegate void Callback_None();
    public delegate void Callback_uuid(int id);
    public delegate void Callback_uuid_pid(int id, string pid);

    /// <summary>
    /// One-shot callbacks invoked after the game-login or create-account reply, each with the UUID
    /// then held by Data.pData. Each is set to null after running, so a later reply does not run it
    /// again. call_pid is the product id passed to call_uuid_pid and is reset to an empty string
    /// along with it.
    /// </summary>
    private Callback_None call_none;
    private Callback_uuid call_uuid;
    private Callback_uuid_pid call_uuid_pid;
    private string call_pid;

    /// <summary>
    /// Unity calls Start once, before the component's first frame update. The assignment is
    /// unconditional, so a SetAddress call made before Start runs is overwritten.
    /// </summary>
    private void Start()
    {
        mServerAddress_cer = "http://cert-server.example/index.php";
    }

    /// <summary>
    /// These setters only replace the stored string. A request already in flight keeps the address
    /// it was built with, because WWW receives the URL when it is constructed.
    /// </summary>
    public void SetAddress(string address) { mServerAddress_cer = address; }
    public void SetAddressGame(string address) { mServerAddress_game = address; }

    public bool IsLogin() { return mIsLogin; }
    public bool IsAccount() { return mIsAccount; }

    /// <summary>
    /// The upper-case methods are the public entry points. Each forwards to a private method that
    /// logs when debug is on and then starts the matching coroutine.
    /// </summary>
    public void VERSION_CHECK() { Version_Check(); }

    /// <summary>
    /// Sends the ID already stored in Data.pData. Login ignores the call while mIsLogin is true.
    /// </summary>
    public void LOGIN() { 
        Debug.Log("Login ID :" + Data.pData.GetID());
        Login(Data.pData.GetID()); 
    }

    public void CHECK_LOGIN_ACCOUNT(bool check, Callback_None call = null)
    {
        if (check)
        {
        }
        else
        {
            // The callback is optional and is skipped when null.
            if(call != null)
                call.Invoke();
        }
    }

    /// <summary>
    /// call must be non-null, since WaitForIsAccount invokes it without a check. It runs after the
    /// reply has been applied, so IsAccount() already reflects that reply inside it.
    /// </summary>
    public void IS_ACCOUNT(Callback_None call) { Is_Account(call); }
    public void CHANGE_LOGIN() { Change_Login(); }
    /// <summary>
    /// Time.timeScale is set to 1 before the request starts, and Get_ChangePlayerData sets it to 1
    /// again when the reply is handled.
    /// </summary>
    public void CHANGE_PLAYER_DATA(bool setting)
    {
        Time.timeScale = 1;
        Change_Player_Data(setting);
    }


    /// <summary>
    /// Before login, the request is parked in WaitForLogin. The UUID is read only when the lambda
    /// runs, so it picks up the value Get_Login stored, not the one present at call time.
    /// </summary>
    public void GET_USER_DATA()
    { 
        if (IsLogin())
            Get_User_Data(Data.pData.GetUUID());
        else
            StartCoroutine(WaitForLogin(() => Get_User_Data(Data.pData.GetUUID())));
       
    }
    /// <summary>
    /// Uses the same gating as GET_USER_DATA. Get_GetUserData also calls this to upload the local
    /// save when the server has none or only an older one.
    /// </summary>
    public void SET_USER_DATA()
    {
        if (IsLogin())
            Set_User_Data(Data.pData.GetUUID());
        else
            StartCoroutine(WaitForLogin(() => Set_User_Data(Data.pData.GetUUID())));
    }

    /// <summary>
    /// The shop request carries no user data, but it still waits for login. It is sent to the game
    /// server address, which Get_Login stores before it sets mIsLogin.
    /// </summary>
    public void GET_SHOP_DATA()
    {
        if (IsLogin())
            Get_Shop_Data();
        else
            StartCoroutine(WaitForLogin(() => Get_Shop_Data()));
    }

    /// <summary>
    /// pid is captured by the lambda, so a purchase requested before login is still sent with its
    /// own product id once login completes. Several such calls each get their own waiting
    /// coroutine.
    /// </summary>
    public void SET_SPECIAL_PURCHASE_DATA(string pid)
    {
        Debug.Log("Test1");
        if (IsLogin())
            Set_Special_Purchase_Data(Data.pData.GetUUID(), pid);
        else
            StartCoroutine(WaitForLogin(() => Set_Special_Purchase_Data(Data.pData.GetUUID(), pid)));
    }
    /// <summary>
    /// Get_ChangeLogin and Get_ChangePlayerData call this again after switching identity. Its reply
    /// also triggers GET_SHOP_DATA.
    /// </summary>
    public void GET_SPECIAL_PURCHASE_DATA()
    {
        if (IsLogin())
            Get_Special_Purchase_Data(Data.pData.GetUUID());
        else
            StartCoroutine(WaitForLogin(() => Get_Special_Purchase_Data(Data.pData.GetUUID())));
    }

    /// <summary>
    /// Polls mIsLogin once per frame through yield return null and runs call on the first frame it
    /// is true. If login never succeeds, it keeps polling until the component stops. The string
    /// overload below shares this name but sends the login request instead; the argument type picks
    /// which one runs.
    /// </summary>
    private IEnumerator WaitForLogin(Callback_None call)
    {
        while (!IsLogin())
        {
            yield return null;
        }

        call();
    }

    //----------------------------------------------------------------------------------------------------

    private void Version_Check()
    {
        StartCoroutine(WaitForVersion_Check());
    }

    /// <summary>
    /// Index 1 sends no data field and goes to the certification address set in Start or by
    /// SetAddress.
    /// </summary>
    private IEnumerator WaitForVersion_Check()
    {
        var form = new WWWForm();
        form.AddField("index", "1");

        var www = new WWW(mServerAddress_cer, form);
        yield return www;

        if (debug)
        {
            Debug.Log("=================> receive Version Check");
        }

        Get_VersionCheck(www.text);
    }
    
    /// <summary>
    /// Returns without sending once logged in. Calls made while a login reply is still pending are
    /// not blocked, and each one sends its own request.
    /// </summary>
    private void Login(string id)
    {
        if (IsLogin())
            return;

        if (debug)
        {
            Debug.Log("=================> send Login");
        }
    
        StartCoroutine(WaitForLogin(id));
    }

    /// <summary>
    /// Index 2 on the certification server sends the ID wrapped in Data_id and serialized by
    /// JsonUtility. Get_Login then chooses between creating a game account and logging into the
    /// game server.
    /// </summary>
    private IEnumerator WaitForLogin(string id)
    {
        var data = new Data_id();

        data.id = id;

        var form = new WWWForm();

        form.AddField("index", "2");
        form.AddField("data", JsonUtility.ToJson(data));

        var www = new WWW(mServerAddress_cer, form);
        yield return www;

        if (debug)
            Debug.Log("=================> receive Login Certification");

        Get_Login(www.text);
    }

    private void Check_Login_Account()
    {
        if (debug)
        {
            Debug.Log("=================> send Check Login Account");
        }

        // Index 5 carries both the stored Data.pData ID and the Get_GPGS_ID value.
        StartCoroutine(WaitForCheckLoginAccount(Data.pData.GetID(), Global.pTP_GPS.Get_GPGS_ID()));
    }

    private IEnumerator WaitForCheckLoginAccount(string id, string gid)
    {
        var data = new Data_CheckLogin();

        data.id = id;
        data.gid = gid;

        var form = new WWWForm();

        form.AddField("index", "5");
        form.AddField("data", JsonUtility.ToJson(data));

        var www = new WWW(mServerAddress_cer, form);
        yield return www;

        if (debug)
            Debug.Log("=================> receive Check Login Certification");

        Get_CheckLogin(www.text);
    }

    private void Is_Account(Callback_None call)
    {
        if (debug)
        {
            Debug.Log("=================> send Is Account");
        }

        StartCoroutine(WaitForIsAccount(call));
    }

    private IEnumerator WaitForIsAccount(Callback_None call)
    {
        var data = new Data_id();

        // Index 4 sends the Get_GPGS_ID value as id, not the ID stored in Data.pData.
        data.id = Global.pTP_GPS.Get_GPGS_ID();

        var form = new WWWForm();

        form.AddField("index", "4");
        form.AddField("data", JsonUtility.ToJson(data));

        var www = new WWW(mServerAddress_cer, form);
        yield return www;

        if (debug)
            Debug.Log("=================> receive Is Account");

        Get_IsAccount(www.text);
        // Runs after Get_IsAccount has updated mIsAccount and, for an existing account,
        // mServerAddress_game.
        call.Invoke();
    }

    private void Change_Login ()
    {
        if (debug)
        {
            Debug.Log("=================> send Change Login");
        }

        StartCoroutine(WaitForChangeLogin());
    }

    private IEnumerator WaitForChangeLogin()
    {
        // Index 3 on the certification server sends the device identifier, the Get_GPGS_ID value
        // and the current UUID together.
        var data = new Data_ChangeLogin();

        data.device_id = SystemInfo.deviceUniqueIdentifier;
        data.google_id = Global.pTP_GPS.Get_GPGS_ID();
        data.uuid = Data.pData.GetUUID();

        var form = new WWWForm();

        form.AddField("index", "3");
        form.AddField("data", JsonUtility.ToJson(data));

        var www = new WWW(mServerAddress_cer, form);
        yield return www;

        if (debug)
            Debug.Log("=================> receive Change Login");

        Get_ChangeLogin(www.text);
    }

    private void Change_Player_Data(bool setting)
    {
        if (debug)
        {
            Debug.Log("=================> send Change Player Data");
        }

        StartCoroutine(WaitForChangePlayerData(setting));
    }

    private IEnumerator WaitForChangePlayerData(bool setting)
    {
        var data = new Data_ChangePlayerData();

        data.google_id = Global.pTP_GPS.Get_GPGS_ID();
        data.device_id = SystemInfo.deviceUniqueIdentifier;
        data.setting = setting;

        // With setting true, the UUID and version are 0 and user_data is empty, so the request
        // carries only the two identifiers. With false, it carries the current UUID, the encrypted
        // local save and its version.
        if (setting)
        {
            data.uuid = 0;
            data.user_data = string.Empty;
            data.version = 0;
        }
        else
        {
            data.uuid = Data.pData.GetUUID();
            // The save is the PlayerPrefs "PlayerData" string passed through AESEncrypt256.
            // Get_GetUserData and Get_ChangePlayerData reverse it with Decrypt256, so the key
            // string must stay identical at all four call sites.
            data.user_data = AESEncrypt256(PlayerPrefs.GetString("PlayerData"), "YOUR_32_BYTE_AES_KEY_PLACEHOLDER");
            // GetDataVersion's result is cast to int for the JSON field; WaitForSetUserData uses
            // the same cast.
            data.version = (int)Data.pData.GetDataVersion();
        }

        var form = new WWWForm();

        form.AddField("index", "17");
        form.AddField("data", JsonUtility.ToJson(data));

        // Index 17 goes to the game server, so mServerAddress_game must already be set. The other
        // account requests use the certification server instead.
        var www = new WWW(mServerAddress_game, form);
        yield return www;

        if (debug)
            Debug.Log("=================> receive Change Player Data");

        Get_ChangePlayerData(www.text);
    }

    //--------------------------------------------

    private void Login_Game(int uuid)
    {
        if (debug)
        {
            Debug.Log("=================> send Login Game");
        }

        StartCoroutine(WaitForLoginGame(uuid));
    }

    private IEnumerator WaitForLoginGame(int uuid)
    {
        var data = new Data_uuid();

        data.uuid = uuid;

        var form = new WWWForm();

        // Index 2 here is on the game server and is distinct from index 2 on the certification
        // server; an index number only has meaning per address.
        form.AddField("index", "2");
        form.AddField("data", JsonUtility.ToJson(data));

        var www = new WWW(mServerAddress_game, form);
        yield return www;

        if (debug)
            Debug.Log("=================> receive Login Game");
        
        // These callbacks run before Get_Basic checks the result code, so they fire even when the
        // reply carries an error. They run in this order: call_uuid, call_none, call_uuid_pid.
        // Each receives the UUID that Get_Login already stored.
        if (call_uuid != null)
        {
            call_uuid(Data.pData.GetUUID());
            call_uuid = null;
        }

        if (call_none != null)
        {
            call_none();
            call_none = null;
        }

        // call_pid is consumed here and cleared together with its callback, so the pair is used
        // once.
        if(call_uuid_pid != null)
        {
            call_uuid_pid(Data.pData.GetUUID(), call_pid);
            call_pid = string.Empty;
            call_uuid_pid = null;
        }

        Get_Basic(www.text);
    }

    //----------------------------------------------------------------------------------------------------

    private void Create_Account(string id, int uuid)
    {
        // Like Login, this is a no-op once logged in, so a later is_new reply does not send a
        // second create request after the first has completed.
        if (IsLogin())
            return;

        if (debug)
        {
            Debug.Log("=================> send Create Account");
        }

        StartCoroutine(WaitForCreateAccount(id, uuid));
    }

    private IEnumerator WaitForCreateAccount(string id, int uuid)
    {
        // Index 3 on the game server sends the ID and the UUID decoded from the login reply.
        var data = new Data_CreateAccount();

        data.id = id;
        data.uuid = uuid;

        var form = new WWWForm();

        form.AddField("index", "3");
        form.AddField("data", JsonUtility.ToJson(data));

        var www = new WWW(mServerAddress_game, form);
        yield return www;

        if (debug)
        {
            Debug.Log("=================> receive Create Account");
        }

        // mIsLogin is set as soon as the reply arrives, before Get_Basic checks its result code.
        // This releases every request parked in WaitForLogin.
        mIsLogin = true;

        if (call_uuid != null)
        {
            call_uuid(Data.pData.GetUUID());
            call_uuid = null;
        }

        if (call_none != null)
        {
            call_none();
            call_none = null;
        }

        if (call_uuid_pid != null)
        {
            call_uuid_pid(Data.pData.GetUUID(), call_pid);
            call_pid = string.Empty;
            call_uuid_pid = null;
        }

        Get_Basic(www.text);
    }

    //----------------------------------------------------------------------------------------------------

    private void Get_User_Data(int uuid)
    {
        if (debug)
        {
            Debug.Log("=================> send Get User Data");
        }

        StartCoroutine(WaitForGetUserData(uuid));
    }

    private IEnumerator WaitForGetUserData(int uuid)
    {
        // Index 10 asks the game server for this UUID's save; Get_GetUserData decides whether to
        // download or upload.
        var data = new Data_uuid();

        data.uuid = uuid;

        var form = new WWWForm();

        form.AddField("index", "10");
        form.AddField("data", JsonUtility.ToJson(data));

        var www = new WWW(mServerAddress_game, form);
        yield return www;

        if (debug)
        {
            Debug.Log("=================> receive Get User Data");
        }

        Get_GetUserData(www.text);
    }

    //----------------------------------------------------------------------------------------------------

    private void Set_User_Data(int uuid)
    {
        if (debug)
        {
            Debug.Log("=================> send Set User Data");
        }

        StartCoroutine(WaitForSetUserData(uuid));
    }

    private IEnumerator WaitForSetUserData(int uuid)
    {
        var data = new Data_UserData();

        // Index 11 uploads the local save together with its version.
        data.uuid = uuid;

        // Player_IO.Save is called before the version and the PlayerPrefs string are read, so
        // whatever it writes is part of the upload.
        Assets.Scripts.Player_IO.Save();

        data.version = (int)Data.pData.GetDataVersion();
        data.user_data = AESEncrypt256(PlayerPrefs.GetString("PlayerData"), "YOUR_32_BYTE_AES_KEY_PLACEHOLDER");

        var form = new WWWForm();

        form.AddField("index", "11");
        form.AddField("data", JsonUtility.ToJson(data));

        var www = new WWW(mServerAddress_game, form);
        yield return www;

        if (debug)
        {
            Debug.Log("=================> Receive Set User Data");
        }

        // The upload reply only has its result code checked, and logged when debug is on.
        Get_Basic(www.text);
    }

    //----------------------------------------------------------------------------------------------------

    private void Get_Shop_Data()
    {
        if (debug)
        {
            Debug.Log("=================> send Get Shop Data");
        }

        StartCoroutine(WaitForGetShopData());
    }

    private IEnumerator WaitForGetShopData()
    {
        var form = new WWWForm();

        // Index 12 sends a fixed "1" instead of JSON; Get_GetShopData then builds the catalog from
        // literal entries.
        form.AddField("index", "12");
        form.AddField("data", "1");

        var www = new WWW(mServerAddress_game, form);
        yield return www;

        if (debug)
            Debug.Log("=================> receive Get Shop Data");

        Get_GetShopData(www.text);
    }

    private void Get_Special_Purchase_Data(int uuid)
    {
        if (debug)
        {
            Debug.Log("=================> send Get Special Purchase Data");
        }

        StartCoroutine(WaitForGetSpecialPurchaseData(uuid));
    }

    private IEnumerator WaitForGetSpecialPurchaseData(int uuid)
    {
        // Index 15 sends the UUID; the reply lists the special product ids already purchased.
        var data = new Data_uuid();

        data.uuid = uuid;

        var form = new WWWForm();

        form.AddField("index", "15");
        form.AddField("data", JsonUtility.ToJson(data));


        var www = new WWW(mServerAddress_game, form);
        yield return www;

        if (debug)
            Debug.Log("=================> receive Get Special Purchase Data");

        Get_GetSpecialPurchaseData(www.text);
    }


    private void Set_Special_Purchase_Data(int uuid, string pid)
    {
        Debug.Log("Test2");
        if (debug)
        {
            Debug.Log("=================> send Set Special Purchase Data");
        }

        StartCoroutine(WaitForSetSpecialPurchaseData(uuid, pid));
    }

    private IEnumerator WaitForSetSpecialPurchaseData(int uuid, string pid)
    {
        Debug.Log("Test3");
        // Index 16 sends the UUID and the product id.
        var data = new Data_SpecialPurchaseData();

        data.uuid = uuid;
        data.pid = pid;

        var form = new WWWForm();

        form.AddField("index", "16");
        form.AddField("data", JsonUtility.ToJson(data));


        var www = new WWW(mServerAddress_game, form);
        yield return www;

        Debug.Log("Test4");

        if (debug)
            Debug.Log("=================> receive Set Special Puarchase Data");

        // Only the reply's result code is checked.
        Get_Basic(www.text);
    }

    //----------------------------------------------------------------------------------------------------

    private void Get_VersionCheck(string data)
    {
        var parse = SimpleJSON.JSON.Parse(data);

        // A failed check returns before server_state is stored, so Global.pServerState keeps its
        // previous value.
        if (CheckErrorCode(parse))
            return;

        // server_state is stored before branching. Values 1 and 2 are only logged; any other
        // value, for example 0, leads to the client-version comparison against the reply's
        // "client" field.
        Global.pServerState.server_state = parse["server_state"].AsInt;

        if (parse["server_state"].AsInt == 1)
        {
            Debug.Log("Close Server!");
        }
        else if (parse["server_state"].AsInt == 2)
        {
            Debug.Log("Patch Server!");
        }
        else
        {
            Global.CheckClientVersion(parse["client"]);
        }
    }

    //----------------------------------------------------------------------------------------------------

    private void Get_Login(string data)
    {
        var parse = SimpleJSON.JSON.Parse(data);

        if (CheckErrorCode(parse))
            return;

        // The game address is written to Global.pServerState and to this instance before mIsLogin
        // is set, so requests released by WaitForLogin already have a destination.
        Global.pServerState.server_address = parse["server_address"];
        mServerAddress_game = parse["server_address"];

        // The UUID and ID from the reply overwrite the stored ones. DecodeUUID reads the same
        // "uuid" field again for Create_Account.
        Data.pData.SetUUID(DecodeUUID(parse));
        Data.pData.SetID(parse["id"]);

        // For is_new, the account is created on the game server and mIsLogin waits for that reply.
        // Otherwise mIsLogin is set now, before the game-login reply, so parked requests may be
        // sent while Login_Game is still in flight.
        if (parse["is_new"].AsBool)
            Create_Account(Data.pData.GetID(), DecodeUUID(parse));
        else
        {
            mIsLogin = true;
            Login_Game(Data.pData.GetUUID());
        }
    }

    private void Get_CheckLogin(string data)
    {
        var parse = SimpleJSON.JSON.Parse(data);
    }

    private void Get_IsAccount(string data)
    {
        var parse = SimpleJSON.JSON.Parse(data);

        // CheckErrorCode is not used here. NONE_ACCOUNT means no account; every other result
        // counts as an existing account and replaces mServerAddress_game with server_address.
        if (parse["result"].AsInt == (int)Network.ErrorCode.NONE_ACCOUNT)
        {
            mIsAccount = false;
        }
        else
        {
            mIsAccount = true;
            mServerAddress_game = parse["server_address"];
        }
    }

    private void Get_ChangeLogin(string data)
    {
        var parse = SimpleJSON.JSON.Parse(data);

        if (CheckErrorCode(parse))
            return;

        if (parse["result"].AsInt == (int)Network.ErrorCode.EXIGST_ACCOUNT)
        {
            Debug.Log("ChangeLogin Failed : Exigst Google Account");
            return;
        }

        // After the checks, the reply's UUID and the Get_GPGS_ID value become the stored identity.
        // LOGIN sends it only if mIsLogin is still false, because Login returns early otherwise.
        Data.pData.SetUUID(parse["uuid"].AsInt);
        Data.pData.SetID(Global.pTP_GPS.Get_GPGS_ID());

        Debug.Log("Change Login to (" + Data.pData.GetID() + ")");

        Global.pNetwork.LOGIN();
        Global.pNetwork.GET_SPECIAL_PURCHASE_DATA();

        // GameObject.Find only finds an active object with exactly this name, and GetComponent
        // must then find a PopupManager on it. LoginApply runs as a coroutine on this component,
        // not on the popup manager.
        PopupManager popupManager = GameObject.Find("PopupManager").GetComponent<PopupManager>();
        StartCoroutine(popupManager.LoginApply());
    }

    private void Get_GetUserData(string data)
    {
        var parse = SimpleJSON.JSON.Parse(data);

        // NONE_USER_DATA is handled before CheckErrorCode, so it is never ended as a generic
        // error; the local save is uploaded instead.
        if (parse["result"].AsInt == (int)Network.ErrorCode.NONE_USER_DATA)
        {
            SET_USER_DATA();
            return;
        }

        if (CheckErrorCode(parse))
            return;

        // The server save wins only when it is strictly newer. Server 5 with local 3 downloads and
        // reloads; 3 with 3, or 2 with 3, uploads through SET_USER_DATA. A newer version with
        // empty user_data changes nothing.
        if (parse["version"].AsInt > Data.pData.GetDataVersion())
        {
            var userData = parse["user_data"];

            if (userData != null && userData != string.Empty)
            {
                // The decrypted text replaces PlayerPrefs "PlayerData" and is written to disk
                // before Player_IO.Load and Data.LoadData run.
                PlayerPrefs.SetString("PlayerData",  Decrypt256(userData, "YOUR_32_BYTE_AES_KEY_PLACEHOLDER"));
                PlayerPrefs.Save();

                Assets.Scripts.Player_IO.Load();
                Data.LoadData();
            }
        }
        else
        {
            SET_USER_DATA();
        }
    }

    private void Get_GetShopData(string data)
    {
        // Data.ResetShopData runs before any list is filled. The four arrays below are then
        // appended to staminaShop, solutionShop, gemShop and specialShop, each in declared order.
        Data.ResetShopData();
        // Stamina entries pair mIncrease with mOriginalPrice: 5 for 50, 11 for 100, 24 for 200, 52
        // for 400 and 112 for 800. All have mIsStamina true and mIsIAP false.
        ShopItem[] staminaList =
        {
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Energy,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Energy",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       5,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  50,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      true,
                /*mIsSpecial*/      false,
                /*mPID*/            string.Empty
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Energy,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Energy",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       11,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  100,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      true,
                /*mIsSpecial*/      false,
                /*mPID*/            string.Empty
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Energy,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Energy",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       24,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  200,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      true,
                /*mIsSpecial*/      false,
                /*mPID*/            string.Empty
                ),

            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Energy,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Energy",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       52,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  400,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      true,
                /*mIsSpecial*/      false,
                /*mPID*/            string.Empty
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Energy,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Energy",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       112,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  800,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      true,
                /*mIsSpecial*/      false,
                /*mPID*/            string.Empty
            ) };

        // 솔루션
        ShopItem[] solutionList =
        {
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Solution,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_LVS",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       1,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  50,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     true,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            string.Empty
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Solution,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_LVS",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       6,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  250,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     true,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            string.Empty
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Solution,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_LVS",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       20,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  800,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     true,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            string.Empty
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Solution,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_LVS",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       31,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  1200,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     true,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            string.Empty
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Solution,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_LVS",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_Use_Gem",
                /*mIsSkip*/         false,
                /*mIncrease*/       50,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  1800,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     true,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            string.Empty
                ) };

        // Gem entries are the in-app purchase ones: mIsIAP is true, mOriginalPrice is 0, and
        // mIncrease is 200, 660, 1200, 2340 or 4200. Each has its own mPID.
        ShopItem[] gemList =
        {
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Gem,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Gem",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       200,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  0,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          true,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            "stellarfox_item_cash1"
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Gem,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Gem",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       660,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  0,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          true,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            "stellarfox_item_cash2"
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Gem,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Gem",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       1200,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  0,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          true,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            "stellarfox_item_cash3"
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Gem,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Gem",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       2340,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  0,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          true,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            "stellarfox_item_cash4"
             ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.Gem,
                /*mKey*/            "Test",
                /*mItemImgName*/    "Img_ShopList_Gem",
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       4200,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  0,
                /*mBonus*/          0,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          true,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            "stellarfox_item_cash5"
                )};

        // 특별 상품
        ShopItem[] specialList =
        {
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.SPECIAL_ITEM,
                /*mKey*/            "Test",
                /*mItemImgName*/    string.Empty,
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         true,
                /*mIncrease*/       0,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  6000,
                /*mBonus*/          3000,
                /*mSalePercent*/    40,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            "stellarfox_item_perfect_package_sale"
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.SPECIAL_ITEM,
                /*mKey*/            "Test",
                /*mItemImgName*/    string.Empty,
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         true,
                /*mIncrease*/       0,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  6000,
                /*mBonus*/          3000,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            "stellarfox_item_infinity_energy_1day"
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.SPECIAL_ITEM,
                /*mKey*/            "Test",
                /*mItemImgName*/    string.Empty,
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       0,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  6000,
                /*mBonus*/          3000,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      false,
                /*mPID*/            "stellarfox_donation_1"
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.SPECIAL_ITEM,
                /*mKey*/            "Test",
                /*mItemImgName*/    string.Empty,
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       0,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  6000,
                /*mBonus*/          3000,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      false,
                /*mPID*/            "stellarfox_donation_2"
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.SPECIAL_ITEM,
                /*mKey*/            "Test",
                /*mItemImgName*/    string.Empty,
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       0,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  6000,
                /*mBonus*/          3000,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      false,
                /*mPID*/            "stellarfox_donation_3"
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.SPECIAL_ITEM,
                /*mKey*/            "Test",
                /*mItemImgName*/    string.Empty,
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       0,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  6000,
                /*mBonus*/          3000,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            "stellarfox_item_perfect_package"
            ),
            new ShopItem(
                "KRW",
                /*mType*/           (int)Shop.SHOP_TYPE.SPECIAL_ITEM,
                /*mKey*/            "Test",
                /*mItemImgName*/    string.Empty,
                /*mSlatImgName*/    string.Empty,
                /*mCancelImgName*/  string.Empty,
                /*mButtonImgName*/  "Btn_ShopList_IAP",
                /*mIsSkip*/         false,
                /*mIncrease*/       0,
                /*mIncreaseBonus*/  0,
                /*mPrice*/          0,
                /*mOriginalPrice*/  6000,
                /*mBonus*/          3000,
                /*mSalePercent*/    0,
                /*mRadio*/          0,
                /*mIsIAP*/          false,
                /*mIsSolution*/     false,
                /*mIsStamina*/      false,
                /*mIsSpecial*/      true,
                /*mPID*/            "stellarfox_item_adremove"
            ) };

        // The special list holds seven entries, all with mIsIAP false, mOriginalPrice 6000 and
        // mBonus 3000. The first two have mIsSkip true, and the first has mSalePercent 40.
        // itemList is sized from specialList so its indexes match.
        Assets.Scripts.Item[] itemList = new Assets.Scripts.Item[specialList.Length];

        for (int i = 0; i < staminaList.Length; ++i)
            Data.staminaShop.Add(staminaList[i]);

        // Solution entries have mIncrease 1, 6, 20, 31 and 50 for mOriginalPrice 50, 250, 800,
        // 1200 and 1800, all flagged mIsSolution and mIsSpecial.
        for (int i = 0; i < solutionList.Length; ++i)
            Data.solutionShop.Add(solutionList[i]);

        for (int i = 0; i < gemList.Length; ++i)
            Data.gemShop.Add(gemList[i]);

        // Each special entry is added to Data.specialShop and also registered with
        // Data.pData.SIAddItems through an Item built from its pid.
        for (int i = 0; i < specialList.Length; ++i)
        {
            itemList[i] = new Assets.Scripts.Item(specialList[i].pid);

            Data.specialShop.Add(specialList[i]);
            Data.pData.SIAddItems(itemList[i]);
        }

        Debug.Log("ShopDataLoadComplete");
        // Set to true only after all four loops have finished.
        Global.isUpdateShop = true;
    }

    private void Get_GetSpecialPurchaseData(string data)
    {
        var parse = SimpleJSON.JSON.Parse(data);

        // GET_SHOP_DATA only starts a request here; its items are added on a later frame, after
        // the SIPurchaseSpcItem calls below have run. The shop is requested even when there are no
        // purchases.
        GET_SHOP_DATA();

        if (parse["result"].AsInt == (int)Network.ErrorCode.NONE_SPECIAL_PURCHASE_ITEM)
        {
            return;
        }

        // parse["pid"] is a JSON array, and each element is passed to SIPurchaseSpcItem in order.
        for (int i = 0; i < parse["pid"].Count; ++i)
            Data.pData.SIPurchaseSpcItem(parse["pid"][i]);
    }

    private void Get_ChangePlayerData(string data)
    {
        var parse = SimpleJSON.JSON.Parse(data);

        // SUCCESS_RESTORE_PLAYER bypasses the generic error check; any other non-success result
        // ends here.
        if (parse["result"].AsInt != (int)Network.ErrorCode.SUCCESS_RESTORE_PLAYER && CheckErrorCode(parse))
            return;

        Data.pData.SetID(Global.pTP_GPS.Get_GPGS_ID());
        Data.pData.SetUUID(parse["uuid"].AsInt);

        // On restore, Global.DataReset runs before the server save is decrypted into PlayerPrefs
        // and loaded by Player_IO.Load. Without a restore, the ID and UUID change but the local
        // save is kept.
        if (parse["result"].AsInt == (int)Network.ErrorCode.SUCCESS_RESTORE_PLAYER)
        {
            Global.DataReset();
            PlayerPrefs.SetString("PlayerData", Decrypt256(parse["user_data"], "YOUR_32_BYTE_AES_KEY_PLACEHOLDER"));
            PlayerPrefs.Save();

            Assets.Scripts.Player_IO.Load();
        }

		Time.timeScale = 1;

		// These calls go through Global.pNetwork rather than this instance, and LOGIN sends only
		// if that instance's mIsLogin is false.
		Global.pNetwork.LOGIN ();
		Global.pNetwork.GET_SPECIAL_PURCHASE_DATA ();

		PopupManager popupManager = GameObject.Find ("PopupManager").GetComponent<PopupManager> ();
		StartCoroutine (popupManager.LoginApply());
    }

    private void Get_Basic(string data)
    {
        // Used for replies whose only effect is their result code. A failure is logged by
        // CheckErrorCode when debug is on, and nothing else changes.
        var parse = SimpleJSON.JSON.Parse(data);

        if (CheckErrorCode(parse))
            return;
    }

    //----------------------------------------------------------------------------------------------------

    private bool CheckErrorCode(SimpleJSON.JSONNode data)
    {
        // Any result other than ERROR_NONE counts as a failure and returns true, which is why
        // callers return as soon as it is true. The raw result node is what gets logged.
        if (data["result"].AsInt != (int)Network.ErrorCode.ERROR_NONE)
        {
            if (debug)
                Debug.Log("Error Code : " + data["result"]);

            return true;
        }

        return false;
    }

    //----------------------------------------------------------------------------------------------------

    private int DecodeUUID(SimpleJSON.JSONNode data)
    {
        // Reads the "uuid" field as an int; Get_Login calls it twice on the same reply and gets
        // the same value both times.
        return data["uuid"].AsInt;
    }

    //----------------------------------------------------------------------------------------------------

    private string AESEncrypt256(string Input, string key)
    {
        // Rijndael with a 128-bit block is AES. With KeySize 256, the UTF-8 bytes of key must be
        // exactly 32, or assigning Key throws.
        System.Security.Cryptography.RijndaelManaged RijndaelCipher = new System.Security.Cryptography.RijndaelManaged();
        RijndaelCipher.KeySize = 256;
        RijndaelCipher.BlockSize = 128;
        RijndaelCipher.Mode = System.Security.Cryptography.CipherMode.CBC;
        // Zero padding fills the last block with 0 bytes. For example, a 20-byte UTF-8 input
        // becomes 32 bytes of ciphertext and 44 base64 characters. Decrypt256 strips the zeros
        // with TrimEnd, so any text that itself ends in '\0' loses those characters.
        RijndaelCipher.Padding = System.Security.Cryptography.PaddingMode.Zeros;

        RijndaelCipher.Key = System.Text.Encoding.UTF8.GetBytes(key);
        // The IV is a new 16-byte array matching the block size. Decrypt256 builds the same one,
        // and every cipher setting must match between the two methods or decryption yields garbage
        // or throws.
        RijndaelCipher.IV = new byte[16];

        System.Security.Cryptography.ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(RijndaelCipher.Key, RijndaelCipher.IV);
        byte[] Encrypted = null;

        using (System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream())
        {
            // Disposing the CryptoStream at the end of this block writes the final padded block
            // into msEncrypt. ToArray is read afterwards, and MemoryStream.ToArray still works
            // once the stream is closed.
            using (System.Security.Cryptography.CryptoStream csEncrypt = new System.Security.Cryptography.CryptoStream(msEncrypt, Encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(Input);

                csEncrypt.Write(data, 0, data.Length);
            }

            Encrypted = msEncrypt.ToArray();
        }

        string base64 = System.Convert.ToBase64String(Encrypted);

        return base64;
    }

    /// <summary>
    /// Reverses AESEncrypt256: it base64-decodes Input, decrypts with the same key, block size,
    /// mode, IV and padding, and decodes the bytes as UTF-8.
    /// </summary>
    private string Decrypt256(string Input, string key)
    {
        System.Security.Cryptography.RijndaelManaged RijndaelCipher = new System.Security.Cryptography.RijndaelManaged();

        RijndaelCipher.KeySize = 256;
        RijndaelCipher.BlockSize = 128;
        RijndaelCipher.Mode = System.Security.Cryptography.CipherMode.CBC;
        RijndaelCipher.Padding = System.Security.Cryptography.PaddingMode.Zeros;

        RijndaelCipher.Key = System.Text.Encoding.UTF8.GetBytes(key);
        RijndaelCipher.IV = new byte[16];

        System.Security.Cryptography.ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor();
        byte[] Decrypted = null;

        using (System.IO.MemoryStream msDecrypt = new System.IO.MemoryStream())
        {
            using (System.Security.Cryptography.CryptoStream csDecrypt = new System.Security.Cryptography.CryptoStream(msDecrypt, Decryptor, System.Security.Cryptography.CryptoStreamMode.Write))
            {
                // Convert.FromBase64String throws FormatException on text that is not valid base64
                // and ArgumentNullException on null, so a malformed user_data field throws here.
                byte[] data = System.Convert.FromBase64String(Input);

                csDecrypt.Write(data, 0, data.Length);
            }

            Decrypted = msDecrypt.ToArray();
        }

        // TrimEnd('\0') removes the zero padding. Zero padding adds no length marker, so trailing
        // zero bytes are the only boundary between the text and the padding.
        return System.Text.Encoding.UTF8.GetString(Decrypted).TrimEnd('\0');
    }
}
