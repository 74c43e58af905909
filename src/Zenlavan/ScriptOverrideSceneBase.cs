/*
 * Loads the scene script like the base class, but with fileNotFoundError off.
 */
using UnityEngine;

namespace Zenlavan
{
	public abstract class ScriptOverrideSceneBase : Zenlavan.ScriptSceneBase
	{
		protected ScriptOverrideSceneBase()
		{}

		public override bool SetupScript()
		{
			return ! (AwakeScript( null, null, false ) is Zenlavan.ScriptModule.SPResultBase);
		}
	}
}
