// Stand-in for the game's server (the `url` setting that LocalInfo posts its requests to), on 127.0.0.1 only.
// Start: dotnet run --project stubs/GameServer -- <port> <data folder>      then set LocalInfo.url to http://127.0.0.1:<port>/
// The game posts form field JB = {"getCasa":{...},"getMueblesInv":{...},...} (LocalInfo.crearPeticion): one key per petition.
// The first petition that reads data names the request type (the `accion` that callWebService hands the answer to):
// the server answers <data>/<Type>.json, or {"end":"KO","error":"no data for <Type>"} when the file is missing.
// A request of saves only is type "guardado": <data>/guardado.json if present, else {"end":"OK"}.
// A request with a petition it does not know: {"end":"KO","error":"unknown request ..."}.
// It is also the download server (LocalInfo.url_download_server): a request without JB for a path gets the file
// <data>/<path>, or 404 when it is missing.
// Multiplayer (Conexion's line protocol over TCP, see the top of Conexion.cs), one room, when a third argument <port> is
// given (then set LocalInfo.url_game_server = 127.0.0.1, port_game_server = <port>). Its players: the clients that joined,
// then the rivals of <data>/Room.json {"cup":1,"race":0,"players":[{"id","name","level","country","skin","trail","points",
// "x","y"}],"games":[...]}. /LOGIN -> /LOGIN#OK after 0.3 s; /MULTIPLAYER#OPEN|VIP, /CREATE, /JOIN -> /TYPE#.. and the players
// (/PLAYERS#n, /PLAYER#num#...) to the whole room, after 0.3 s; /PARTIDA -> the players and /PARTIDA; /RANKING -> the players;
// /PREPARED#START -> /START#cup#race and each rival's /POS from its x,y; /PREPARED#RACE -> /GO; /POS, /POWERUP, /GOAL
// relayed to the other clients with the sender's num; /FRIEND -> /FRIEND#{"games":...}; /SALIR#GAME leaves the room.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;

public static class GameServer
{
    static readonly Dictionary<string, string> readers = new Dictionary<string, string>
    {
        ["getUser"] = "User", ["getUserCupRecords"] = "User",
        ["getCasa"] = "Casa", ["getMueblesInv"] = "Casa", ["getMueblesPos"] = "Casa",
        ["getMueblesDB"] = "Muebles", ["getParedesCasa"] = "Muebles", ["getCategorias"] = "Muebles", ["getMueblesShop"] = "Muebles",
        ["getCasaVecino"] = "Vecinos", ["getMueblesPosVecino"] = "Vecinos", ["getNumVisitasAmigos"] = "Vecinos",
        ["getRankingGlobal"] = "Ranking", ["getRankingFriends"] = "Ranking",
        ["getDailyScore"] = "DailyScore",
        ["aplicarChetoNew"] = "aplicarCheto",
        ["getAmigos"] = "amigos", ["getRegalos"] = "amigos", ["getPetRegalos"] = "amigos",
        ["getCustoms"] = "Custom",
        ["getExtraCups"] = "ExtraCups",
        ["getPhotoFrames"] = "PhotoFrames",
        ["getImgAtlas"] = "Atlas",
    };

    // Petitions that only write or log ("" is the filler key that the game's hand-built petitions leave behind).
    static readonly HashSet<string> saves = new HashSet<string>
    {
        "modUser", "setUserCupRecords", "setUserRaceRecords", "infinite_records", "setMueblesInv", "setMueblesPos",
        "setCasa", "setDailyScore", "setAmigosFB", "getBeeOfTheWeek", "addSession", "checkTimeIntegrity", "UserBeeCoins",
        "addTransaccion", "transaccionRegalos", "cerrarTransacciones", "",
    };

