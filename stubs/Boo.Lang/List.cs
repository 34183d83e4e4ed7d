// Stand-in for the Boo runtime (Boo.Lang): Boo's untyped list (a growable list of objects).
namespace Boo.Lang
{
    public class List : System.Collections.Generic.List<object>
    {
    }
}
