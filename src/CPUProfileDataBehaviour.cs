/*
 * Holds the two calculation objects derived from the owner's CPUProfile and fills them on demand.
 * Awake creates and prepares both, and CalculateCPUProfile runs the work pass before the data
 * pass, which takes the work results as input.
 */
using UnityEngine;


//! CPU計算用.
public class CPUProfileDataBehaviour:MonoBehaviour
{
	//--------------------------------------------------------------------------------

	//! オーナー.
	public CharacterCore mOwner;

	//--------------------------------------------------------------------------------

	//! プロファイルから達される計算データ.
	public CPUProfileDataWork mWork;

	//! プロファイルから達される計算データ2.
	public CPUProfileData mData;


	//--------------------------------------------------------------------------------

	//! プロファイルから達される計算データ.
	[Button("CalculateCPUProfile","CalculateCPUProfile")]
	public int calculateCPUProfile;

	//--------------------------------------------------------------------------------

	void Awake()
	{
		this.mOwner = this.transform.GetComponent<CharacterCore>();
		this.mWork = new CPUProfileDataWork();
		this.mWork.Awake();

		this.mData = new CPUProfileData();
		this.mData.Awake();
	}

	//! プロファイルから達される計算データ.
	public void CalculateCPUProfile()
	{

		CPUProfile tProfile = this.mOwner.mCPUProfile;
		// Without a profile on the owner, both calculation objects keep their previous values.
		if (tProfile == null) 
		{
			return;
		}

		this.mWork.CalcProfileData(tProfile);
		this.mData.CalcProfileData(tProfile , this.mWork);
	}
}
