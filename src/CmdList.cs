/*
 * Keeps an Inspector-filled list of command entries and looks one up by the Name of its condition,
 * not by ApplyName, returning the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdList : MonoBehaviour {

    public enum eCMDTYPE
    {
        CMD_TYPE_1,
        CMD_TYPE_2,
        CMD_TYPE_3,
        CMD_TYPE_4,
        CMD_TYPE_5,
        CMD_TYPE_6,
        CMD_TYPE_7,
        CMD_TYPE_8,
    }

    [System.Serializable]

    public class CmdData
    {
        public string ApplyName;
        public ChrParam.CommandCondition param;
    }

    public List<CmdData> mList = new List<CmdData>();

    public ChrParam.CommandCondition getCmdParam(string key)
    {
        foreach( CmdData data in mList)
        {
            if (data.param.Name == key)
                return data.param;
        }

        return null;
    }

    /// <summary>
    /// Appends each entry to list without clearing it, so both lists then share the same CmdData
    /// objects.
    /// </summary>
    public void setCmd(ref List<CmdData> list)
    {
        foreach (CmdData data in mList)
        {
            list.Add(data);
        }
    }

}
