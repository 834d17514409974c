/*
 * Reply codes of the game's server ("result"; 0 when absent) and what it said about itself.
 */
public class Network
{
    public enum ErrorCode
    {
        ERROR_NONE = 0,
        NONE_ACCOUNT = 1,
        EXIGST_ACCOUNT = 2,
        NONE_USER_DATA = 3,
        NONE_SPECIAL_PURCHASE_ITEM = 4,
        SUCCESS_RESTORE_PLAYER = 5
    }
}

// Global.pServerState
public class ServerState
{
    public int server_state;        // 1 closed, 2 patching
    public string server_address;
}
