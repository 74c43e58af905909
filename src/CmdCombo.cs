/*
 * Tracks several combo sequences at once, with one step counter per sequence. Each Exec checks
 * only the next expected step of every combo, records a match as the success and advances that
 * combo's counter; clearCombo resets either one counter or all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CmdCombo : CmdBuffer
{
	public class ComboStepInfo {
		public int				mStep;

		public ComboStepInfo()
		{
		}
		//リセット
		public void reset()
		{
			mStep = 0;
		}
	}

	private ComboList		mListComponent;
	private int				mNowCombo;
	private List<ActionList.ActionData> mComboBuffer;
	//コンボ番号でまとめたリスト
	private int						mComboTblNum;
	private ComboStepInfo[]			mComboStepInfoList;

	public ComboList List
	{
		get { return mListComponent; }
		set { mListComponent = value; }
	}

	public CmdCombo() : base()
	{
	}

	/// <summary>
	/// The table is built before base.init because base.init calls clear, which resets every entry.
	/// List must be set first so the table's size matches mComboList.
	/// </summary>
	public override void init( CharacterCore core )
	{
		mComboBuffer = new List<ActionList.ActionData>();
		if( List != null ){
			mComboTblNum = List.mComboList.Count;
			mComboStepInfoList = new ComboStepInfo[mComboTblNum];
			for( int i = 0; i < mComboTblNum; ++i ){
				mComboStepInfoList[i] = new ComboStepInfo();
			}
		}else{
			mComboTblNum = 0;
			mComboStepInfoList = null;
			mComboBuffer = null;
		}
		base.init( core );
	}
	public override void clear()
	{
		base.clear();
		clearCombo( -1 );
	}
	/// <summary>
	/// A negative no resets all counters and mNowCombo; otherwise no must be a valid combo index.
	/// </summary>
	public void clearCombo(int no)
	{
		if( no < 0 ){
			if( mComboBuffer != null ){
				mComboBuffer.Clear();
			}
			mNowCombo = 0;
		}
		if( mComboStepInfoList != null ){
			if( no < 0 ){
				for( int i = 0; i < mComboTblNum; ++i ){
					mComboStepInfoList[i].reset();
				}
			}else{
				mComboStepInfoList[no].reset();
			}
		}
	}

	//データの入力
	public void Exec()
	{
		if( List == null ){ return; }

		//コンボごとのループ
		int	no = 0;
		foreach( var Combo in List.mComboList )
		{
			// no advances in step with the foreach, so counters line up by position with
			// mComboList.
			int step = mComboStepInfoList[no].mStep;
			//ステップ番号の検索
			if( step >= Combo.mList.Count ){ no++; continue; }

			//コンボデータのタイミングチェック
			if( isCheckData( Combo.mList[step].param, (mCore.mCurrentAnim !=null ? (mCore.mCurrentAnim.AnimFrame >= App.LocalSystem<ActionSystem>.Instance.mGameParameter.mComboDatInputStart) : true) ) && 
				(mCore.mCurrentAnim == null || (mCore.mCurrentAnim.AnimFrame >= Combo.mList[step].param.InputFrameS && 
				mCore.mCurrentAnim.AnimFrame <= Combo.mList[step].param.InputFrameE)) )
			{
				// Reached when the buttons pass and the frame lies within InputFrameS..InputFrameE
				// inclusive (for example, 12 within 10..20). DAT buttons count as held only from
				// frame mComboDatInputStart on. Having no current animation passes both gates.
				setSuccess( Combo.mList[step] );
				mComboStepInfoList[no].mStep = step + 1;
			}
			no++;
		}
	}
}
