/*
 * Holds an Inspector-filled list of command entries and returns them filtered by whether their
 * condition needs gauge; the Unity lifecycle methods are empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmdParamDataList : MonoBehaviour
{

    public List<CmdList.CmdData> mList = new List<CmdList.CmdData>();

    void OnDestroy () {
	
	}

    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Each entry is added at most once because the three tests exclude each other. With NeedGauge
    /// values 0, 30 and -5: isGauge true gives [30]; adding andNomal gives [0, 30] in list order;
    /// isGauge false gives [0] and ignores andNomal; -5 is never returned.
    /// </summary>
    public CmdList.CmdData[] GetCmdData(bool isGauge, bool andNomal = false)
    {
        List<CmdList.CmdData> cmdList = new List<CmdList.CmdData> ();
        for (int i = 0; i < mList.Count; i++)
        {
            CmdList.CmdData cmdData = mList[i];

            //ゲージ消費コマンドのリストを欲しい時にゲージ技のみを返す
            if(isGauge && cmdData.param.NeedGauge > 0)
            {
                cmdList.Add(cmdData);
            }

            //ゲージ消費コマンドのリストを欲しくない時に通常技のみを返す
            if(!isGauge && cmdData.param.NeedGauge == 0)
            {
                cmdList.Add(cmdData);
            }

            //必殺技取得かつ基本技も取得したい場合
            if (isGauge && andNomal && cmdData.param.NeedGauge == 0)
            {
                cmdList.Add(cmdData);
            }
        }

        return cmdList.ToArray();
    }

}
