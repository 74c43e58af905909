using System;
using System.Collections;

namespace Zenlavan.WebAPI
{
	/// <summary>
	/// <para>APIプロキシ基底クラス</para>
	/// <para>サーバーを介さず、APIを動作させる</para>
	/// </summary>
	public abstract class APIProxyBase : IDisposable, IAPIConnection
	{
		#region Functions

		/// <summary>
		/// リクエスト情報と処理FIXを引数に仮想のサーバー通信を行う。コルーチン対応
		/// </summary>
		protected abstract IEnumerator _StartConnect( APIContext context );

		/// <summary>
		/// リクエスト情報と処理FIXを引数に仮想のサーバー通信を行う。
		/// </summary>
		public EnhancedEnumerator StartConnect( APIContext context )
		{
			// Wraps the derived coroutine so callers can step it like any other request. The final
			// result arrives as an EndEnumerator.
			return _StartConnect( context ).AsEnhanced();
		}

		#endregion


		#region Create&Destroy

		/// <summary>
		/// デストラクタ(のフリ)
		/// </summary>
		~APIProxyBase()
		{
			// The finalizer passes false so that overrides can tell it apart from an explicit
			// Dispose call.
			Dispose( false );
		}

		/// <summary>
		/// このクラスのインスタンスで使用したリソースの解放。delete演算子
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
		}

		/// <summary>
		/// このクラスのインスタンスで使用したリソースの解放。
		/// </summary>
		public virtual void Dispose( bool disposing )
		{
		}

		#endregion
	}
}
