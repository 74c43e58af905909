/*
 * Declares attributes with no logic of their own, each kept out of SLua's Lua binding through
 * DoNotToLua.
 */
using System;
using SLua;
using UnityEngine;

namespace Zenlavan
{
    [DoNotToLua()]
    public sealed class DisableAttribute : PropertyAttribute
    {
    }

    [DoNotToLua()]
    public sealed class PlayDisableAttribute : PropertyAttribute
    {
    }

    [DoNotToLua()]
    public sealed class StopDisableAttribute : PropertyAttribute
    {
    }

    /// <summary>
    /// AllowMultiple lets one field carry several toggle buttons, told apart by Name, which is
    /// empty when no name is given.
    /// </summary>
    [DoNotToLua()]
    [AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public sealed class ToggleButtonAttribute : PropertyAttribute
    {
        public string Name { get; private set; }

        public ToggleButtonAttribute()
        {
            this.Name = string.Empty;
        }

        public ToggleButtonAttribute(string name)
        {
            this.Name = name;
        }
    }
}
