// Stand-in for Unity's AOT attribute (AOT): a plain stand-in that marks a static method as a
// callback native code may call; on .NET it has no effect.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
