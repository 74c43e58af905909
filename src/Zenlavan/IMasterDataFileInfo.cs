using System;

namespace Zenlavan
{
	/// <summary>
	/// Local file of a master data table
	/// </summary>
	public interface IMasterDataFileInfo
	{
		// Ends with bool success
		EnhancedEnumerator LoadFromFile( Func<object[], object, EnhancedEnumerator> func, object funcArg, IBinaryConverter converter );
		// Reads the file's content into the cache
		EnhancedEnumerator FetchCache( IBinaryConverter converter );
		// Writes the cache to the file; ends with bool success
		EnhancedEnumerator SaveToFile( IBinaryConverter converter );
		void FlushCache();
	}
}
