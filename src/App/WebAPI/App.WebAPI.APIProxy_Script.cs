/*
 * Routes every proxy call to the script at "$/APIProxy/Main" and always names "StartConnect" as
 * its entry function, ignoring the context passed in.
 */
using Zenlavan;
using Zenlavan.WebAPI;


namespace App.WebAPI
{
	public class APIProxy_Script : APIProxy_ScriptBase
	{
		public override string ScriptFilename { get { return "$/APIProxy/Main"; } }

		protected override string getFunctionName( Zenlavan.WebAPI.APIContext context )
		{
			return "StartConnect";
		}
	}
}
