
/*
 * A boss sequence whose overrides all pass straight to CPUSeqIndependent_BossBase, so its
 * approach, attack, wait and phase-change behaviour is the base's.
 */
using App;




public class CPUSeqIndependent_Boss00 : CPUSeqIndependent_BossBase
{
	public CPUSeqIndependent_Boss00() : base() { }

	public override void awake()
	{
		base.awake();		
	}

	/**
	*　近づく.
	*/
	public override bool Approach(float distance)
	{
		return base.Approach(distance);
	}

	/**
	* 攻撃
	*/
	public override bool Attack()
	{
		return base.Attack();
	}

	/**
	*　待機
	*/
	public override bool Wait()
	{
		return base.Wait();
	}

	public virtual bool CheckUniqueThink()
	{
		return false;
	}

	public override bool TypeChange()
	{
		return base.TypeChange();
	}
}
