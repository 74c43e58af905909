/*
 * Drives two scripted tutorial sequences in battle as small step machines. The first runs until
 * TutorialManager reports ZAKO_CLEAR, and the second until it reports INGAME_CLEAR. Each step
 * waits on a condition, such as battle start, defeats, the boss life ratio or a timer. It then
 * opens a numbered dialog, unlocks buttons or raises the enemy cap, and moves on by incrementing
 * its enum. Update must run every frame, because the timer is reduced by Time.deltaTime and the
 * conditions are polled.
 */
using UnityEngine;
using Zenlavan;
using App;

public class InGameTutorialSystem {

	public enum eFIRST_STEP
	{
		STEP_00,
		STEP_01,
		STEP_02,
		STEP_03,
		STEP_04,
		STEP_05,
		STEP_06,
		STEP_END
	};
	private eFIRST_STEP				mFirstStep;

	public enum eSECOND_STEP
	{
		STEP_00,
		STEP_01,
		STEP_02,
		STEP_03,
		STEP_04,
		STEP_05,
		STEP_06,
		STEP_07,
		STEP_END
	};
	private eSECOND_STEP			mSecondStep;

	/// <summary>
	/// Counts down in seconds rather than frames, since UpdateWaitFrame subtracts Time.deltaTime.
	/// </summary>
	private float					mWaitFrame;
	private bool					mbKenkiGaugeMax;
	/// <summary>
	/// Starts true and is cleared only in STEP_05 of the second sequence, so CheckKenkiAddDisable
	/// reports true until then.
	/// </summary>
	private bool					mbDisableKenkiButton = true;

	public void Update()
	{
		//	どちらの更新どちらかでしか使用しないらしい.
		if( !SingletonGO<TutorialManager>.Instance.ClearCheck( TutorialManager.TUTORIAL_STEP.ZAKO_CLEAR ) )
		{
			UpdateFirstTutorial();
		}
		else if( !SingletonGO<TutorialManager>.Instance.ClearCheck( TutorialManager.TUTORIAL_STEP.INGAME_CLEAR ) )
		{
			UpdateSecondTutorial();
		}
		// Runs even after both sequences are cleared, so a gauge-max flag left true keeps
		// refilling skill points.
		UpdateTutorialChr();
	}

	private void UpdateFirstTutorial()
	{
		switch( mFirstStep )
		{
		case eFIRST_STEP.STEP_00:
			mWaitFrame = 1.0f;
			mbDisableKenkiButton = true;
			LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.DisableBattleBtn( 1 );
			LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.DisableBattleBtn( 2 );
			LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.DisableBattleBtn( 3 );
			LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.DisableBattleBtn( 4 );
			LocalSystem<ActionSystem>.Instance.ActSysUI.mSupprotCardButton.DisableSupportBtn( 0 );
			mbKenkiGaugeMax = false;
			// Incrementing moves to the next enum value; the next case runs on a later Update
			// call, not this one.
			mFirstStep++;
			break;
		case eFIRST_STEP.STEP_01:
			if( LocalSystem<ActionSystem>.Instance.getStep() == ActionSystem.GStep.BATTLE )
			{
				UpdateWaitFrame();
				if( mWaitFrame <= 0.0f )
				{
					SingletonGO<TutorialManager>.Instance.StartDialog( 0 );
					mFirstStep++;
				}
			}
			break;
		case eFIRST_STEP.STEP_02:
			if( LocalSystem<ActionSystem>.Instance.mSmashModeParameter.DestroyCount > 0 )
			{
				LocalSystem<ActionSystem>.Instance.mSmashModeParameter.mSubstance.EnemyMax = 3;
				mWaitFrame = 1.0f;
				mFirstStep++;
			}
			break;
		case eFIRST_STEP.STEP_03:
			UpdateWaitFrame();
			if( mWaitFrame <= 0.0f )
			{
				// The timer is left at zero, so STEP_04's wait is already over and dialog 2 opens
				// on the very next Update.
				mWaitFrame = 0.0f;
				SingletonGO<TutorialManager>.Instance.StartDialog( 1 );
				//	ゲームとしても開放する。
				LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.EableBattleBtn( 1 );
				LocalSystem<ActionSystem>.Instance.ActSysUI.mSupprotCardButton.EableSupportBtn( 0 );
				mFirstStep++;
			}
			break;
		case eFIRST_STEP.STEP_04:
			UpdateWaitFrame();
			if( mWaitFrame <= 0.0f )
			{
				SingletonGO<TutorialManager>.Instance.StartDialog( 2 );
				mFirstStep++;
			}
			break;
		case eFIRST_STEP.STEP_05:
			// DestroyCount above 3 means at least four defeats. No case handles STEP_06, so the
			// first sequence then stays idle until ZAKO_CLEAR is reported.
			if( LocalSystem<ActionSystem>.Instance.mSmashModeParameter.DestroyCount > 3 )
			{
				LocalSystem<ActionSystem>.Instance.mSmashModeParameter.mSubstance.EnemyMax = 5;
				mWaitFrame = 1.0f;
				mFirstStep++;
			}
			break;
		}

	}
	

