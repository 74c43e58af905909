namespace Zenlavan
{
	/// <summary>
	/// Settings of single resource downloads
	/// </summary>
	public static class DownloadResourceManager
	{
		public class DownloadOption
		{
			public DownloadOption( bool forceDownload, bool updateCache, bool noCache, bool loadETag )
			{
				ForceDownload = forceDownload;
				UpdateCache = updateCache;
				NoCache = noCache;
				LoadETag = loadETag;
			}

			public bool ForceDownload { get; private set; }		// download even when the file is cached
			public bool UpdateCache { get; private set; }		// replace the cached file by a new download
			public bool NoCache { get; private set; }			// don't use the cached file
			public bool LoadETag { get; private set; }			// ask with the version suffix (cache validator)
		}
	}
}
