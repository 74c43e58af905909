/// <summary>
/// Declares only an empty constructor, so CPUSeqIndependent behavior applies unchanged.
/// </summary>
public class CPUSeqIndependent_PL0001 : CPUSeqIndependent
{
	public CPUSeqIndependent_PL0001()
	{
	}
}