	public void UpdateSecondTutorial()
	{

		switch( mSecondStep )
		{
		case eSECOND_STEP.STEP_00:
			mWaitFrame = 1.0f;
			mbDisableKenkiButton = true;
			// Button 1 is not disabled here, so it stays usable from the start of the second
			// sequence.
			LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.DisableBattleBtn( 2 );
			LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.DisableBattleBtn( 3 );
			LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.DisableBattleBtn( 4 );
			mbKenkiGaugeMax = false;
			mSecondStep++;
			break;
		case eSECOND_STEP.STEP_01:
			if( LocalSystem<ActionSystem>.Instance.getStep() == ActionSystem.GStep.BATTLE )
			{
				UpdateWaitFrame();
				if( mWaitFrame <= 0.0f )
				{
					SingletonGO<TutorialManager>.Instance.StartDialog( 0 );
					mSecondStep++;
				}
			}
			break;
		case eSECOND_STEP.STEP_02:
			// Boss life over max life: for example, 690 of 1000 gives 0.69 and passes the 0.7
			// check. The float casts keep the division fractional. rate is declared here but
			// scoped to the whole switch, so later cases reuse it.
			float rate = ( float )LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore.mStatus.Life / ( float )LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore.mStatus.mMaxLife;
			if( rate < 0.7f )
			{
				mWaitFrame = 0.2f;
				mSecondStep++;
			}
			break;
		case eSECOND_STEP.STEP_03:
			UpdateWaitFrame();
			if( mWaitFrame <= 0.0f )
			{
				SingletonGO<TutorialManager>.Instance.StartDialog( 1 );
				//	ゲームとしても開放する。
				LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.EableBattleBtn( 2 );
				LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.EableBattleBtn( 3 );
				mSecondStep++;
			}
			break;
		case eSECOND_STEP.STEP_04:
			rate = ( float )LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore.mStatus.Life / ( float )LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore.mStatus.mMaxLife;
			if( rate < 0.4f )
			{
				mWaitFrame = 0.2f;
				mSecondStep++;
			}
			break;
		case eSECOND_STEP.STEP_05:
			UpdateWaitFrame();
			if( mWaitFrame <= 0.0f )
			{
				SingletonGO<TutorialManager>.Instance.StartDialog( 2 );

				//	ゲームとしても解禁する。
				mbDisableKenkiButton = false;
				// From here on, UpdateTutorialChr sets the current player's skill points to their
				// maximum every frame.
				mbKenkiGaugeMax = true;
				mSecondStep++;
			}
			break;
		case eSECOND_STEP.STEP_06:
			rate = ( float )LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore.mStatus.Life / ( float )LocalSystem<ActionSystem>.Instance.mSmashModeParameter.BossCore.mStatus.mMaxLife;
			if( rate < 0.1f )
			{
				mWaitFrame = 0.2f;
				mSecondStep++;
			}
			break;
		case eSECOND_STEP.STEP_07:
			UpdateWaitFrame();
			if( mWaitFrame <= 0.0f )
			{
				SingletonGO<TutorialManager>.Instance.StartDialog( 3 );
				//	ゲームとしても開放する。
				LocalSystem<ActionSystem>.Instance.ActSysUI.mActButton.EableBattleBtn( 4 );
				mSecondStep++;
			}
			break;
		}

	}

	private void UpdateTutorialChr()
	{
		
		if( CheckKenkiGaugeMax() )
		{
			LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr().mStatus.mSkillPoint = LocalSystem<ActionSystem>.Instance.GetCurrentPlayerChr().mStatus.MaxSkillPoint;
		}
	}

	private void UpdateWaitFrame()
	{
		// Counts down only while positive and clamps at zero, so a check of <= 0 succeeds once the
		// time has elapsed.
		if( mWaitFrame > 0.0f )
		{
			mWaitFrame -= Time.deltaTime;
			if( mWaitFrame < 0.0f )
			{
				mWaitFrame = 0.0f;
			}
		}
	}


	public bool	CheckKenkiAddDisable()
	{
		return mbDisableKenkiButton;
	}


	public bool	CheckKenkiGaugeMax()
	{
		return	 mbKenkiGaugeMax;
	}
}
