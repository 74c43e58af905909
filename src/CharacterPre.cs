/*
 * Updates the CPU database and per-character presentation each frame while ActionSystem is loaded
 * and unpaused; the database is reset on start and on destroy.
 */
using UnityEngine;

public class CharacterPre : MonoBehaviour
{
    void Awake()
    {
    }
    void Start()
    {
        CPUSystem.DataBaseReset();
    }
    void Update ()
    {
        if (!App.LocalSystem<ActionSystem>.isInstance()) {
            return;
        }
        if (!ActionSystem.Instance.bLoadSetup) {
            return;
        }
        if (PauseBase.GetPause() || PadCore.GetSyncPause()) {
            return;
        }

        CPUSystem.DataBaseUpdate();

        for (int i = 0; i < CharacterSystem.Instance.ChrCtrlList().Count; i++) {
            CharacterCore chrCore = CharacterSystem.Instance.ChrCtrlList()[i];
            if (chrCore == null) {
                continue;
            }
            // Characters that have not finished setup are skipped.
            if (!chrCore.mbSetUpEnd) {
                continue;
            }

            //演出系
            chrCore.updateStunCharge();
            chrCore.updateChrMessage();
        }
    }
    void OnDestroy()
    {
        CPUSystem.DataBaseReset();
    }
}
