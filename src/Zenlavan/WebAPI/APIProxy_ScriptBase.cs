/*
 * Runs an API inside a Lua script rather than on a server. The constructor wraps the script named
 * by ScriptFilename in a ScriptModule. Each connect call picks a function name from the context,
 * calls that function with the context as its argument, drains whatever coroutine it returns and
 * wraps the final value in an EndEnumerator.
 */
using System.Collections;
using System.Collections.Generic;
using SLua;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// <para>APIプロキシ基底Lua版</para>
	/// <para>サーバーを介さず、APIを擬似的にGameObjectに実装するインターフェイス</para>
	/// </summary>
	public abstract class APIProxy_ScriptBase : APIProxyBase
	{
		/// <summary>
		/// 呼び出すスクリプトファイル名
		/// </summary>
		public abstract string ScriptFilename{ get; }
		
		/// <summary>
		/// ↑で指定されたスクリプトファイルをラップする変数
		/// </summary>
		protected ScriptModule scriptModule;
		/// <summary>
		/// スクリプトファイル内で定義されている関数名のうち、処理をしめす文字列からFunctionNameを返す
		/// </summary>
		protected abstract string getFunctionName( APIContext context );


		#region Actions
		
		/// <summary>
		/// スクリプトファイル内の関数を動作させます。
		/// </summary>
		protected override IEnumerator _StartConnect( APIContext context )
		{
			// The module is null when the constructor hit a script error or after Dispose, so the
			// proxy answers api_not_found instead of calling into it.
			if( scriptModule == null ){
				DebugLog.PrintErrorZenlavan( "ScriptModule instance not found" );
				yield return new EndEnumerator( new APIResponse( "0", "api_not_found" ) );
				yield break;
			}

			string funcName = getFunctionName( context );
			if( string.IsNullOrEmpty( funcName ) ){
				DebugLog.PrintErrorZenlavan( "FunctionName is null or empty" );
				yield return new EndEnumerator( new APIResponse( "0", "api_not_found" ) );
				yield break;
			}

			object ret = scriptModule.Call( funcName,
				true, // コルーチンで返すオプション
				context // functionNameに渡す引数
			);

			// The call may return a plain IEnumerator, an EnhancedEnumerator or a direct value;
			// both enumerator kinds are forwarded step by step, and their last Current is taken as
			// the result.
			object result = null;
			if( ret is IEnumerator ){
				// handle IEnumerator
				IEnumerator ienum = ret as IEnumerator;
				while( ienum.MoveNext() ) yield return ienum.Current;
				result = ienum.Current;
			}
			else if( ret is EnhancedEnumerator ){
				// handle EnhancedEnumerator
				EnhancedEnumerator eenum = ret as EnhancedEnumerator;
				while( eenum.MoveNext() ) yield return eenum.Current;
				result = eenum.Current;
			}
			else{
				result = ret;
			}

			// A script that returns or ends with nothing still produces an api_not_found response.
			if( result == null ) result = new APIResponse( "0", "api_not_found" );
			yield return new EndEnumerator( result );
		}

		#endregion
		

		#region Create&Destroy

		/// <summary>
		/// 各派生クラスで scriptModule だけセットアップしたい場合用
		/// </summary>
		protected APIProxy_ScriptBase()
		{
			scriptModule = new ScriptModule( ScriptFilename );

			if( scriptModule.ConstructorResult is ScriptModule.SPResult_Error ){
				DebugLog.PrintErrorZenlavan( "ScriptModule constructor error" );
				Dispose( true );
				return;
			}
		}

		/// <summary>
		/// このクラスのインスタンスで使用したリソースの解放。
		/// </summary>
		public override void Dispose( bool disposing )
		{
			if( scriptModule != null ){
				scriptModule.Dispose();
				scriptModule = null;
			}
		}

		#endregion

	}
}
