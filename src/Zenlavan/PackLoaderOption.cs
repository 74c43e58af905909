namespace Zenlavan
{
	/// <summary>
	/// Options for loading a pack group: how its file list is encoded
	/// </summary>
	public class PackLoaderOption
	{
		public PackUtility.Version PackVersion = PackUtility.Version.Default;
		public bool EnableCryptEx;

		// A null option means the defaults
		public static PackUtility.Version GetPackVersion( PackLoaderOption option )
		{
			return option != null ? option.PackVersion : PackUtility.Version.Default;
		}

		public static bool IsEnableCryptEx( PackLoaderOption option )
		{
			return option != null && option.EnableCryptEx;
		}
	}
}
