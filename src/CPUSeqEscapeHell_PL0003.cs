/// <summary>
/// Declares only an empty constructor, so CPUSeqEscapeHell behavior applies unchanged.
/// </summary>
public class CPUSeqEscapeHell_PL0003 : CPUSeqEscapeHell
{
	public CPUSeqEscapeHell_PL0003()
	{
	}
}
