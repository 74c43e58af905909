/*
 * Counts nested pause requests and applies the net state to Time.timeScale once per frame. Static
 * ReqPause only records the wanted state and sets a pending flag; LateUpdate then applies
 * timeScale 0 or 1 and sets the flag GetPause reads, so GetPause lags a request until that frame's
 * LateUpdate.
 */
using UnityEngine;

public class PauseBase : App.LocalSystem<PauseBase>
{
	/// <summary>
	/// 物理更新用フラグ 変更のたびにTimescaleを変更してください
	/// </summary>
	private static bool mPause;

	/// <summary>
	/// ゲームループを止めているかを返す
	/// </summary>
	private static bool mIsPause;

	/// <summary>
	/// ポーズ処理を呼んだ数(ゲームループを止める処理)
	/// </summary>
	private static int  mPauseCnt;
	private static bool mReqPause = false;
	
	protected override void Awake()
	{
		if (!CheckInstance())
		{
			return;
		}

		mReqPause   = false;
		mPause      = false;
		mIsPause    = false;
		mPauseCnt   = 0;
	}
	
	void LateUpdate()
	{
		//--- 必要なら物理更新をポーズ・再開する（どちらかと言えばこっちのポーズが本番で、物理更新は念のため止めてある（前まではゲームループの方を変更してた））
		if (mReqPause)
		{
			if (mPause)
			{
				Time.timeScale = 0;
				mIsPause = true;
			}
			else
			{
				Time.timeScale = 1;
				mIsPause = false;
			}

			mReqPause = false;
		}
	}

	/// <summary>
	/// ゲームループのPause処理を行う
	/// </summary>
	/// <param name="bPause"></param> 
	/// <param name="bAbs"></param>一切数えずにPauseしたいなら true
	public static void ReqPause(bool bPause, bool bAbs = false)
	{
		if(bAbs)
		{
			if (mPause == bPause)
			{
				//--- 変化なし
				return;
			}
		}
		else
		{
			if (mPause == bPause)
			{
				//--- 変化なし（今がPause）
				if(mPause)
				{
					//--- Pauseは重ね指示を受け付ける
					mPauseCnt++;
				}
				return;
			}
			else
			{
				//--- 変化することになる
				if(!bPause)
				{
					//--- 解除方向だけは重ねられる
					mPauseCnt--;
				}
				if(mPauseCnt > 0)
				{
					//--- 重ね指示が残っている
					return;
				}
			}
		}

		mReqPause = true;
		mPause    = bPause;
		if(mPause)
		{
			mPauseCnt = 1;
		}
		else
		{
			mPauseCnt = 0;
		}
	}

	/// <summary>
	/// 現在ポーズ中かを返す
	/// </summary>
	/// <returns></returns>
	public static bool GetPause()
	{
		return mIsPause;
	}
	
}
