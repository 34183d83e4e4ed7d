// Stand-in for JsonFx.Json (JsonFx JSON library): the game imports the namespace (Assets/LocalInfo.cs) but calls none of its members.
namespace JsonFx.Json
{
    public class JsonReader
    {
    }
}
