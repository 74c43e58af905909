/// <summary>
/// Adds nothing to CPUSeqEscapeHell; only an empty constructor is declared.
/// </summary>
public class CPUSeqEscapeHell_PL0002 : CPUSeqEscapeHell
{
	public CPUSeqEscapeHell_PL0002()
	{
	}
}
