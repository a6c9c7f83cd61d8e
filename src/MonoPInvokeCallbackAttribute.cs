/*
 * Attribute carrying a type argument that the constructor discards; it stores nothing.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
