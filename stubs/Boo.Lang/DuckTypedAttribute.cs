// Stand-in for the Boo runtime (Boo.Lang): marks a member whose result is late-bound (duck typed) in Boo/UnityScript.
using System;

namespace Boo.Lang
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class DuckTypedAttribute : Attribute
    {
    }
}
