// Stand-in for JsonFx.Json (JsonFx JSON library): the game imports the namespace (LocalInfo.LoadHome.cs) but calls none of its members.
namespace JsonFx.Json
{
    public class JsonReader
    {
    }
}
