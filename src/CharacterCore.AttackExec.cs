/*
 * Resolves one attack from this character against a target character. `atkExec` first runs
 * `atkCheck` and the target's `setTarget`, then builds the attack's power: optional skill-data
 * overrides, attack, critical and defense buffs, a capped power-to-defense ratio, random
 * fluctuation, a chain bonus, the material type table and damage multipliers. It then routes the
 * attack through throw handling, just-guard, `checkGuard`, and then either the hit path or the
 * guard path, and finishes in `atkExecAfter`. Each buff total is read from the `mBuffDrawer` list
 * right after its `CheckBuff` call, so those pairs must stay adjacent. The values computed here
 * travel to the target and the exec routines in an `AtkWork` passed by ref.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using static ActionSystemParameter;



public partial class CharacterCore : MonoBehaviour
{
	/// <summary>
	/// Returns false when the attack does not go through: a failed check or target, a boss counter,
	/// a throw already under way, a RETURN from throw handling, or a NO_HIT attack. Returns true
	/// once `atkExecAfter` has run. `vWay` reaches `atkExecAfter` negated.
	/// </summary>
	public bool atkExec(CharacterCore ChrT, AtkCtrl atkCtrl, ChrParam.AtkParam atkParamOrg, Vector3 vPos, Vector3 vWay, bool skillInc, ChrDefine.eJoint joint = ChrDefine.eJoint.J_NULL)
	{
		// `atkCheck` runs first, so `setTarget` is called only for attacks that pass every state
		// check.
		if (!atkCheck(atkCtrl, atkParamOrg, ChrT))
		{
			return false;
		}

		if (!atkCtrl.setTarget(ChrT))
		{
			return false;
		}

		// All later damage-status overrides and flag changes in this method go through this new
		// object, which is filled from `atkParamOrg` by `SetNewAtkList`.
		ChrParam.AtkParam atkParam = new ChrParam.AtkParam();
		atkParam.SetNewAtkList(atkParamOrg);
        // These defaults are neutral. A 100 percent multiplier leaves the power formula unscaled,
        // and debuff type 0 means no debuff is given after a hit.
        int SpecialEffAtkPercent = 100;
        int SpecialDebuffEffect = 0;
        int SpecialDebuffEffectValue = 0;
        int SpecialDebuffEffectTime = 0;
		// With USE_SOUSAI, the current skill action's data can replace the damage status of entry
		// 0. The replacement comes either from a composed attack name searched in the skill
		// controllers, or from an index into the common attack list.
		if(Utility.tstFLAG(atkCtrl.Flag, AtkCtrl.eFLAG.USE_SOUSAI))
		{
			ChrParam.AtkParam skillAtkTmp = null;
			List<CharacterSkillCtrl> skillCtrlList = getSkillCtrlList();
            SkillCardData spAtkInfoOut1 = null;
            SkillCardData spAtkInfoOut2 = null;

            int skillcategory = 0;

            // `sousaiId` keeps the attack's own name unless a positive status power composes a new
            // one below.
            string sousaiId = atkCtrl.AtkInfoName;
            bool bSibou = false;
            bool bSeconSibou = false;
            int secondSousaiId = 0;

			// A negative skill equip number means no skill action, so the skill data is not read
			// and `skillcategory` stays 0.
			if(App.LocalSystem<ActionSystem>.Instance != null
			&& App.LocalSystem<ActionSystem>.Instance.mGameParameter != null
			&& App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList != null
			&& mNowSkillAction.mSkillEquipNo >= 0
			)
			{
                // Equip numbers below 8000 index `mSpatkInfoList`. Numbers of 8000 and above use
                // the single `mExSkillInfo`. Apart from one threshold, the two branches repeat the
                // same steps.
                if (mNowSkillAction.mSkillEquipNo < 8000)
                {
                    spAtkInfoOut1 = mSpatkInfoList[mNowSkillAction.mSkillEquipNo];

                    SpecialEffAtkPercent = spAtkInfoOut1.mAttack;
                    SpecialDebuffEffect = spAtkInfoOut1.mDebuffType;
                    SpecialDebuffEffectValue = spAtkInfoOut1.mDebuffValue;
                    SpecialDebuffEffectTime = spAtkInfoOut1.mDebuffTime;
                    skillcategory = spAtkInfoOut1.mSkillCategory;
                    // An empty `mOutEnemyStatus` turns off both kinds of override, so only the
                    // multiplier, debuff and category are taken.
                    if (spAtkInfoOut1.mOutEnemyStatus.Length >= 1)
                    {
                        // In this branch the power must exceed 1 for a name to be composed.
                        // Example: AtkInfoName "ATK", status "X", power 3 gives "ATK_X_03", since
                        // D2 pads the number to two digits.
                        if (spAtkInfoOut1.mOutStatusPower > 1)
                        {
                            ClearStringWork();
                            mStringWork.Append(atkCtrl.AtkInfoName);
                            mStringWork.Append("_");
                            mStringWork.Append(spAtkInfoOut1.mOutEnemyStatus);
                            mStringWork.Append(string.Format("_{0:D2}", spAtkInfoOut1.mOutStatusPower));
                            sousaiId = mStringWork.ToString();
                            bSibou = true;
                        }
                        else if (spAtkInfoOut1.mOutStatusPower <= -1000)
                        {
                            int pow1;
                            switch (spAtkInfoOut1.mOutState)
                            {
                                case ChrDefine.eKENGEKI_STATUS.BUTT:
                                    bSibou = true;
                                    bSeconSibou = true;
                                    pow1 = -spAtkInfoOut1.mOutStatusPower - 1000;
                                    secondSousaiId = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mCmnAtkListBUTTStart + pow1;
                                    break;
                                case ChrDefine.eKENGEKI_STATUS.UKI:
                                    bSibou = true;
                                    bSeconSibou = true;
                                    pow1 = -spAtkInfoOut1.mOutStatusPower - 1000;
                                    secondSousaiId = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mCmnAtkListUKIStart + pow1;
                                    break;
                                case ChrDefine.eKENGEKI_STATUS.TATA:
                                    bSibou = true;
                                    bSeconSibou = true;
                                    pow1 = -spAtkInfoOut1.mOutStatusPower - 1000;
                                    secondSousaiId = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mCmnAtkListTATAStart + pow1;
                                    break;
                                // Any other state leaves both flags false and `secondSousaiId` at
                                // 0, so no override happens.
                                default:
                                    break;
                            }

                            // An index that is negative or above the list Count clears both flags,
                            // so `getAtkParamIdx` is not called with it.
                            if (secondSousaiId > App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.mList.Count
                            || secondSousaiId < 0
                             )
                            {
                                bSibou = false;
                                bSeconSibou = false;
                            }
                        }
                    }
                }
                else
                { 
                    spAtkInfoOut2 = mExSkillInfo;
                    SpecialEffAtkPercent = spAtkInfoOut2.mAttack;
                    SpecialDebuffEffect = spAtkInfoOut2.mDebuffType;
                    SpecialDebuffEffectValue = spAtkInfoOut2.mDebuffValue;
                    SpecialDebuffEffectTime = spAtkInfoOut2.mDebuffTime;
                    skillcategory = spAtkInfoOut2.mSkillCategory;
                    if (spAtkInfoOut2.mOutEnemyStatus.Length >= 1)
                    {
                        // In this branch any power above 0 composes a name; the other branch needs
                        // power above 1.
                        if (spAtkInfoOut2.mOutStatusPower > 0)
                        {
                            ClearStringWork();
                            mStringWork.Append(atkCtrl.AtkInfoName);
                            mStringWork.Append("_");
                            mStringWork.Append(spAtkInfoOut2.mOutEnemyStatus);
                            mStringWork.Append(string.Format("_{0:D2}", spAtkInfoOut2.mOutStatusPower));
                            sousaiId = mStringWork.ToString();
                            bSibou = true;
                        }else if (spAtkInfoOut2.mOutStatusPower <= -1000)
                        {
                            int pow1;
                            switch (spAtkInfoOut2.mOutState)
                            {
                                case ChrDefine.eKENGEKI_STATUS.BUTT:
                                    bSibou = true;
                                    bSeconSibou = true;
                                    pow1 = -spAtkInfoOut2.mOutStatusPower - 1000;
                                    secondSousaiId = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mCmnAtkListBUTTStart + pow1;
                                    break;
                                case ChrDefine.eKENGEKI_STATUS.UKI:
                                    bSibou = true;
                                    bSeconSibou = true;
                                    pow1 = -spAtkInfoOut2.mOutStatusPower - 1000;
                                    secondSousaiId = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mCmnAtkListUKIStart + pow1;
                                    break;
                                case ChrDefine.eKENGEKI_STATUS.TATA:
                                    bSibou = true;
                                    bSeconSibou = true;
                                    pow1 = -spAtkInfoOut2.mOutStatusPower - 1000;
                                    secondSousaiId = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mCmnAtkListTATAStart + pow1;
                                    break;
                                default:
                                    break;
                            }

                            if (secondSousaiId > App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.mList.Count
                            || secondSousaiId < 0
                             )
                            {
                                bSibou = false;
                                bSeconSibou = false;
                            }
                        }
                    }
                 }

				// The index path copies from the common list. The name path searches the skill
				// controllers in list order and stops at the first one whose list has `sousaiId`.
				if (bSibou)
				{
                    if (bSeconSibou)
                    {
                        ChrParam.AtkParam atkParam2nd = App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.getAtkParamIdx(secondSousaiId);

                        if (atkParam2nd != null)
                        {
                            // Only entry 0's damage status is overwritten. A null lookup leaves
                            // the copied parameters as they were.
                            atkParam.getAtkParamList(0).setParamDmgSta(atkParam2nd.getAtkParamList(0));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < skillCtrlList.Count; i++)
                        {
                            skillAtkTmp = skillCtrlList[i].mAtkList.getAtkParam(sousaiId);
                            if (skillAtkTmp != null)
                            {
                                break;
                            }
                        }

                        if (skillAtkTmp != null
                        && atkParam.getAtkParamList(0) != null
                        && skillAtkTmp.getAtkParamList(0) != null
                        )
                        {
                            atkParam.getAtkParamList(0).setParamDmgSta(skillAtkTmp.getAtkParamList(0));
                        }
				    }
			    }
			}
            // Set whenever USE_SOUSAI is flagged. It is 0 when the skill data was not read.
            atkCtrl.SkillCategory = skillcategory;
		}


        //チャンスタイムならリバーサル専用案件
        if (ChrT.isChanseTime())
        {
            // The lookup can return null. Then the damage status is kept, but the two flags below
            // are still set and the sound still plays.
            ChrParam.AtkParam atkparamPtr = App.LocalSystem<ActionSystem>.Instance.mGameParameterAtkList.getAtkParam("CMN_CAHNCEHIT"); //ChanceTimeHit
            if (atkparamPtr != null)
            {
                atkParam.getAtkParamList(0).setParamDmgSta(atkparamPtr.getAtkParamList(0));
            }
            //チャンスタイム専用攻撃！！必殺技差し引きなし!  根性キャンセルも不可!!
            atkParam.getAtkParamList(0).Flags.AtkF.NOSPARMOR = true;
            // These flags are set on entry 0 only, on the working copy.
            atkParam.getAtkParamList(0).Flags.AtrF.NOTKENGEKI = true;
            App.LocalSystem<AudioSystem>.Instance.PlaySE("Battle_Counter_Success");
        }
        else if (ChrT.isBossCounterTime())
        {
            //本来は巻き込まれ用なので、この処理は向こう側に存在すべきだが・・・デモ演出用にレギュ違反。
            ChrT.animReq("AnimBURST_BOSS", true, true);
            // The attacker's own reaction depends on its stance: the down animation when it is not
            // standing, the damage animation when it is.
            if (!Utility.tstFLAG(mAnmF, ChrDefine.eANM.STAND))
            {
                animReq("AnimTDOWN_CMN_BOSSCOUNTER", true, true);
            }
            else
            {
                animReq("AnimDAMAGE_CMN_UKI", true, true);
            }
            // Each character is given the other's position. The method then returns before any
            // power is computed, so this attack deals no damage.
            ChrT.rollSelectPos(this.transform.position);
            rollSelectPos(ChrT.transform.position);
            //巻き込まれ攻撃を無効化
            return false;
        }

        
		// `Work` collects everything computed below. It is passed by ref to `setDamageParam`,
		// `checkGuard` and the throw, hit, guard and after routines.
		AtkWork Work = new AtkWork();

		Work.mPrgF = mPrgF;
		// Records the target's progress flags tested against the boost-up, dash, sense, burst and
		// hard-burst mask.
		Work.mPrgFT = Utility.tstFLAG2(ChrT.mPrgF, (uint)(ChrDefine.ePRG.BOOSTUP|ChrDefine.ePRG.DASH|ChrDefine.ePRG.SENSE|ChrDefine.ePRG.BURST|ChrDefine.ePRG.BURST_HARD));

		// Taken before `setDamageParam` runs further down, so it holds the target's damage flags
		// from before this hit.
		Work.mDmgFBuf = ChrT.mDmgF;

		// `checkGuard` reads this: when the target's kengeki status is GUARD, the attack is
		// treated as a hit with `mbKengekiGuard` set.
		if(mKengekiSuccess)
		{
			Work.mbKengeki = true;
		}



		bool bCritical = false;

		//計算的なこと


		if(App.LocalSystem<ActionSystem>.Instance &&  App.LocalSystem<ActionSystem>.Instance.mGameParameter != null && App.LocalSystem<ActionSystem>.Instance.mGameParameter.mbCrypt)
		{
			// `mbCrypt` selects the `c`-prefixed status values. The defense lookup further down
			// makes the same choice.
			Work.mPow = mStatus.cAttackPower;
		}else
		{
			Work.mPow = mStatus.AttackPower;
		}

        // Buff aggregation pattern, repeated for attack, critical and defense. Flat ups and downs
        // are summed. The percent up keeps the largest coefficient starting from 100, and the
        // percent down keeps the smallest starting from 100. Example: ATK_UP_PER coefficients 120
        // and 150 give 150, while ATK_DOWN_PER 80 and 90 give 80. A percent-up entry below 100
        // therefore has no effect.
        int addcalcval = 0;
        int downcalcval = 0;
        int addcalcper = 100;
        int downcalcper = 100;

        //バフ攻撃力を元に
        this.CheckBuff(ChrParam.BuffElement.eBuffType.ATK_UP, -1, this, ChrT, atkCtrl, true, true);
        for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
        {
            addcalcval += (int)mStatus.mBuffDrawer[i].mBuffCoeff;
        }
        this.CheckBuff(ChrParam.BuffElement.eBuffType.ATK_DOWN, -1, this, ChrT, atkCtrl, true, true);
        for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
        {
            downcalcval += (int)mStatus.mBuffDrawer[i].mBuffCoeff;
        }

        this.CheckBuff(ChrParam.BuffElement.eBuffType.ATK_UP_PER, -1, this, ChrT, atkCtrl, true, true);
        for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
        {
            if (addcalcper < (int)mStatus.mBuffDrawer[i].mBuffCoeff)
            {
                addcalcper = (int)mStatus.mBuffDrawer[i].mBuffCoeff;
            }
        }
        this.CheckBuff(ChrParam.BuffElement.eBuffType.ATK_DOWN_PER, -1, this, ChrT, atkCtrl, true, true);
        for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
        {
            if (downcalcper > (int)mStatus.mBuffDrawer[i].mBuffCoeff)
            {
                downcalcper = (int)mStatus.mBuffDrawer[i].mBuffCoeff;
            }
        }


        // Power is replaced by the buffed value before the critical rate uses it.
        Work.mPow = getResultBuffValue(Work.mPow, addcalcval, downcalcval, addcalcper, downcalcper);

		//通常クリティカル
		float Critical = 0.0f;
		
		// Critical chance in percent is CriticalRate squared over buffed power squared, times 25.
		// Example: rate 40 and power 80 give 1600 / 6400 * 25 = 6.25. Raising attack power lowers
		// this chance.
		Critical = mStatus.CriticalRate * mStatus.CriticalRate / Work.mPow / Work.mPow * 25.0f;

        
        // The accumulators are reset to their neutral values before they are reused for critical
        // buffs.
        addcalcval = 0;
        downcalcval = 0;
        addcalcper = 100;
        downcalcper = 100;

        //バフクリティカルを元に
        this.CheckBuff(ChrParam.BuffElement.eBuffType.CRI_UP, -1, this, ChrT, atkCtrl, true, true);
        for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
        {
            addcalcval += (int)mStatus.mBuffDrawer[i].mBuffCoeff;
        }
        this.CheckBuff(ChrParam.BuffElement.eBuffType.CRI_DOWN, -1, this, ChrT, atkCtrl, true, true);
        for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
        {
            downcalcval += (int)mStatus.mBuffDrawer[i].mBuffCoeff;
        }

        this.CheckBuff(ChrParam.BuffElement.eBuffType.CRI_UP_PER, -1, this, ChrT, atkCtrl, true, true);
        for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
        {
            if (addcalcper < (int)mStatus.mBuffDrawer[i].mBuffCoeff)
            {
                addcalcper = (int)mStatus.mBuffDrawer[i].mBuffCoeff;
            }
        }
        this.CheckBuff(ChrParam.BuffElement.eBuffType.CRI_DOWN_PER, -1, this, ChrT, atkCtrl, true, true);
        for (int i = 0; i < mStatus.mBuffDrawer.Count; i++)
        {
            if (downcalcper > (int)mStatus.mBuffDrawer[i].mBuffCoeff)
            {
                downcalcper = (int)mStatus.mBuffDrawer[i].mBuffCoeff;
            }
        }

        Critical = getResultBuffValue(Critical, addcalcval, downcalcval, addcalcper, downcalcper);

        if (Critical > 100.0f)
        {
            Critical = 100.0f;
        }

		//クリティカル（通常）
		if (UnityEngine.Random.Range(0, 100) <= (int)Critical)
		{
			bCritical = true;
		}

		float Defense = 0.0f;
		if (App.LocalSystem<ActionSystem>.Instance && App.LocalSystem<ActionSystem>.Instance.mGameParameter != null && App.LocalSystem<ActionSystem>.Instance.mGameParameter.mbCrypt)
		{
			Defense = ChrT.mStatus.cDefensePower;
		}
		else
		{
			Defense = ChrT.mStatus.DefensePower;
		}
        addcalcval = 0;
        downcalcval = 0;
        addcalcper = 100;
        downcalcper = 100;

        //バフ防御力も必要です
        ChrT.CheckBuff(ChrParam.BuffElement.eBuffType.DEF_UP, -1, ChrT, this, atkCtrl, true, true);
        for (int i = 0; i < ChrT.mStatus.mBuffDrawer.Count; i++)
        {
            addcalcval += (int)ChrT.mStatus.mBuffDrawer[i].mBuffCoeff;
        }
        ChrT.CheckBuff(ChrParam.BuffElement.eBuffType.DEF_DOWN, -1, ChrT, this, atkCtrl, true, true);
        for (int i = 0; i < ChrT.mStatus.mBuffDrawer.Count; i++)
        {
            downcalcval += (int)ChrT.mStatus.mBuffDrawer[i].mBuffCoeff;
        }

        ChrT.CheckBuff(ChrParam.BuffElement.eBuffType.DEF_UP_PER, -1, ChrT, this, atkCtrl, true, true);
        for (int i = 0; i < ChrT.mStatus.mBuffDrawer.Count; i++)
        {
            if (addcalcper < (int)ChrT.mStatus.mBuffDrawer[i].mBuffCoeff)
            {
                addcalcper = (int)ChrT.mStatus.mBuffDrawer[i].mBuffCoeff;
            }
        }
        ChrT.CheckBuff(ChrParam.BuffElement.eBuffType.DEF_DOWN_PER, -1, ChrT, this, atkCtrl, true, true);
        for (int i = 0; i < ChrT.mStatus.mBuffDrawer.Count; i++)
        {
            if (downcalcper > (int)ChrT.mStatus.mBuffDrawer[i].mBuffCoeff)
            {
                downcalcper = (int)ChrT.mStatus.mBuffDrawer[i].mBuffCoeff;
            }
        }

        Defense = getResultBuffValue(Defense, addcalcval, downcalcval, addcalcper, downcalcper);



        // The square root of power over defense, capped at 2. Examples: 36 / 100 gives 0.6, 100 /
        // 100 gives 1, and 100 / 25 gives 2 from 4. A float defense of 0 makes the ratio infinite,
        // which the cap turns into 2.
        float Fuck = Work.mPow / Defense;
		Fuck = Mathf.Sqrt(Fuck);
		if(Fuck > 2.0f)
		{
			Fuck = 2.0f;
		}

		float fDamageFluctuation = 1.0f;


		// A fluctuation of 0.2 gives a random factor from 0.9 to 1.1. A value of zero or less
		// keeps the factor at exactly 1.
		if(App.LocalSystem<ActionSystem>.Instance.mGameParameter.mDamageFluctuation > 0.0f)
		{
			float randsize = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mDamageFluctuation / 2.0f;
			float randpow = UnityEngine.Random.Range(-randsize,randsize);
			fDamageFluctuation += randpow;
		}



		// Each kengeki chain adds 0.1, capped by `mKengekiChainBonusMax`. For example, 3 chains
		// give 1.3, or 1.2 if the cap is 1.2.
		float fChainBonus = 1.0f;
		fChainBonus += 0.1f * mKengekiChainCount;
		float fAshitake = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mKengekiChainBonusMax;
		if(fChainBonus > fAshitake)
		{
			fChainBonus = fAshitake;
		}

		// The full formula is power × ratio × Power/100 × skill percent/100 / 100 × fluctuation ×
		// chain. Example: 500 × 1.5 × 200/100 × 100/100 = 1500, then / 100 = 15, then × 1 × 1.
		Work.mPow = Work.mPow * Fuck * atkCtrl.Power / 100.0f * SpecialEffAtkPercent / 100.0f;//先乗除　仕様書処理

		Work.mPow = Work.mPow / 100.0f * fDamageFluctuation;//補正値

		Work.mPow *= fChainBonus;//コンボボーナス



		// The floor of 1 comes before FLAT_0, so FLAT_0 attacks are the only ones that reach the
		// next line with power 0 and `bDmg1` false.
		if(Work.mPow < 1.0f)
		{
			Work.mPow = 1.0f;//1未満は1
		}

		if(Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.FLAT_0))
		{
			Work.mPow = 0.0f;
		}

		bool bDmg1 = (Work.mPow >= 1.0f);

		//タイプ相性
		Work.mPow *= ChrTypeDamage[(int)this.mStatus.ChracterMaterial, (int)ChrT.mStatus.ChracterMaterial];


		//バフダメージを使います
        CheckBuff(ChrParam.BuffElement.eBuffType.DMG_UP, -1, this, ChrT, atkCtrl, true, true);
		// Unlike the additive and percent buffs above, each DMG_UP coefficient multiplies power
		// directly, so 1.0 is neutral. The material type multiplier has already been applied.
		for(int i = 0; i < mStatus.mBuffDrawer.Count; i++)
		{
            Work.mPow *= mStatus.mBuffDrawer[i].mBuffCoeff;
		}


        //バフ防衛を元に
        ChrT.CheckBuff(ChrParam.BuffElement.eBuffType.DMG_CUT, -1, this, ChrT, atkCtrl, true, true);
        // DMG_CUT coefficients come from the target's list and also multiply power directly.
        for (int i = 0; i < ChrT.mStatus.mBuffDrawer.Count; i++)
        {
            Work.mPow *= ChrT.mStatus.mBuffDrawer[i].mBuffCoeff;
        }


        //ちょっと使います。
        if (CheckBuff(ChrParam.BuffElement.eBuffType.ATTR_PERFORMANCE_CHANGE, -1, null, null, null, true, true).Count > 0){
            // With ATTR_PERFORMANCE_CHANGE on the attacker and a type multiplier below 1, a
            // damaging attack with power above 1 is pinned to 1. For example, multiplier 0.5 and
            // power 40 give 1.
            float Perfor = ChrTypeDamage[(int)this.mStatus.ChracterMaterial, (int)ChrT.mStatus.ChracterMaterial];
            if (Perfor < 1.0f && bDmg1 && Work.mPow > 1.0f)
            {
                Work.mPow = 1.0f;
            }
        }
        //整数化
		Work.mPow = Mathf.Round(Work.mPow);
		// Rounding happens before the critical multiplier, so a critical result can be fractional
		// again. For example, 15 × 1.5 gives 22.5.
		if(bCritical)
		{
			Work.mPow *= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mCriticalDmgRate;
		}
		// The minimum of 1 is restored after the multipliers for any attack that had power, while
		// FLAT_0 attacks keep 0.
		if(bDmg1 && Work.mPow < 1.0f)
		{
			Work.mPow = 1.0f;
		}

		// The kill is predicted from the rounded power against current life, unless the target
		// holds a ZOMBIE buff.
		if(ChrT.mStatus.mLife <= Mathf.RoundToInt(Work.mPow)
		&& ChrT.CheckBuff(ChrParam.BuffElement.eBuffType.ZOMBIE, -1, null, null, null).Count == 0)
		{
			Work.mbExpectDead = true;
		}

		// The attacker's gauge gain comes from the attack data, and the target's from the damage
		// setting. Both gauge values equal the final power.
		Work.mSPAdd = atkParam.mAtkParamList.KenkiAddAttack;
		Work.mSPAddT = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mKenkiGaugeAddSetting.mDamage;

		Work.mGauge = Work.mPow;
		Work.mGaugeT = Work.mPow;

        // Guard gain is power times the rate, and 0 when the rate is not positive.
        if (mStatus.Param.mGuardGainRate > 0.0f)
        {
            Work.mGuardGain = Work.mPow * mStatus.Param.mGuardGainRate;
        }
        else
        {
            Work.mGuardGain = 0.0f;
        }

        // Set when the target has the boost-up or dash progress flag.
        Work.mbDmgFrm = Utility.tstFLAG(ChrT.mPrgF, (ChrDefine.ePRG.BOOSTUP | ChrDefine.ePRG.DASH));

		//ダメージ向きフラグ

		if(ChrT.mFrontVec == ChrT.mPlayerSide)
		{
			// Set when the target's facing value equals its side value.
			Work.mbDirBack = true;
		}

		// A throw or throw-down animation number that is already set (0 or above) ends the attack
		// here, before the damage direction and throw handling.
		if(mThrowAnimNoTmp >= 0 || mTdownAnimNoTmp >= 0)
		{
			return false;
		}//投げ抜けチェック

		Work.mbDmgTurn = true;

		//ダメージ向き

		float tmpdeg;

		// Yaw in degrees from the target toward the attacker, measured from +z through Atan2(dx,
		// dz). For example, an attacker directly on the target's +x side gives 90. This check
		// reads entry `LifeState`, not entry 0.
		tmpdeg = Mathf.Atan2((this.transform.position.x - ChrT.transform.position.x), this.transform.position.z - ChrT.transform.position.z)*(180f / Mathf.PI);
		if(atkParam.getAtkParamList(LifeState).Flags.AtkF.WAYTOBASEME)
		{
			// Uses the attacker's own yaw turned by 180, wrapped back into 0 to 360. For example,
			// a yaw of 270 gives 450, which becomes 90.
			tmpdeg = this.transform.rotation.eulerAngles.y+180;
			if(tmpdeg >= 360.0f)
			{
				tmpdeg -= 360.0f;
			}
		}
		Work.mDmgTurnDir = tmpdeg;
		if(Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.THROW) && mThrowAnimNoTmp < 0 && mTdownAnimNoTmp < 0)//投げ
		{
			// `Enum.Parse` throws if the name is not an `eANIMNO` member. An empty throw-down name
			// leaves the throw-down number unset.
			mThrowAnimNo = mThrowAnimNoTmp = (AnimBase.eANIMNO)Enum.Parse(typeof(AnimBase.eANIMNO), atkCtrl.AtkParamThrow.ThrowAnimName);
			if(atkCtrl.AtkParamThrow.TdownAnimName != string.Empty)
			{
				mTdownAnimNo = mTdownAnimNoTmp = (AnimBase.eANIMNO)Enum.Parse(typeof(AnimBase.eANIMNO), atkCtrl.AtkParamThrow.TdownAnimName);
			}
		}
		// THROUGH falls through to the hit and guard handling. PROCAFTER finishes the attack with
		// critical forced off. RETURN ends it without `atkExecAfter`.
		switch(atkExecThrow(atkCtrl, atkParam, ref ChrT, ref Work))
		{
		case ATKTHROWRET.THROUGH:
			break;
		case ATKTHROWRET.PROCAFTER://投げ成功
			atkExecAfter(atkCtrl, atkParam, ref ChrT, ref Work, vPos, vWay * -1.0f, false);
			return true;
		case ATKTHROWRET.RETURN:
			return false;
		default:
			break;
		}

		// NO_HIT attacks stop after throw handling, without damage, guard or the after step.
		if(Utility.tstFLAG(atkCtrl.ThrF, AtkCtrl.eTHR.NO_HIT))
		{
			return false;
		}

		//ジャストガード
		if(Utility.tstFLAG(ChrT.mEnableF, ChrDefine.ENABLEF.JUST_GUARD))
		{
			// A just guard needs both the target's enable flag and its JUST animation flag.
			// `checkGuard` then returns true straight away.
			bool isJust = false;
			if(Utility.tstFLAG(ChrT.mAn2F, ChrDefine.eAN2.JUST))
			{
				isJust = true;
			}

			if(isJust)
			{
				Work.mbJustGuard = true;
				Utility.orFLAG(ref Work.mPrgFT,  ChrDefine.ePRG.GUARD);

				if(!Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.NOTSOUSAI)
				&& !Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.NOTJUSTGUARD))
				{
					// Unless NOTSOUSAI or NOTJUSTGUARD is set, the attacker, not the target,
					// receives the SOUSAI state along with stiffness and air movement values taken
					// from the game parameters.
					Utility.orFLAG(ref mPr2F, (uint)ChrDefine.ePR2.SOUSAI);
                    mStiffWait = ChrDefine.eSTIFF.SOUSAI;
                    mStiffSousai = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSousaiStiff;
                    mAirDist = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSousaiAirDist;
                    mAirSpeed = App.LocalSystem<ActionSystem>.Instance.mGameParameter.mSousaiAirSpeed;

				}
			}
		}
		// The target's damage parameters are set before the guard decision, so both paths see the
		// values `setDamageParam` leaves in `Work`.
		ChrT.setDamageParam(atkCtrl, atkParam, ref Work, this);
		

		// False from `checkGuard` means the attack lands. A kengeki guard also reports false.
		if(!checkGuard(atkCtrl, atkParam, ChrT, ref Work))
		{
			atkExecHit(atkCtrl, atkParam, ref ChrT, ref Work);

            // The skill-data debuff is given only on the hit path. The stored integer is cast
            // straight to `eBuffType`, with value and time taken from the same skill entry.
            if (SpecialDebuffEffect != 0 )
            {
                ChrParam.AbilityParam tmpAbp = new ChrParam.AbilityParam();
                tmpAbp.Init();
                tmpAbp.abilityType = (ChrParam.BuffElement.eBuffType)SpecialDebuffEffect;
                tmpAbp.value = SpecialDebuffEffectValue;
                tmpAbp.time = SpecialDebuffEffectTime;
                //tmpAbm.InflictBuff -1 因為是破防 即 強制中斷造成的buff增加 並非 攻擊確認命中後再給予buff
                ChrT.GiveBuff(tmpAbp, false, -1);
                ChrT.BuffTrigerEffGenerate(tmpAbp.abilityType);
            }  
			// Hit stop is skipped on both paths when either the attacker's `mPr2F` or the attack
			// flags hold NO_HITSTOP. `setHit` is called only when `atkExecHitSlow` reports true.
			if (!Utility.tstFLAG(mPr2F, (uint)ChrDefine.ePR2.NO_HITSTOP)
			&& !Utility.tstFLAG(atkCtrl.Flag, AtkCtrl.eFLAG.NO_HITSTOP))
			{
				bool bHitSlow = false;
				bHitSlow = atkExecHitSlow(atkCtrl, atkParam, ChrT, Work);
				if(bHitSlow)
				{
					atkCtrl.setHit();
				}

                // The cut-in request needs a player attacker in its ATK animation and an attack
                // that enables the hit cut-in. It happens only on the hit path.
                if( Utility.tstFLAG(mChrF, ChrDefine.eCHR.PLAYER)
                    && Utility.tstFLAG(mAn2F,ChrDefine.eAN2.ATK)
                    && atkParam.mAtkParamList.HitUICutInExName)
                {
                    App.LocalSystem<ActionSystem>.Instance.ReqestCutInExName(this, ChrT, atkParam.mAtkParamList.HitUICutInExNameDelay, atkParam.mAtkParamList.HitUICutInExNameSlowRate, atkParam.mAtkParamList.HitUICutInExNameSlowTime, atkParam.mAtkParamList.HitUICutInExNameTextureId);
                }
			}
		}
		else
		{
			atkExecGuard(atkCtrl, atkParam, ref ChrT, ref Work);

			if (!Utility.tstFLAG(mPr2F, (uint)ChrDefine.ePR2.NO_HITSTOP)
			&& !Utility.tstFLAG(atkCtrl.Flag, AtkCtrl.eFLAG.NO_HITSTOP))
			{
				bool bHitSlow = false;
				bHitSlow = atkExecHitSlow(atkCtrl, atkParam, ChrT, Work);
				if(bHitSlow)
				{
					atkCtrl.setHit();
				}
			}
		}

        

        // Runs after both hit and guard, and is the only place where the rolled critical flag is
        // passed on.
        atkExecAfter(atkCtrl, atkParam, ref ChrT, ref Work, vPos, vWay * -1.0f, bCritical);
		
		return true;
	}

	/// <summary>
	/// Returns false at the first rule the attacker's or target's state fails, and true only when
	/// every rule passes. No state is changed here.
	/// </summary>
	public bool atkCheck(AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, CharacterCore ChrT)
	{
		//攻撃する側が何かしているとき
		if(Utility.tstFLAG(this.mNo2F, (uint)ChrDefine.eNO2.NO_ATK))
		{
			return false;
		}

		//喰らう側判定
		if(Utility.tstFLAG(ChrT.mNotF, (uint)ChrDefine.eNOT.ALL_DAMAGE))
		{
			return false;
		}
		if(Utility.tstFLAG(ChrT.mNotF, (uint)(ChrDefine.eNOT.NO_DAMAGE|ChrDefine.eNOT.NO_ATTACK)))
		{
			//無効状態のとき
			return false;
		}
        // ADVANCE attacks ask `isDamagable` with true, which may admit targets that other attacks
        // cannot reach.
        if (!ChrT.isDamagable(Utility.tstFLAG(atkCtrl.AtkF, (AtkCtrl.eATK.ADVANCE))))
		{
			return false;
		}

        // 攻撃リングマットレス
        if (Utility.tstFLAG(ChrT.mNo2F, (uint)ChrDefine.eNO2.NO_DAMAGE_RING))
        {
            // With the target's NO_DAMAGE_RING flag, ground attacks miss. The next two rules test
            // the attacker's own standing and guard flags, not the target's.
            if (Utility.tstFLAG(atkCtrl.AtkF, (AtkCtrl.eATK.GROUND)))
            {
                return false;
            }

            // 相手のDamageList(ActionScriptのRING_DAMAGE)で無効判定
            if (Utility.tstFLAG(mAnmF, ChrDefine.eANM.STAND))
            {
                return false;
            }
            
            // 同じくGuardListでの無効判定
            if (Utility.tstFLAG(mPrgF, (uint)ChrDefine.ePRG.GUARD))
            {
                return false;
            }

        }
		

		//通常技は立ち専用
		if(Utility.tstFLAG(atkCtrl.AtkF, AtkCtrl.eATK.GROUND)
		&& !Utility.tstFLAG(ChrT.mAnmF, ChrDefine.eANM.STAND)
		&& !Utility.tstFLAG(ChrT.mPrgF, (uint)(ChrDefine.ePRG.DASH)))
		{
			return false;
		}

		// Air attacks miss targets carrying the LAND or LANDA animation flags. HIGHJUMP attacks
		// miss on LANDA.
		if(Utility.tstFLAG(atkCtrl.AtkF, AtkCtrl.eATK.AIR)
		&& Utility.tstFLAG(ChrT.mAnmF, (ChrDefine.eANM.LAND|ChrDefine.eANM.LANDA)))
		{
			return false;
		}

		if(Utility.tstFLAG(atkCtrl.AtkF, AtkCtrl.eATK.HIGHJUMP)
		&& Utility.tstFLAG(ChrT.mAnmF, ChrDefine.eANM.LANDA))
		{
			return false;
		}

		// Down attacks hit only targets that are neither standing nor dashing.
		if(Utility.tstFLAG(atkCtrl.AtkF, AtkCtrl.eATK.DOWNATTACK))
		{
			if(Utility.tstFLAG(ChrT.mAnmF, ChrDefine.eANM.STAND)
            || Utility.tstFLAG(ChrT.mPrgF, (uint)(ChrDefine.ePRG.DASH)))
			{
				return false;
			}
		}

		// ONLY_DMGDWONSIDE attacks miss standing targets.
		if(Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.ONLY_DMGDWONSIDE) && Utility.tstFLAG(ChrT.mAnmF, ChrDefine.eANM.STAND))
		{
			return false;
		}

		//地上必殺の時は空中はクリティカル以外当たらない
		if(Utility.tstFLAG(atkCtrl.AtkF, AtkCtrl.eATK.SPATK_GROUND) && !Utility.tstFLAG(ChrT.mAnmF, (ChrDefine.eANM.STAND|ChrDefine.eANM.SQUAT|ChrDefine.eANM.UKEMI_UP)))
		{
			return false;
		}
		


		//攻撃の属性チェック
		if(!Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.DMG_NO_G) || Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.CNSM_GAUGE))
		{
			// The high, mid and low immunity flags are checked only when the attack lacks DMG_NO_G
			// or also has CNSM_GAUGE. Other attacks face the standing, squat and ukemi rule below
			// instead.
			switch(atkParam.Point)
			{
			case AtkCtrl.ePOINT.HIGH:
				if(Utility.tstFLAG(ChrT.mNotF, (uint)ChrDefine.eNOT.NO_HIGH))
				{return false;}
				break;
			case AtkCtrl.ePOINT.MID:	
				if(Utility.tstFLAG(ChrT.mNotF, (uint)ChrDefine.eNOT.NO_MID))
				{return false;}
				break;
			case AtkCtrl.ePOINT.LOW:
				if(Utility.tstFLAG(ChrT.mNotF, (uint)ChrDefine.eNOT.NO_LOW))
				{return false;}
				break;
			}
		}




		//下降にスイングを当てない
		if(!Utility.tstFLAG(atkCtrl.ThrF, AtkCtrl.eTHR.HIT_DOWNING_JUMP)
		&& Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.DMG_NO_G) && !Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.CNSM_GAUGE)
		&& Utility.tstFLAG(ChrT.mAnmF, (ChrDefine.eANM.STAND|ChrDefine.eANM.SQUAT|ChrDefine.eANM.UKEMI_UP)))
		{
			return false;
		}
		

		return true;
	}

	/// <summary>
	/// Returns true when the target guards. Rules are checked in order and the first match decides:
	/// kengeki guard (a hit), just guard, AUTOABS or DISABLE, a GUARD damage status, then the
	/// unblockable cases. After those come crouch and squat matches, GPNTONLY, and finally the
	/// target's guard type.
	/// </summary>
	bool checkGuard(AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, CharacterCore ChrT, ref AtkWork Work)
	{
		//根性ガードの場合はこれ以降のガード判定では処理しない
		if(Work.mbKengeki && ChrT.mKengekiStatus == ChrDefine.eKENGEKI_STATUS.GUARD)
		{
			Work.mbKengekiGuard = true;	
			return false;
		}
		if(Work.mbJustGuard)
		{
			return true;
		}



		if(ChrT.getGuardType() == ChrDefine.eGUARDTYPE.AUTOABS)
		{
			return true;
		}//特殊ガード　常にガード状態

		if(ChrT.getGuardType() == ChrDefine.eGUARDTYPE.DISABLE)
		{
			return true;
		}//もはや：　敵の登場演出中　終了まで常にガード状態と同じ(イベントリスナーの中で処理するための特殊ガード: といっても演出中はビジョンが動かないのに…）
        
		// The bool results are combined with a bitwise OR, so any jump, gravity or airborne
		// animation flag counts as in the air.
		bool isAir = 
            Utility.tstFLAG(ChrT.mPrgF,(uint)(ChrDefine.ePRG.JUMP|ChrDefine.ePRG.GRAVITY))
            |Utility.tstFLAG(ChrT.mAnmF,(uint)(ChrDefine.eANM.AIR|ChrDefine.eANM.JUMP_UP
                                               |ChrDefine.eANM.JUMP_DOWN|ChrDefine.eANM.JUMP_LAND));

		if(isAir)
		{
			// A damage status of GUARD on entry 0 forces a guard before the throw and unblockable
			// rules are even checked.
			if(atkParam.getAtkParamList(0).DmgStaAir == AtkCtrl.eDMGSTA.GUARD)
			{
				return true;
			}
		}else{
			if(atkParam.getAtkParamList(0).DmgStaLand == AtkCtrl.eDMGSTA.GUARD)
			{
				return true;
			}
		}


		if(Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.THROW))
		{
			return false;
		}//投げは不可能

		if(Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.ADV_GUARD) && isAir)
		{
			return false;
		}//空中ガード不可能の攻撃も不可

		if(Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.DMG_NO_G)
		&& !Utility.tstFLAG(atkCtrl.AtrF, AtkCtrl.eATR.CNSM_GAUGE))
		{
			return false;
		}//チャージ技もガード不能

		if (Utility.tstFLAG(ChrT.mAnmF, ChrDefine.eANM.CRCH))
        {
			// A crouching target guards mid attacks and attacks whose Point is 0. A squatting
			// target guards low attacks.
			if (atkParam.Point == 0	||  atkParam.Point == AtkCtrl.ePOINT.MID)
            {
				return true;
            }
        }

        if (Utility.tstFLAG(ChrT.mAnmF, ChrDefine.eANM.SQUAT))
        {
            if (atkParam.Point == AtkCtrl.ePOINT.LOW)
            {
                return true;
            }
        }

        if (ChrT.getGuardType() == ChrDefine.eGUARDTYPE.GPNTONLY)
        {
            return false;
        }//何が何でもガード不可　GPしか受けつけない　強制技などに対応するために存在

		//個別特殊条件
		if(!Utility.tstFLAG(ChrT.mAnmF, ChrDefine.eANM.GUARD_NO))
		{
			// Without GUARD_NO, the target's own `checkGuardCondition` must pass before its guard
			// type is consulted.
			if(!ChrT.checkGuardCondition())
            { 
                return false; 
            }//ガード不可の状態以上

			switch (ChrT.getGuardType())
			{
			case ChrDefine.eGUARDTYPE.AUTO:						//オートならガード
				return true;
			case ChrDefine.eGUARDTYPE.CONTINUE:					//連撃ガードなら受けているか
				// A CONTINUE guard holds only while the target's hit timer is above 0.0001, that
				// is, while it is still being hit.
				if(ChrT.mHitTimer > 0.0001f)
				{
					return true;
				}
				break;
			case ChrDefine.eGUARDTYPE.HI_MID:					//上中段（以下なら不可能）
				if(atkParam.Point != AtkCtrl.ePOINT.LOW)
				{
					return true;
				}

				break;
			case ChrDefine.eGUARDTYPE.LOW:						//屈んでてかつ下段だったらガードする
				if(!Utility.tstFLAG(ChrT.mAnmF, ChrDefine.eANM.STAND) && atkParam.Point == AtkCtrl.ePOINT.LOW)
				{//これなら！屈んだ時点で下段にしか対応しないのに・・・
					return true;
				}
				break;
			case ChrDefine.eGUARDTYPE.RANDOM:					//データ上では50/50だけど、恒久的にガードしたほうがよくね？
				if(ChrT.mbGuardRand)
				{
					return true;
				}
				break;
            case ChrDefine.eGUARDTYPE.MANUAL:
				// A MANUAL guard here counts only for CPU targets whose input data holds the value
				// 32768.
				if(ChrT.isCPU())
                {
					if(ChrT.mInput.isDat(32768))
                    {
						return true;
                    }
                }
                break;
			}
		}
		else
		{//ガード不可状態でもマニュアル状態
			// With GUARD_NO set, `checkGuardCondition` is not asked, and MANUAL, AUTO and CONTINUE
			// guard outright. GPNTONLY was already handled above.
			switch (ChrT.getGuardType())
			{
			case ChrDefine.eGUARDTYPE.MANUAL:
			case ChrDefine.eGUARDTYPE.AUTO:						//オートならガード
			case ChrDefine.eGUARDTYPE.CONTINUE:					//連撃ガードなら受けているか
				return true;
			case ChrDefine.eGUARDTYPE.HI_MID:					//上中段（以下なら不可能）
				if(atkParam.Point != AtkCtrl.ePOINT.LOW)
				{
					return true;
				}
				break;
			case ChrDefine.eGUARDTYPE.LOW:						//屈んでてかつ下段だったらガードする
				if(!Utility.tstFLAG(ChrT.mAnmF, ChrDefine.eANM.STAND) && atkParam.Point == AtkCtrl.ePOINT.LOW)
				{//これなら！屈んだ時点で下段にしか対応しないのに・・・
					return true;
				}
				break;
			case ChrDefine.eGUARDTYPE.RANDOM:					//データ上では50/50だけど、恒久的にガードしたほうがよくね？
				if(ChrT.mbGuardRand)
				{
					return true;
				}
				break;
			}

		}

		return false;
	}

	/// <summary>
	/// Returns false only when RAPID_CANCEL is clear, DAMAGE is set, and the guard state is not
	/// fully held, which means GUARD is missing, DMG_GUARD is missing, or IGNORE is set. Returns
	/// true in every other case.
	/// </summary>
	bool checkSameGuardHit()
	{
		if(!Utility.tstFLAG(mPrgF, (uint)ChrDefine.ePRG.RAPID_CANCEL))
		{
			if(!Utility.tstFLAG(mPrgF, (uint)ChrDefine.ePRG.GUARD)
			  ||!Utility.tstFLAG(mDmgF, (uint)ChrDefine.eDMG.DMG_GUARD)
			  ||Utility.tstFLAG(mDmgF, (uint)ChrDefine.eDMG.IGNORE)
			  )
			{
				if(Utility.tstFLAG(mPrgF, (uint)ChrDefine.ePRG.DAMAGE))
				{
					return false;
				}
			}
		}

		return true;
	}


	void culcPower(AtkCtrl atkCtrl, ChrParam.AtkParam atkParam, ref CharacterCore ChrT, ref AtkWork Work)
	{
		
	}
}
