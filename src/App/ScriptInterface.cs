/*
 * Turns a script name into a file name plus mode, then builds a script module from that file name
 * with a null second argument.
 */
using System;
using MiniJSON;
using Zenlavan;

namespace App
{
    public class ScriptInterface : ScriptInterfaceBase
    {
        protected override ScriptInfo getScriptInfo(string name)
        {
            // The split happens only at the first underscore, so "abc_def_ghi" gives file "abc"
            // and mode "def_ghi". A name with no underscore gets mode "main".
            var names = name.Split(new char[] { '_' }, 2);
            var mode = names.Length == 2 ? names[1] : "main";
            return new ScriptInfo(names[0], mode);
        }

        protected override ScriptModule createScriptModule(ScriptInfo scriptInfo)
        {
            return new ScriptModule(scriptInfo.Filename, null);
        }
    }
}
