/*
 * Scene base whose lifecycle hooks pass through a ScriptModuleContext, which gets each handler's
 * name along with the C# method. Starting the scene first runs SetupScript, which loads the script
 * bytes via the context and runs them with an expansion table holding a context dictionary
 * (component, gameObject, parentScene). StartScene is called only if that setup succeeds. The
 * Query_* methods answer the context's queries for file, function and expansion names and size its
 * per-function cache. Parameters are stored in and read from the context.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Zenlavan
{
	public abstract class ScriptSceneBase : Zenlavan.SceneBase, IQueryScriptModuleContext
	{
		/// <summary>
		/// Indices into the array from Query_CreateValidFunctionCache. _Max sizes that array, so
		/// new entries must go before it. StartScene and DestroyScene pass -1 instead of an index.
		/// </summary>
		protected enum ValidFunctionName
		{
			UpdateScene = 0,
			PauseScene,
			ResumeScene,
			ExceptionScene,
			EndSubSceneNotify,
			UpdateContext,
			_Max
		}

		[SLua.DoNotToLua()]
		public ScriptSceneBase() : base()
		{
			_scriptModuleContext = new ScriptModuleContext( this );
		}

		public bool ScriptLoaded { get { return _scriptModuleContext.ScriptLoaded; } }

		/// <summary>
		/// The "context" key goes through Query_GetScriptExpansionName, so a subclass that renames
		/// expansions also renames this entry.
		/// </summary>
		protected virtual Dictionary<string, object> getScriptExpansion()
		{
			Dictionary<string, object> expansion = new Dictionary<string, object> ();
			expansion[ Query_GetScriptExpansionName( "context" ) ] = Query_GetScriptContext();
			return expansion;
		}

		[SLua.DoNotToLua()]
		public virtual object AwakeScript( ScriptModule scriptModule = null, string scriptName = null, bool fileNotFoundError = true )
		{
			string filename;
			byte[] bytes;
			if ( ! _scriptModuleContext.CreateScript( out filename, out bytes, scriptModule, scriptName, fileNotFoundError ) )
				return new ScriptModule.SPResult_FileNotFound();
			return _scriptModuleContext.ScriptModule.DoAddBuffer( bytes, filename, getScriptExpansion() );
		}

		protected override void cleanup()
		{
			_scriptModuleContext.ClearScriptModule();
		}

		public virtual bool SetupScript()
		{
			return ! (AwakeScript() is Zenlavan.ScriptModule.SPResultBase);
		}

		protected override void wrappedStartScene()
		{
			if ( SetupScript() )
				_scriptModuleContext.CallFunctionWithScript( StartScene, "StartScene", -1 );
		}
		/// <summary>
		/// The delegate is built once and kept, so each update reuses it instead of allocating a
		/// new delegate from the method group.
		/// </summary>
		private ScriptModuleContext.CallFunctionDelegate _sceneCache_Update = null;
		protected override void wrappedUpdateScene()
		{
			if ( _sceneCache_Update == null ) _sceneCache_Update = UpdateScene;
			_scriptModuleContext.CallFunctionWithScript( _sceneCache_Update, "UpdateScene", (int)ValidFunctionName.UpdateScene );
		}

		protected override void wrappedDestroyScene()
		{
			_scriptModuleContext.CallFunctionWithScript( DestroyScene, "DestroyScene", -1 );
		}
		private ScriptModuleContext.CallFunctionDelegate _sceneCache_Pause = null;
		protected override void wrappedPauseScene()
		{
			if ( _sceneCache_Pause == null ) _sceneCache_Pause = PauseScene;
			_scriptModuleContext.CallFunctionWithScript( _sceneCache_Pause, "PauseScene", (int)ValidFunctionName.PauseScene );
		}
		private ScriptModuleContext.CallFunctionDelegate _sceneCache_Resume = null;
		protected override void wrappedResumeScene()
		{
			if ( _sceneCache_Resume == null ) _sceneCache_Resume = ResumeScene;
			_scriptModuleContext.CallFunctionWithScript( _sceneCache_Resume, "ResumeScene", (int)ValidFunctionName.ResumeScene );
		}

		protected override void wrappedExceptionScene( System.Exception e )
		{
			// The C# handler runs only when CallScript returns false. The script receives the
			// exception as its string form.
			if ( ! _scriptModuleContext.CallScript( "ExceptionScene", (int)ValidFunctionName.ExceptionScene, e.ToString() ) )
				ExceptionScene( e );
		}

		protected override void wrappedEndSubSceneNotify( Zenlavan.SceneBase endScene, Zenlavan.SceneBase.EndStatus endStatus, object resultParam )
		{
			if ( ! _scriptModuleContext.CallScript( "EndSubSceneNotify", (int)ValidFunctionName.EndSubSceneNotify, endScene, endStatus, resultParam ) )
				EndSubSceneNotify( endScene, endStatus, resultParam );
		}

		protected override object querySetObject( object obj, string key )
		{
			return SLua.LuaTools.NormalizeObject( obj, key );
		}
		public object getParam( string name )
		{
			return _scriptModuleContext.GetParam( name );
		}

		public bool paramExists( string name )
		{
			return _scriptModuleContext.ParamExists( name );
		}

		public void setParam( string name, object obj )
		{
			_scriptModuleContext.SetParam( name, obj );
		}

		[SLua.DoNotToLua()]
		public virtual bool?[] Query_CreateValidFunctionCache()
		{
			// One nullable slot per ValidFunctionName entry, each starting as null.
			return new bool?[(int)ValidFunctionName._Max];
		}

		[SLua.DoNotToLua()]
		public virtual int Query_GetUpdateContextIndex()
		{
			return (int)ValidFunctionName.UpdateContext;
		}

		/// <summary>
		/// A null scriptName falls back to the type's full name, e.g. "Zenlavan.TitleScene".
		/// </summary>
		[SLua.DoNotToLua()]
		public virtual string Query_GetScriptFilename( string scriptName )
		{
			if ( scriptName != null )
				return scriptName;
			return this.GetType().FullName;
		}

		[SLua.DoNotToLua()]
		public virtual string Query_GetScriptFunctionName( string functionName )
		{
			return functionName;
		}

		[SLua.DoNotToLua()]
		public virtual string Query_GetScriptExpansionName( string expansionName )
		{
			return expansionName;
		}

		[SLua.DoNotToLua()]
		public virtual Dictionary<string, object> Query_GetScriptContext()
		{
			// A new dictionary is built on every call and captures _parentScene as it is at that
			// moment.
			Dictionary<string, object> context = new Dictionary<string, object> ();
			context[ "component" ] = this;
			context[ "gameObject" ] = gameObject;
			context[ "parentScene" ] = _parentScene;
			return context;
		}

		protected ScriptModuleContext _scriptModuleContext;
	}
}
