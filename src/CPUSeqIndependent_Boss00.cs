using TALVORA.Common;
using TALVORA.HitCheck;

using App;
using App.UI;


using ChrAttribute = CharacterDefine.ATTRIBUTE;
using CharacterInstanceInfoTable = TALVORA.Mst.CharacterPresetArray.Param;
using CHR_CLASS = ChrDefine.eClassType;
using CharacterGrowDataTable = ParamGrowDataArray.Param;
using CharacterLevelDataTable = SkillLevelUpArray.Param;
using CharacterBaseTable = CharacterDataArray.Param;
using CharacterMasterTable = CharacterMasterArray.Param;
using AnnounceTable = AnnounceMessageArray.Param;

using ACT_TYPE = DataDefine.BATTLE_TYPE;

/// <summary>
/// Boss with no changes of its own; every override just calls the base behaviour.
/// </summary>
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