    static int Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: GameServer <port> <data folder> [<multiplayer port>]");
            return 2;
        }
        if (args.Length > 2 && int.TryParse(args[2], out int multiplayerPort)) StartMultiplayer(multiplayerPort, args[1]);
        Start(port, args[1]).Join();
        return 0;
    }

    // Serves on a background thread until the process ends; tests start it in their own process.
    public static System.Threading.Thread Start(int port, string dataFolder)
    {
        string data = Path.GetFullPath(dataFolder);
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"GameServer on http://127.0.0.1:{port}/ serving {data}");
        var thread = new System.Threading.Thread(() => Serve(listener, data)) { IsBackground = true };
        thread.Start();
        return thread;
    }

    static void Serve(HttpListener listener, string data)
    {
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string answer, request = ReadField(context.Request, "JB"), path = context.Request.Url.AbsolutePath.TrimStart('/');
            if (request == null && path != "")
            {
                Download(context, Path.Combine(data, Uri.UnescapeDataString(path)));
                continue;
            }
            try { answer = Answer(request, data); }
            catch (Exception e) { answer = Ko(e.Message); Console.WriteLine("JB error: " + e.Message); }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    static void Download(HttpListenerContext context, string file)
    {
        Console.WriteLine("download " + file + (File.Exists(file) ? "" : " -> 404"));
        byte[] bytes = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
        context.Response.StatusCode = File.Exists(file) ? 200 : 404;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static string Answer(string request, string data)
    {
        if (request == null) return Ko("no JB field");
        List<string> keys = TopLevelKeys(request);
        if (keys.Count == 0) { Log(keys, "unknown"); return Ko("empty request"); }
        string type = null;
        foreach (string key in keys)
        {
            if (readers.TryGetValue(key, out string t)) type = type ?? t;
            else if (!saves.Contains(key)) { Log(keys, "unknown"); return Ko("unknown request " + key); }
        }
        type = type ?? "guardado";
        string file = Path.Combine(data, type + ".json");
        Log(keys, File.Exists(file) ? file : type);
        if (File.Exists(file)) return File.ReadAllText(file);
        return type == "guardado" ? "{\"end\":\"OK\"}" : Ko("no data for " + type);
    }

    // The petition names: the keys of the top-level object, read up to the first malformed token.
    static List<string> TopLevelKeys(string json)
    {
        var keys = new List<string>();
        var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(json), new JsonReaderOptions { AllowTrailingCommas = true });
        try
        {
            while (reader.Read())
                if (reader.TokenType == JsonTokenType.PropertyName && reader.CurrentDepth == 1) keys.Add(reader.GetString());
        }
        catch (JsonException) { }
        return keys;
    }

    static string ReadField(HttpListenerRequest request, string name)
    {
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        foreach (string pair in body.Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0 && WebUtility.UrlDecode(pair.Substring(0, eq)) == name) return WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return request.QueryString[name];
    }

    static string Ko(string error) => "{\"end\":\"KO\",\"error\":" + JsonSerializer.Serialize(error) + "}";

    static void Log(List<string> keys, string answer) => Console.WriteLine("JB [" + string.Join(",", keys) + "] -> " + answer);

    class Client { public StreamWriter Out; public string[] Login; }

    // Serves the multiplayer room on background threads; returns the lines that the clients sent, as they come.
    public static List<string> StartMultiplayer(int port, string dataFolder)
    {
        string data = Path.GetFullPath(dataFolder);
        var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"Multiplayer server on 127.0.0.1:{port} serving {data}");
        var heard = new List<string>();
        var room = new List<Client>();
        new System.Threading.Thread(() =>
        {
            while (true)
            {
                var tcp = listener.AcceptTcpClient();
                new System.Threading.Thread(() => Talk(tcp, data, room, heard)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
        return heard;
    }

    static void Talk(System.Net.Sockets.TcpClient tcp, string data, List<Client> room, List<string> heard)
    {
        var me = new Client { Out = new StreamWriter(tcp.GetStream()) { NewLine = "\n", AutoFlush = true } };
        var reader = new StreamReader(tcp.GetStream());
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null && line != "/EXIT")
            {
                Console.WriteLine("multiplayer <- " + line);
                lock (heard) heard.Add(line);
                string[] m = line.Split('#');
                JsonElement json = File.Exists(Path.Combine(data, "Room.json")) ? JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "Room.json"))).RootElement : JsonDocument.Parse("{}").RootElement;
                // A login or a room takes a moment, as over the network (the client shows its "connecting" menu meanwhile).
                if (m[0] == "/LOGIN" || m[0] == "/MULTIPLAYER" || m[0] == "/CREATE" || m[0] == "/JOIN") System.Threading.Thread.Sleep(300);
                lock (room)
                    switch (m[0])
                    {
                        case "/LOGIN": me.Login = m; Send(me, "/LOGIN#OK"); break;
                        case "/MULTIPLAYER": case "/CREATE": case "/JOIN":
                            if (!room.Contains(me)) room.Add(me);
                            Send(me, "/TYPE#" + (m[0] == "/MULTIPLAYER" ? m[1] : "FRIENDS"));
                            foreach (Client c in room) Players(c, room, json);
                            break;
                        case "/PARTIDA": Players(me, room, json); Send(me, "/PARTIDA"); break;
                        case "/RANKING": Players(me, room, json); break;
                        case "/PREPARED" when m[1] == "START":
                            Send(me, "/START#" + Field(json, "cup", "1") + "#" + Field(json, "race", "0"));
                            int num = room.Count;
                            foreach (JsonElement r in Rivals(json)) Send(me, $"/POS#{num++}#{Field(r, "x", "0")}#{Field(r, "y", "0")}#0#0#1#0");
                            break;
                        case "/PREPARED": Send(me, "/GO"); break;
                        case "/POS": case "/POWERUP": case "/GOAL":
                            foreach (Client c in room) if (c != me) Send(c, m[0] + "#" + room.IndexOf(me) + line.Substring(m[0].Length));
                            break;
                        case "/FRIEND": Send(me, "/FRIEND#{\"games\":" + (json.TryGetProperty("games", out JsonElement g) ? g.GetRawText() : "[]") + "}"); break;
                        case "/SALIR" when m[1] == "GAME": room.Remove(me); foreach (Client c in room) Players(c, room, json); break;
                    }
            }
        }
        catch (Exception e) { Console.WriteLine("multiplayer: " + e.Message); }
        lock (room) room.Remove(me);
        tcp.Close();
    }

    static void Players(Client to, List<Client> room, JsonElement json)
    {
        var rivals = new List<JsonElement>(Rivals(json));
        Send(to, "/PLAYERS#" + (room.Count + rivals.Count));
        for (int i = 0; i < room.Count; i++) Send(to, "/PLAYER#" + i + "#" + string.Join("#", room[i].Login, 1, 7));
        for (int i = 0; i < rivals.Count; i++)
            Send(to, "/PLAYER#" + (room.Count + i) + "#" + string.Join("#", new[] { "id", "name", "level", "country", "skin", "trail", "points" }.Select(k => Field(rivals[i], k, "0"))));
    }

    static IEnumerable<JsonElement> Rivals(JsonElement json) =>
        json.TryGetProperty("players", out JsonElement p) ? p.EnumerateArray() : Enumerable.Empty<JsonElement>();

    static string Field(JsonElement e, string name, string empty) =>
        !e.TryGetProperty(name, out JsonElement v) ? empty : v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();

    static void Send(Client to, string line) { try { to.Out.WriteLine(line); } catch (IOException) { } }
}
