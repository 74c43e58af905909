/// <summary>
/// Holds a static array of two face joint names.
/// </summary>
public class JointMask
{
	public static string[] Face = {
		"f_eye",
		"f_jaw",
	};
}
