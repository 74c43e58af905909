/*
 * Post-processes all characters in LateUpdate, after every Update. It keeps a list of active
 * characters, resolves attack collisions and reserved effect hits, pushes overlapping bodies
 * apart, runs wall checks, then updates combos, throws, gauges and animation post-steps. Body
 * pushing flows through shared state: PushCalculate adds PushWork entries for each overlapping
 * pair, and CalculatePushResult keeps the largest push per team in each PushList.
 * CalculatePushWall redistributes pushes around wall-marked ones using WallRate, and the chosen
 * pushes are summed into PushNormal and applied to positions. Nothing is set up in Awake; team
 * lists are fetched lazily once ActionSystem is loaded.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// キャラ同士の後処理Component(Awakeではセットアップしない)
/// </summary>
public class CharacterPost : MonoBehaviour
{
    /// <summary>
    /// One chosen push of a character against one team. chr is the pushed character and data the
    /// PushWork entry with the greatest length. wall is set when that entry's rate magnitude is at
    /// least 1 or when CalculatePushWall marks it. check records that the wall pass has already
    /// propagated from it.
    /// </summary>
    [System.Serializable]
    public class PushResult
    {
        public CharacterCore chr;
        public CharacterCore.PushWork data;
        public float length;
        public bool wall;
        public bool check;

        public PushResult()
        {
            this.Init();
        }

        /// <summary>
        /// Copies a result for storage but clears check, so every stored result starts unvisited by
        /// CalculatePushWall. CalculatePushResult depends on this copy because it reuses one
        /// scratch result for every lookup.
        /// </summary>
        public PushResult(PushResult src)
        {
            chr = src.chr;
            data = src.data;
            length = src.length;
            wall = src.wall;
            check = false;
        }

        public void Init()
        {
            chr = null;
            data = null;
            length = 0f;
            wall = false;
            check = false;
        }
    }

    /// <summary>
    /// Holds one character's chosen push results for the current frame. check marks the character
    /// as settled in CalculatePushWall; it is cleared each frame, and also when another character's
    /// propagation reopens it.
    /// </summary>
    [System.Serializable]
    public class PushList
    {
        public CharacterCore Chara;
        private bool check;
        public List<PushResult> Result = new List<PushResult>();

        public PushList(CharacterCore chr)
        {
            Chara = chr;
        }

        public void setCheck()
        {
            check = true;
        }

        public void clearCheck()
        {
            check = false;
        }

        public bool isCheck()
        {
            return this.check;
        }

        /// <summary>
        /// Finds the result whose PushWork is chk. CalculatePushWall passes the linked entry of
        /// another character's push here to locate the matching result on this side; null means
        /// this character did not choose that push.
        /// </summary>
        public PushResult GetResult(CharacterCore.PushWork chk)
        {
            for (int i = 0; i < Result.Count; i++)
            {
                PushResult ret = Result[i];
                if (ret.data == chk)
                {
                    return ret;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Active characters taking part in pushing, rebuilt in LateUpdate. ReserveCharacterList holds
    /// inactive members of the four player teams, which only receive UpdateReserve.
    /// </summary>
    public List<PushList> CharacterList = new List<PushList>();
    public List<CharacterCore> ReserveCharacterList = new List<CharacterCore>();
    /// <summary>
    /// Number of character pairs that produced at least one overlap in the current HitBodyCheck.
    /// </summary>
    public int mTotalPushCnt;

    public List<CharacterCore> MemberList1P;
    public List<CharacterCore> MemberList2P;
    public List<CharacterCore> MemberList3P;
    public List<CharacterCore> MemberList4P;
    public List<CharacterCore> MemberListTa;

    private bool mbHitWall = false;

    /// <summary>
    /// Member ids last seen for the 1P and 2P teams; a difference from ActionSystem's current ids
    /// forces the character lists to be rebuilt.
    /// </summary>
    public int mTeam1PCurrentMemberID = -1;
    public int mTeam2PCurrentMemberID = -1;
    public int CurrentCharacterNo = -1;

    /// <summary>
    /// Factor used by CalculatePushWall: the partner's rate is multiplied by WallRate and the own
    /// rate by 2 - WallRate. With 1.75, rates 0.5 and -0.5 become 0.125 and -0.875. Values above 2
    /// make the own factor negative.
    /// </summary>
    public float WallRate = 1.75f;
    Vector3 mCenter = Vector3.zero;

    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Order matters here. Attack collisions and reserved effect hits are resolved before bodies
    /// are pushed apart. Wall checks then run on the pushed positions, and per-character combo,
    /// throw and gauge updates come last.
    /// </summary>
    void LateUpdate()
    {
        if (!App.LocalSystem<ActionSystem>.isInstance())
        {
            return;
        }
        if (!ActionSystem.Instance.bLoadSetup)
        {
            return;
        }
        if (PauseBase.GetPause() || PadCore.GetSyncPause())
        {
            return;
        }

        // Team lists are fetched once and cached; if any is still unavailable the whole frame is
        // skipped and the fetch is retried next frame.
        if (MemberList1P == null)
        {
            MemberList1P = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam._ALFA);
        }
        if (MemberList2P == null)
        {
            MemberList2P = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam._BRAVO);
        }
        if (MemberList3P == null)
        {
            MemberList3P = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam._CHARLIE);
        }
        if (MemberList4P == null)
        {
            MemberList4P = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam._DELTA);
        }
        if (MemberListTa == null)
        {
            MemberListTa = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam.NUM);
        }

        if (MemberList1P == null ||
            MemberList2P == null ||
            MemberList3P == null ||
            MemberList4P == null ||
            MemberListTa == null)
        {
            return;
        }

        bool bCharaCountFlg = false;
        if (ActionSystem.Instance.getTeam1PCurrentMemberID() != mTeam1PCurrentMemberID)
        {
            bCharaCountFlg = true;
        }
        if (ActionSystem.Instance.getTeam2PCurrentMemberID() != mTeam2PCurrentMemberID)
        {
            bCharaCountFlg = true;
        }

        List<CharacterCore> chrCoreList = ActionSystem.Instance.GetChrCoreList();
        if (chrCoreList == null)
        {
            return;
        }

        // Rebuilds when the active count differs from ActionSystem's list or the 1P/2P current
        // member changed, but only once the game step has reached READY. Otherwise the lists are
        // kept and only their check marks are cleared. Example: a 1P member swap keeps the count
        // but changes the id, so the lists are rebuilt.
        if (((CharacterList.Count != chrCoreList.Count) || bCharaCountFlg) && ActionSystem.Instance.GSTEP >= ActionSystem.GStep.READY)
        {
            ReserveCharacterList.Clear();
            CharacterList.Clear();
            for (int i = 0; i < MemberList1P.Count; i++)
            {
                if (!MemberList1P[i].gameObject.activeSelf)
                {
                    this.ReserveCharacterList.Add(MemberList1P[i]);
                }
                else
                {
                    this.CharacterList.Add(new PushList(MemberList1P[i]));
                }
            }
            // The stored id is updated only during a rebuild, so a change seen before READY keeps
            // requesting the rebuild until it happens.
            mTeam1PCurrentMemberID = ActionSystem.Instance.getTeam1PCurrentMemberID();
            for (int i = 0; i < MemberList2P.Count; i++)
            {
                if (!MemberList2P[i].gameObject.activeSelf)
                {
                    this.ReserveCharacterList.Add(MemberList2P[i]);
                }
                else
                {
                    this.CharacterList.Add(new PushList(MemberList2P[i]));
                }
            }
            mTeam2PCurrentMemberID = ActionSystem.Instance.getTeam2PCurrentMemberID();
            for (int i = 0; i < MemberList3P.Count; i++)
            {
                if (!MemberList3P[i].gameObject.activeSelf)
                {
                    this.ReserveCharacterList.Add(MemberList3P[i]);
                }
                else
                {
                    this.CharacterList.Add(new PushList(MemberList3P[i]));
                }
            }
            for (int i = 0; i < MemberList4P.Count; i++)
            {
                if (!MemberList4P[i].gameObject.activeSelf)
                {
                    this.ReserveCharacterList.Add(MemberList4P[i]);
                }
                else
                {
                    this.CharacterList.Add(new PushList(MemberList4P[i]));
                }
            }
            // Inactive members of this extra team list are skipped entirely rather than reserved.
            for (int i = 0; i < MemberListTa.Count; i++)
            {
                if (!MemberListTa[i].gameObject.activeSelf)
                {
                    continue;
                }
                this.CharacterList.Add(new PushList(MemberListTa[i]));
            }
        }
        else
        {
            for (int i = 0; i < CharacterList.Count; i++)
            {
                CharacterList[i].clearCheck();
            }
        }

        // Attack-versus-attack collisions are started only from ALFA team characters.
        for (int i = 0; i < CharacterList.Count; i++)
        {
            if (CharacterList[i].Chara.mTeamId == (int)ChrDefine.eTeam._ALFA)
            {
                CharacterList[i].Chara.checkColAtkVsColAtkCol();
            }
        }

        for (int i = 0; i < ReserveCharacterList.Count; i++)
        {
            ReserveCharacterList[i].UpdateReserve();
        }

        // Attack-versus-damage collisions run for every listed character before EffectSystem
        // executes its reserved hits.
        for (int i = 0; i < CharacterList.Count; i++)
        {
            CharacterList[i].Chara.checkColAtkVsColDmg();
        }
        if (EffectSystem.Instance != null)
        {
            EffectSystem.Instance.execHitReserve();
        }

        this.HitBodyCheck();
        this.HitKabeCheck();

        this.UpdateCharacterList();
    }
    void OnDestroy()
    {
    }

    /// <summary>
    /// Removes the first entry for core and returns immediately, so the loop never continues over
    /// the shifted list. Nothing happens when core is not listed.
    /// </summary>
    public void RemoveCharacterList(CharacterCore core)
    {
        for (int i = 0; i < this.CharacterList.Count; i++)
        {
            PushList pushL = this.CharacterList[i];
            if (pushL.Chara == core)
            {
                this.CharacterList.Remove(pushL);
                return;
            }
        }
    }

    /// <summary>
    /// Works on CharacterSystem's list, skipping inactive objects. Separate passes let each step
    /// finish for all characters before the next begins: for example, every character's
    /// ThrowAnimNoTmp and TdownAnimNoTmp are reset before any throwUpdate runs.
    /// </summary>
    private void UpdateCharacterList()
    {
        List<CharacterCore> chrCoreList = CharacterSystem.Instance.ChrCtrlList();
        if (chrCoreList == null)
        {
            return;
        }

        for (int i = 0; i < chrCoreList.Count; i++)
        {
            if (!chrCoreList[i].gameObject.activeSelf)
            {
                continue;
            }
            // A true result is followed by resetComboCount on the same character within this pass.
            if (chrCoreList[i].updateComboCount())
            {
                chrCoreList[i].resetComboCount(null, false);
            }
        }

        for (int i = 0; i < chrCoreList.Count; i++)
        {
            if (!chrCoreList[i].gameObject.activeSelf)
            {
                continue;
            }
            chrCoreList[i].ThrowAnimNoTmp = AnimBase.eANIMNO.NONE;
            chrCoreList[i].TdownAnimNoTmp = AnimBase.eANIMNO.NONE;
        }

        for (int i = 0; i < chrCoreList.Count; i++)
        {
            if (!chrCoreList[i].gameObject.activeSelf)
            {
                continue;
            }

            chrCoreList[i].throwUpdate();
            chrCoreList[i].throwUpdateAfter();
        }

        for (int i = 0; i < chrCoreList.Count; i++)
        {
            if (!chrCoreList[i].gameObject.activeSelf)
            {
                continue;
            }
            chrCoreList[i].updateGauge();
        }

        for (int i = 0; i < chrCoreList.Count; i++)
        {
            if (!chrCoreList[i].gameObject.activeSelf)
            {
                continue;
            }

            if (chrCoreList[i].mCurrentAnim != null)
            {
                chrCoreList[i].mCurrentAnim.PostExec();
            }
        }
    }

    /// <summary>
    /// Runs the body-push pipeline. It clears PUSH_RECALC_EXEC, then tests each unordered pair once
    /// (4 characters give 6 pairs) and adds PushWork entries. It then keeps the largest push per
    /// team, spreads wall pushes, sums the chosen pushes into PushNormal and moves each character.
    /// </summary>
    private void HitBodyCheck()
    {
        mbHitWall     = true;
        mTotalPushCnt = 0;
        CharacterCore celf = null;
        for (int i = 0; i < ActionSystem.Instance.GetChrCoreList().Count; i++)
        {
            celf = ActionSystem.Instance.GetChrCoreList()[i];
            // Cleared on ActionSystem's full list, including characters not in CharacterList, so
            // the flag only reflects overlaps found in this frame's pair loop.
            Utility.clrFLAG(ref celf.mPrgF, CharacterCore.PRGF.PUSH_RECALC_EXEC);
        }

        for (int i = 0; i < CharacterList.Count - 1; i++)
        {
            for (int j = i + 1; j < CharacterList.Count; j++)
            {
                PushCalculate(CharacterList[i].Chara, CharacterList[j].Chara);
            }
        }

        this.CalculatePushResult();
        if (mbHitWall)
        {
            this.CalculatePushWall();
        }

        for (int i = 0; i < CharacterList.Count; i++)
        {
            this.PushCalculateNormal(ref CharacterList[i].Result);
        }

        for (int i = 0; i < CharacterList.Count; i++)
        {
            this.CalculatePushCharactor(CharacterList[i].Chara);
        }
    }

    /// <summary>
    /// Returns the entry for chk, or null when the character is not in CharacterList.
    /// </summary>
    private PushList GetPushList(CharacterCore chk)
    {
        for (int i = 0; i < CharacterList.Count; i++)
        {
            PushList chr = CharacterList[i];
            if (chr.Chara.Equals(chk))
            {
                return chr;
            }
        }
        return null;
    }

    /// <summary>
    /// The team ids tried for each side are fixed per team; CHARLIE tries teams 0 to 3 once each,
    /// so it stores at most one result per team.
    /// </summary>
    private void CalculatePushResult()
    {
        // One scratch result serves every team lookup. PushCalculateTeamLength re-initialises it
        // each time, so each hit is copied before being stored.
        PushResult result = new PushResult();
        PushList    chrA;

        // Results are cleared only for active characters. Each team tried adds an entry only when
        // some push from that team has a length above zero.
        for (int i = 0; i < CharacterList.Count; i++)
        {
            chrA = CharacterList[i];
            if (chrA.Chara.gameObject.activeSelf)
            {
                chrA.Result.Clear();
                if (chrA.Chara.mTeamId == (int)ChrDefine.eTeam._ALFA)
                {
                    this.PushCalculateTeamLength(chrA.Chara, 1, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 2, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 3, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 4, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 0, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }
                }
                else if (chrA.Chara.mTeamId == (int)ChrDefine.eTeam._BRAVO)
                {
                    this.PushCalculateTeamLength(chrA.Chara, 0, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 2, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 3, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 1, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }
                }
                else if (chrA.Chara.mTeamId == (int)ChrDefine.eTeam._CHARLIE)
                {
                    this.PushCalculateTeamLength(chrA.Chara, 0, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 1, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 2, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 3, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));

                    }
                }
                else if (chrA.Chara.mTeamId == (int)ChrDefine.eTeam._DELTA)
                {
                    this.PushCalculateTeamLength(chrA.Chara, 0, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 1, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 2, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 3, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }
                }
                else if (chrA.Chara.mTeamId == (int)ChrDefine.eTeam.NUM)
                {
                    this.PushCalculateTeamLength(chrA.Chara, 0, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 1, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 2, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 3, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }

                    this.PushCalculateTeamLength(chrA.Chara, 4, ref result);
                    if (result.chr != null)
                    {
                        chrA.Result.Add(new PushResult(result));
                    }
                }
            }
        }
    }

    private bool isOmitType(CharacterCore chr)
    {
        return true;
    }

    /// <summary>
    /// Returns false without touching either character when one of them carries
    /// E_ATTACK_GRAPPLE_NODED_OFF or GRABBED. Otherwise every pair of push spheres is tested, and
    /// each overlap adds PushWork entries to the characters' mPushList. A pair with any overlap
    /// counts once in mTotalPushCnt.
    /// </summary>
    private bool PushCalculate(CharacterCore chr1, CharacterCore chr2)
    {
        if (Utility.tstFLAG(chr1.mNo2F, CharacterCore.NO2F.E_ATTACK_GRAPPLE_NODED_OFF))
        {
            return false;
        }
        if (Utility.tstFLAG(chr2.mNo2F, CharacterCore.NO2F.E_ATTACK_GRAPPLE_NODED_OFF))
        {
            return false;
        }
        if (Utility.tstFLAG(chr1.mNotF, CharacterCore.NOTF.GRABBED))
        {
            return false;
        }
        if (Utility.tstFLAG(chr2.mNotF, CharacterCore.NOTF.GRABBED))
        {
            return false;
        }
        bool bRet = false;
        Vector3 vDelta = Vector3.zero;
        Collision.HIT_RESULT result;
        result = new Collision.HIT_RESULT();
        for (int i = 0; i < chr1.GetColPushList().Count; i++)
        {
            for (int j = 0; j < chr2.GetColPushList().Count; j++)
            {
                Collision.GeomSphere geomA = chr1.GetColPushList()[i];
                Collision.GeomSphere geomB = chr2.GetColPushList()[j];
                if ((geomA == null) || (geomB == null))
                {
                    continue;
                }

                float rateA = 0.5f;
                float rateB = 0.5f;
                if (Collision.CheckSphere(ref result, geomA, geomB))
                {
                    // The direction is the horizontal offset from chr2 to chr1. chr1 moves along
                    // it with a positive rate and chr2 against it with a negative one; both
                    // entries share this vector.
                    vDelta.Set(chr1.transform.position.x - chr2.transform.position.x, 0f, chr1.transform.position.z - chr2.transform.position.z);
                    if (App.LocalSystem<AppSystem>.Instance.bColZposOff)
                    {
                        vDelta.z = 0f;
                    }
                    float length;
                    // Characters on the same spot have no offset, so they are separated sideways
                    // relative to the camera: the horizontal camera-to-chr1 direction is crossed
                    // with up. The length is half the summed radii; for example, radii 0.3 and 0.5
                    // give 0.4.
                    if (Vector3.Magnitude(vDelta) < 0.0001f)
                    {
                        Vector3 posCam = ActionSystem.Instance.GameCamera.transform.position;
                        Vector3 posC1  = chr1.transform.position - posCam;
                        posC1.y = 0f;
                        Vector3 cross = Vector3.Cross(posC1.normalized, Vector3.up);
                        vDelta = cross.normalized;
                        length = (geomA.radius + geomB.radius) * 0.5f;
                    }
                    else
                    {
                        // A hit with almost no penetration is ignored for this sphere pair only;
                        // the remaining pairs are still tested.
                        if (result.hitRange < 0.0001f)
                        {
                            continue;
                        }

                        vDelta.Normalize();
                        length = result.hitRange;
                    }
                    // Default split: each character is pushed half the length in opposite
                    // directions.
                    rateA = 0.5f;
                    rateB = -0.5f;

                    // This branch applies when chr1 carries PUSH_RECALC, is not in DAMAGE_NOACT,
                    // and only chr2 is moving, landing or touching a wall. chr1 stays put and chr2
                    // takes the whole push, at least as long as its own movement. Example:
                    // hitRange 0.2 and chr2.mMove.x of -0.35 give length 0.35.
                    if (Utility.tstFLAG(chr1.mPrgF, CharacterCore.PRGF.PUSH_RECALC) && !Utility.tstFLAG(chr1.mAnmF, CharacterCore.ANMF.DAMAGE_NOACT) && (Utility.tstFLAG(chr2.mNotF, CharacterCore.NOTF.MOVING | CharacterCore.NOTF.LANDING | CharacterCore.NOTF.TOUCH_WALL) && !Utility.tstFLAG(chr1.mNotF, CharacterCore.NOTF.MOVING | CharacterCore.NOTF.LANDING | CharacterCore.NOTF.TOUCH_WALL)))
                    {
                        float moveX = Mathf.Abs(chr2.mMove.x);
                        if (length < moveX)
                        {
                            length = moveX;
                        }

                        if (!App.LocalSystem<AppSystem>.Instance.bColZposOff)
                        {
                            float moveZ = Mathf.Abs(chr2.mMove.z);
                            if (length < moveZ)
                            {
                                length = moveZ;
                            }
                        }
                        rateA = 0.0f;
                        rateB = -1.0f;
                    }
                    else if ((!Utility.tstFLAG(chr1.mPrgF, CharacterCore.PRGF.PUSH_RECALC) && Utility.tstFLAG(chr2.mPrgF, CharacterCore.PRGF.PUSH_RECALC)) || (!Utility.tstFLAG(chr1.mNotF, CharacterCore.NOTF.MOVING | CharacterCore.NOTF.LANDING | CharacterCore.NOTF.TOUCH_WALL) && Utility.tstFLAG(chr2.mNotF, CharacterCore.NOTF.MOVING | CharacterCore.NOTF.LANDING | CharacterCore.NOTF.TOUCH_WALL)))
                    {
                        // This branch applies when chr2 alone carries PUSH_RECALC, or chr2 alone
                        // is moving, landing or touching a wall. chr1 then takes the whole push
                        // (rate 1) and chr2 none, with the length raised to chr1's own movement.
                        float moveX = Mathf.Abs(chr1.mMove.x);
                        if (length < moveX)
                        {
                            length = moveX;
                        }

                        if (!App.LocalSystem<AppSystem>.Instance.bColZposOff)
                        {
                            float moveZ = Mathf.Abs(chr1.mMove.z);
                            if (length < moveZ)
                            {
                                length = moveZ;
                            }
                        }
                        rateA = 1.0f;
                        rateB = 0.0f;
                    }
                    else if ((!Utility.tstFLAG(chr2.mPrgF, CharacterCore.PRGF.PUSH_RECALC) && Utility.tstFLAG(chr1.mPrgF, CharacterCore.PRGF.PUSH_RECALC)) || (!Utility.tstFLAG(chr2.mNotF, CharacterCore.NOTF.MOVING | CharacterCore.NOTF.LANDING | CharacterCore.NOTF.TOUCH_WALL) && Utility.tstFLAG(chr1.mNotF, CharacterCore.NOTF.MOVING | CharacterCore.NOTF.LANDING | CharacterCore.NOTF.TOUCH_WALL)))
                    {
                        // Mirror branch for when chr1 alone carries PUSH_RECALC, or chr1 alone is
                        // moving, landing or touching a wall: chr2 takes the whole push.
                        float moveX = Mathf.Abs(chr2.mMove.x);
                        if (length < moveX)
                        {
                            length = moveX;
                        }

                        if (!App.LocalSystem<AppSystem>.Instance.bColZposOff)
                        {
                            float moveZ = Mathf.Abs(chr2.mMove.z);
                            if (length < moveZ)
                            {
                                length = moveZ;
                            }
                        }
                        rateA = 0.0f;
                        rateB = -1.0f;
                    }

                    Utility.orFLAG(ref chr1.mPrgF, CharacterCore.PRGF.PUSH_RECALC_EXEC);
                    Utility.orFLAG(ref chr2.mPrgF, CharacterCore.PRGF.PUSH_RECALC_EXEC);
                    CharacterCore.PushWork ch1PushData = null;
                    CharacterCore.PushWork ch2PushData = null;

                    // A zero rate creates no entry, so a one-sided push leaves the other
                    // character's list untouched, and its single rate of ±1 later counts as a wall
                    // push. Only when both entries exist are they linked through SetTarget, which
                    // CalculatePushWall follows to the partner.
                    if (rateA != 0.0f)
                    {
                        ch1PushData = new CharacterCore.PushWork(chr2, vDelta, length, rateA);
                        chr1.mPushList.Add(ch1PushData);
                    }
                    if (rateB != 0.0f)
                    {
                        ch2PushData = new CharacterCore.PushWork(chr1, vDelta, length, rateB);
                        chr2.mPushList.Add(ch2PushData);

                        if (ch1PushData != null)
                        {
                            ch1PushData.SetTarget(ch2PushData);
                            ch2PushData.SetTarget(ch1PushData);
                        }
                    }

                    bRet = true;
                }
            }
        }
        if (bRet)
        {
            this.mTotalPushCnt++;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks, from chr's entries caused by characters of the given team, the one with the strictly
    /// greatest length. Ties keep the earlier entry, and no entry of length 0 or less is chosen,
    /// which leaves result.chr null. The choice is a wall push when its rate magnitude is at least
    /// 1.
    /// </summary>
    private void PushCalculateTeamLength(CharacterCore chr, int team, ref PushResult result)
    {
        result.Init();

        CharacterCore.PushWork pushData = null;
        for (int i = 0; i < chr.mPushList.Count; i++)
        {
            pushData = chr.mPushList[i];
            if ((pushData.mChr.mTeamId == team) && (result.length < pushData.mLength))
            {
                result.chr    = chr;
                result.data   = pushData;
                result.length = pushData.mLength;
                if (Mathf.Abs(pushData.mRate) >= 1f)
                {
                    result.wall = true;
                }
                else
                {
                    result.wall = false;
                }
            }
        }
        if (result.wall)
        {
            this.mbHitWall = true;
        }
    }

    /// <summary>
    /// Repeats full passes until one finds every PushList checked. A character holding two or more
    /// chosen pushes, with an unhandled wall push among them, shifts each of its other pushes
    /// toward the partner. That partner's result becomes a wall push and the partner is reopened,
    /// so the effect spreads along chains of touching characters.
    /// </summary>
    private void CalculatePushWall()
    {
        PushResult result;
        bool       bLoop;
        do
        {
            bLoop = false;
            for (int i = 0; i < CharacterList.Count; i++)
            {
                PushList chrA = CharacterList[i];
                if (chrA.isCheck())
                {
                    continue;
                }
                bLoop = true;
                // A single push has nothing to redistribute against, so the character is settled
                // at once.
                if (chrA.Result.Count <= 1)
                {
                    chrA.setCheck();
                    continue;
                }
                bool kabeFlag = false;

                for (int j = 0; j < chrA.Result.Count; j++)
                {
                    result = chrA.Result[j];
                    if (result.wall)
                    {
                        // check on a wall result is set only once, so each wall push triggers
                        // redistribution at most once, which lets the loop end.
                        if (!result.check)
                        {
                            result.check = true;
                            kabeFlag     = true;
                        }
                    }
                }

                if (!kabeFlag)
                {
                    chrA.setCheck();
                    continue;
                }
                for (int j = 0; j < chrA.Result.Count; j++)
                {
                    result = chrA.Result[j];
                    if (result.wall)
                    {
                        continue;
                    }
                    PushList    chrB   = this.GetPushList(result.data.mChr);
                    PushResult  wall   = chrB.GetResult(result.data.mTarget);
                    // Skipped when the partner did not choose this push, already treats it as a
                    // wall, or has already propagated from it.
                    if ((wall == null) || wall.wall || wall.check)
                    {
                        continue;
                    }
                    result.data.mTarget.mRate *= WallRate;
                    result.data.mRate         *= 2 - WallRate;
                    chrB.clearCheck();
                    wall.wall                  = true;
                }
                chrA.setCheck();
            }
        } while (bLoop);
    }

    /// <summary>
    /// Adds each chosen result to its character's PushNormal as mPush × length × rate. Only the
    /// chosen entry per team contributes, using the chosen length, rather than every entry in
    /// mPushList.
    /// </summary>
    private void PushCalculateNormal(ref List<PushResult> list)
    {
        PushResult result = null;
        for (int i = 0; i < list.Count; i++)
        {
            result             = list[i];
            result.chr.PushNormal = result.chr.PushNormal + (result.data.mPush * result.length * result.data.mRate);
        }
    }

    /// <summary>
    /// Moves chr by PushNormal scaled by ActionSystem's mPushStrength, passing each axis through
    /// Utility.ToRound with 3 before adding it to the position.
    /// </summary>
    private void CalculatePushCharactor(CharacterCore chr)
    {
        float strength = ActionSystem.Instance.mPushStrength;
        Vector3 pos = chr.PushNormal * strength;
        pos.x = Utility.ToRound(pos.x, 3);
        pos.y = Utility.ToRound(pos.y, 3);
        pos.z = Utility.ToRound(pos.z, 3);
        chr.transform.position = chr.transform.position + (pos);
    }

    /// <summary>
    /// Fetches the five team lists fresh and runs HitKabeCheck(true) on every member, including
    /// inactive ones, after pushing has moved the characters.
    /// </summary>
    private void HitKabeCheck()
    {
        List<CharacterCore> coreList;

        coreList = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam._ALFA);
        for (int i = 0; i < coreList.Count; i++)
        {
            coreList[i].HitKabeCheck(true);
        }
        coreList = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam._BRAVO);
        for (int i = 0; i < coreList.Count; i++)
        {
            coreList[i].HitKabeCheck(true);
        }
        coreList = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam._CHARLIE);
        for (int i = 0; i < coreList.Count; i++)
        {
            coreList[i].HitKabeCheck(true);
        }
        coreList = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam._DELTA);
        for (int i = 0; i < coreList.Count; i++)
        {
            coreList[i].HitKabeCheck(true);
        }
        coreList = CharacterSystem.Instance.getTeamMemberList(ChrDefine.eTeam.NUM);
        for (int i = 0; i < coreList.Count; i++)
        {
            coreList[i].HitKabeCheck(true);
        }
    }

    public void Log(string log, bool console = false, bool popup = false)
    {
    }
    public void LogWarning(string log)
    {
        this.WrnLog(log, true, false);
    }
    public void WrnLog(string log, bool console = false, bool popup = false)
    {
    }
    public void LogError(string log)
    {
        this.ErrLog(log, true, false);
    }
    public void ErrLog(string log, bool console = false, bool popup = false)
    {
    }

}
