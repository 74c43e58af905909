/// <summary>
/// A skill whose cut-in has been asked for, kept by ActionUI_CutInSkill.
/// </summary>
public class CutInSkillRegist
{
}
