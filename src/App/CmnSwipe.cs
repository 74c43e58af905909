using System;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	/// <summary>
	/// 汎用のスワイプのスクリプト.
	/// </summary>
	public class CmnSwipe : MonoBehaviour
	{
		public delegate bool DCheckClickStart(Vector3 aPos);

		/// <summary>
		/// This is a threshold in screen pixels, scaled by mScaleRectTransform when one is set; a
		/// move must exceed it to count.
		/// </summary>
		public const float mSwipeDirectionDef = 30.0f;

		#region member
		/// <summary>
		/// 上下左右のフリック方向.
		/// </summary>
		public enum eDirection{
			Non = 0,
			Right,
			Left,
			Up,
			Down,
		}
		/// <summary>
		/// mTouchStartPos 取得済
		/// </summary>
		private bool mClickStart = false;
		/// <summary>
		///  スワイプの開始位置
		/// </summary>
		private Vector3 mTouchStartPos;
		/// <summary>
		/// スワイプの終了位置
		/// </summary>
		private Vector3 mTouchEndPos;
		/// <summary>
		/// 一番最後にスワイプした時の方向
		/// </summary>
		private eDirection mLastHorizon;
		/// <summary>
		/// 一番最後  縦スワイプした時の 上下 方向
		/// </summary>
		private eDirection mLastVertical;
		/// <summary>
		/// スワイプを取るかどうかを判定するのスワイプの差の 半径
		/// 
		/// 10くらいなら  最低限の乗り込みスワイプで取れると思います。
		/// 40はフリックされた感覚がありますが、しっかりしたフリック動作です。。
		/// 50はしっかりしたフリックが必要で少し大きく感じます。。
		/// </summary>
		protected float mSwipeDirection = mSwipeDirectionDef;
		/// <summary>
		/// スワイプが終わった時の実行メソッド
		/// </summary>
		protected Action<eDirection, eDirection, Vector3> mSwipeExecAction;
		/// <summary>
		/// ピンチインとかズームアウトとか 画面の大きさを変更するスクリプトを Canvas直下におくと、
		/// スワイプの大きさが小さくなったり大きくなったりするので、
		/// 対応用の Rect
		/// </summary>
		protected RectTransform mScaleRectTransform;
		/// <summary>
		/// enable 処理制御
		/// </summary>
		protected DCheckClickStart mCheckClickPos;
		#endregion

		// Use this for initialization
		void Start ()
		{
	
		}
		
		// Update is called once per frame
		void Update ()
		{
			UpdateSwipe();
		}

		/// <summary>
		/// 前回の Update から今の Update までに 左にスワイプとかズームインとかのチェック
		/// </summary>
		private void checkSwipe () {
			
			if(Input.GetKeyDown(KeyCode.Mouse0)){//++++ スワイプの最初の座標取得
				Vector3 curPos = new Vector3(Input.mousePosition.x ,  Input.mousePosition.y  , Input.mousePosition.z );
				// A check that returns false ignores the press entirely, so the following release
				// produces no swipe.
				if( mCheckClickPos!=null && !mCheckClickPos(curPos) ){
					return;
				}
				
				mClickStart = true ;
				mTouchStartPos = curPos;
			}

			//++++ スワイプの終わりの座標取得、方向取得、方向をもとに実施、
			if( Input.GetKeyUp(KeyCode.Mouse0)  ){
				// A release without an accepted press is ignored, which also drops presses that
				// began before this component was enabled.
				if(mClickStart)
				{
					mTouchEndPos = new Vector3(Input.mousePosition.x ,  Input.mousePosition.y  , Input.mousePosition.z );
					
					getDirection();
				}
			}
			
		}

		/// <summary>
		/// スワイプの方向を取得
		/// </summary>
		private void getDirection () {

			float differenceX =  mTouchEndPos.x - mTouchStartPos.x;

			float differenceY =  mTouchEndPos.y - mTouchStartPos.y;
			
			////小さな画面で操作するとスワイプしているのに範囲外とか出るので、 画面の倍率でスワイプが反映されるように計算しました。
			
			if( mScaleRectTransform != null){
				
				float scale_x = 1.0f / mScaleRectTransform.localScale.x;
				// Both axes use localScale.x, so with non-uniform scaling the vertical distance
				// follows the x scale. For example, a scale of 0.5 doubles a 20 px move to 40.
				float scale_y = 1.0f / mScaleRectTransform.localScale.x;
				
				differenceX *= scale_x;
				differenceY *= scale_y;
				
			}

			mLastHorizon = eDirection.Non;
			// Strict comparisons: with a threshold of 30, a move of exactly 30 reports Non.
			// Horizontal and vertical are judged separately, so a diagonal reports both.
			if( mSwipeDirection < differenceX ){
				mLastHorizon = eDirection.Right;
			}else if( -mSwipeDirection > differenceX  ){
				mLastHorizon = eDirection.Left;
			}

			mLastVertical = eDirection.Non;
			if( mSwipeDirection < differenceY ){
				mLastVertical =eDirection.Up;
			}else if(-mSwipeDirection > differenceY ){
				mLastVertical = eDirection.Down;
			}

			if( mSwipeExecAction!=null ){
				mSwipeExecAction(mLastHorizon, mLastVertical, mTouchEndPos);
			}
			
			// The start flag is cleared after the callback runs, so a new swipe needs a new press.
			mClickStart = false;
		}

		/// <summary>
		/// スワイプ初期化
		/// </summary>
		/// <param name="aExecAction"></param>
		/// <param name="amSwipeDirection"></param>
		/// <param name="aScaleRef"></param>
		/// <param name="aCheckClickPos"></param>
		public void Initial( Action<eDirection,eDirection, Vector3> aExecAction= null,
		                    float amSwipeDirection = mSwipeDirectionDef,
		                    RectTransform aScaleRef=null,
		                    DCheckClickStart aCheckClickPos=null ){
			
			mSwipeDirection= amSwipeDirection ;
			mSwipeExecAction = aExecAction ;
			mScaleRectTransform = aScaleRef ;
			mCheckClickPos = aCheckClickPos ;
		}

		/// <summary>
		/// 更新 スワイプのチェック辺り
		/// </summary>
		public virtual void UpdateSwipe () {
			checkSwipe();
		}
	}
}
