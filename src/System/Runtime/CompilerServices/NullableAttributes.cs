/*
 * Declares three sealed attribute classes, each of which only stores its constructor argument in a
 * public readonly field: a byte array of nullable flags, one context flag byte, and an int
 * version. Their AttributeUsage sets where each may be applied, and none allows repeats or
 * inheritance.
 */
namespace System.Runtime.CompilerServices;

using System;

[AttributeUsage(AttributeTargets.Class
                | AttributeTargets.Property
                | AttributeTargets.Field
                | AttributeTargets.Event
                | AttributeTargets.Parameter
                | AttributeTargets.ReturnValue
                | AttributeTargets.GenericParameter,
                AllowMultiple = false,
                Inherited = false)]
sealed class NullableAttribute : Attribute
{
    public readonly byte[] NullableFlags;

    /// <summary>
    /// A single byte is wrapped in a one-element array, so NullableFlags is an array with either
    /// constructor.
    /// </summary>
    public NullableAttribute(byte i)
    {
        this.NullableFlags = new[] {i};
    }

    public NullableAttribute(byte[] i)
    {
        this.NullableFlags = i;
    }
}

[AttributeUsage(AttributeTargets.Class
                | AttributeTargets.Struct
                | AttributeTargets.Method
                | AttributeTargets.Interface
                | AttributeTargets.Delegate,
                AllowMultiple = false,
                Inherited = false)]
sealed class NullableContextAttribute : Attribute
{
    public readonly byte Flag;

    public NullableContextAttribute(byte i)
    {
        this.Flag = i;
    }
}

/// <summary>
/// Unlike the other two, this attribute can be applied only to a module.
/// </summary>
[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
sealed class RefSafetyRulesAttribute : Attribute
{
    public readonly int Version;

    public RefSafetyRulesAttribute(int i)
    {
        this.Version = i;
    }
}
