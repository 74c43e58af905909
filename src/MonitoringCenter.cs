/*
 * Gives a horizontal NGUI scroll list a depth effect. Each frame, every grid item is scaled down
 * and darkened in proportion to its distance from a base position taken from the grid's x offset.
 * Start caches the scroll view, grid and child list, and Init repeats those lookups after the UI
 * is set up.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonitoringCenter : MonoBehaviour
{

	UIScrollView mScrollView;
	List<Transform> mItemList;

	UIGrid mGrid;
	//基準の位置をアイテムの元位置、変更位置で管理する（修正値ありで）
	float mBasePos;
	//補正値
	float mRevision = 50;

	//最小倍率
	[SerializeField]
	float mMinScalse = 0.2f;
	//最大で黒くなる値
	[SerializeField]
	float mBlackColor = 0.5f;


	void Start () {
		mScrollView = NGUITools.FindInParents<UIScrollView> (gameObject);

		mGrid = GetComponent<UIGrid> ();

		if (mGrid != null) {
			mBasePos = Mathf.Abs (mGrid.transform.localPosition.x);
			mItemList = mGrid.GetChildList ();
		}
	}

	//UIの設定が終わった後に呼び出し
	public void Init () {
		mScrollView = NGUITools.FindInParents<UIScrollView> (gameObject);

		mBasePos = Mathf.Abs (mGrid.transform.localPosition.x);
		mItemList = mGrid.GetChildList ();
	}

	void Update () {
		if (mScrollView != null && mItemList.Count > 0) {
			//スクロールビューの移動値
			float moveX = mScrollView.transform.localPosition.x;

			//可変する値を格納（基準に対してを考える）
			float t;
			//倍率
			float scalse;
			//明度
			float colorLum;

			//それぞれのオブジェクトの移動して欲しい値に対して、補正を行う
			foreach (Transform trans in mItemList) {
				//自分のオブジェクトの初期位置＋移動値の差が設定した距離より大きければスケールや色を変える
				t = Mathf.Abs ((trans.transform.localPosition.x + moveX) - mBasePos);

				// Items within mRevision (50) units of the base keep full size and full
				// brightness.
				scalse = 1;
				colorLum = 1;

				//基準より大きければ
				if (t > mRevision) {

					//値の補正
					float numMag = (t - mRevision) / 200;

					if (numMag > 1) {
						numMag = 1;
					}


					// With the defaults, an item 150 units from the base gives numMag = (150 − 50)
					// / 200 = 0.5, a scale of 0.9 and a brightness of 0.75. At 250 or more units
					// numMag caps at 1, giving a scale of 0.8 and a brightness of 0.5.
					scalse = 1 - (mMinScalse * numMag);
					colorLum = 1 - (mBlackColor * numMag);

				}

				trans.transform.localScale = new Vector3 (scalse, scalse, scalse);

				// Each item is expected to have a button_Contents child with a UIWidget, which is
				// tinted to the gray level colorLum.
				trans.FindChild ("button_Contents").GetComponent<UIWidget> ().color = new Color (colorLum, colorLum, colorLum);
			}
		
		}
	}
}
