/*
 * Marks a property or field, at most one per member, with a string key and a permillage flag that
 * defaults to false.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class ConstantAttribute : Attribute
{
    public ConstantAttribute(string key)
    {
        this.key = key;
        permillage = false;
    }

    public ConstantAttribute(string key, bool permillage)
    {
        this.key = key;
        this.permillage = permillage;
    }

    public string key { get; set; }

    public bool permillage { get; set; }
}
