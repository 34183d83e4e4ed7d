// Stand-in for the game's server (the `url` setting that LocalInfo posts its requests to), on 127.0.0.1 only.
// Start: dotnet run --project stubs/GameServer -- <port> <data folder>      then set LocalInfo.url to http://127.0.0.1:<port>/
// The game posts form field JB = {"getCasa":{...},"getMueblesInv":{...},...} (LocalInfo.crearPeticion): one key per petition.
// The first petition that reads data names the request type (the `accion` that callWebService hands the answer to):
// the server answers <data>/<Type>.json, or {"end":"KO","error":"no data for <Type>"} when the file is missing.
// A request of saves only is type "guardado": <data>/guardado.json if present, else {"end":"OK"}.
// A request with a petition it does not know: {"end":"KO","error":"unknown request ..."}.
using System;
using System.Collections.Generic;
using System.IO;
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
            Console.Error.WriteLine("usage: GameServer <port> <data folder>");
            return 2;
        }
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
            string answer;
            try { answer = Answer(ReadField(context.Request, "JB"), data); }
            catch (Exception e) { answer = Ko(e.Message); }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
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
}
