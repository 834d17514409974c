// Stand-in for the game's own servers (CustomNetwork's cert server and game server), which WWW hands a
// posted form to in process: "index" picks the request, "data" holds its JSON; the reply is JSON with a
// "result" code (Network.ErrorCode: 0 none, 1 no account, 2 account exists, 3 no user data, 4 no special
// purchase, 5 player restored). Accounts (device or Google id -> uuid), user data and the special
// purchases the game reports are kept per uuid in <data folder>/game_server.json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

public static class GameServerStandIn
{
    // The game server's address, given to the client in the login reply.
    public const string GameAddress = "http://game-server.example/index.php";

    static string FilePath { get { return Path.Combine(Application.persistentDataPath, "game_server.json"); } }

    public static string Post(string url, Dictionary<string, string> fields)
    {
        JsonObject db = File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)).AsObject()
            : new JsonObject { ["next_uuid"] = 1, ["accounts"] = new JsonObject(), ["users"] = new JsonObject() };
        JsonObject accounts = db["accounts"].AsObject(), users = db["users"].AsObject();
        fields.TryGetValue("data", out string text);
        JsonNode data = text != null && text.StartsWith("{") ? JsonNode.Parse(text) : new JsonObject();
        JsonObject reply = new JsonObject { ["result"] = 0 };

        string id = (string)data["id"], googleId = (string)data["google_id"];
        int uuid = data["uuid"] != null ? (int)data["uuid"] : 0;
        JsonObject user = users[uuid.ToString()] as JsonObject;

        // the uuid of an id, made on first sight
        int Account(string key)
        {
            if (accounts[key] == null)
            {
                accounts[key] = (int)db["next_uuid"];
                db["next_uuid"] = (int)db["next_uuid"] + 1;
            }
            return (int)accounts[key];
        }

        // the record of uuid, made when missing
        JsonObject User()
        {
            if (!(users[uuid.ToString()] is JsonObject record)) users[uuid.ToString()] = record = new JsonObject { ["pid"] = new JsonArray() };
            return record;
        }

        switch ((url == GameAddress ? "game " : "cert ") + fields["index"])
        {
            case "cert 1":      // version check: open, and the current client is the required one
                reply["server_state"] = 0;
                reply["client"] = Application.version;
                break;
            case "cert 2":      // login: the account of this id, made on first sight
                uuid = Account(id);
                reply["server_address"] = GameAddress;
                reply["uuid"] = uuid;
                reply["id"] = id;
                reply["is_new"] = users[uuid.ToString()] == null;
                break;
            case "cert 3":      // change login: the Google id now signs in to this uuid
                if (accounts[googleId] != null && (int)accounts[googleId] != uuid)
                    reply["result"] = 2;
                else
                {
                    accounts[googleId] = uuid;
                    reply["uuid"] = uuid;
                }
                break;
            case "cert 4":      // is there an account for this (Google) id
                if (id == null || accounts[id] == null)
                    reply["result"] = 1;
                else
                    reply["server_address"] = GameAddress;
                break;
            case "cert 5":      // check login
                break;
            case "game 2":      // game login
                break;
            case "game 3":      // create account
                User()["id"] = id;
                break;
            case "game 10":     // get user data
                if (user == null || user["user_data"] == null)
                    reply["result"] = 3;
                else
                {
                    reply["version"] = user["version"].DeepClone();
                    reply["user_data"] = user["user_data"].DeepClone();
                }
                break;
            case "game 11":     // set user data
                user = User();
                user["version"] = data["version"].DeepClone();
                user["user_data"] = data["user_data"].DeepClone();
                break;
            case "game 12":     // shop data: the catalogue is in the client
                break;
            case "game 15":     // special purchases of this uuid
                if (user == null || user["pid"].AsArray().Count == 0)
                    reply["result"] = 4;
                else
                    reply["pid"] = user["pid"].DeepClone();
                break;
            case "game 16":     // record a special purchase
                user = User();
                string pid = (string)data["pid"];
                JsonArray pids = user["pid"].AsArray();
                if (!pids.Any(p => (string)p == pid)) pids.Add(pid);
                break;
            case "game 17":     // change player data: link the Google id to a player
                if ((bool)data["setting"])
                {
                    // keep the Google account's player, and restore its data when there is some
                    uuid = Account(googleId);
                    user = users[uuid.ToString()] as JsonObject;
                    if (user != null && user["user_data"] != null)
                    {
                        reply["result"] = 5;
                        reply["user_data"] = user["user_data"].DeepClone();
                    }
                }
                else
                {
                    // the Google id takes this device's player and its data
                    accounts[googleId] = uuid;
                    user = User();
                    user["version"] = data["version"].DeepClone();
                    user["user_data"] = data["user_data"].DeepClone();
                }
                reply["uuid"] = uuid;
                break;
        }

        File.WriteAllText(FilePath, db.ToJsonString());
        return reply.ToJsonString();
    }
}
