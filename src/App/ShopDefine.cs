using UnityEngine;

/**
 * @file name:   Assets/Scrits/App/ShopDefine.cs
 * @brief  ショップデファイン
 */
namespace App {
	/**
	 * @class   ShopDefine
	 * @brief   ショップ定義 
	 */
    public class ShopDefine {
        /// <summary>
        /// コンストラクタ
        /// </summary>
		public ShopDefine() {
		}

        /// <summary>
        /// ユニット構造体
        /// </summary>
		public struct Unit {
			/// <summary>
			/// Kept apart from MaxStockNum; the table sets it higher, such as 50 against 10.
			/// </summary>
			public int BuyLimNum;    ///< int 購入制限数
			public int BuyPrice;     ///< int 購入価格
			/// <summary>
			/// Entries of equal price may still differ here: the two 3000 entries hold 2 and 1.
			/// </summary>
			public int MaxStockNum;  ///< int 最大有数
		}
		
		/**
		 * パラメータ表
		 */
		public static readonly Unit[] UnitPrm = {
			new Unit() { BuyLimNum = 0,   BuyPrice = 0,    MaxStockNum = 0 },

			new Unit() { BuyLimNum = 100, BuyPrice = 3,    MaxStockNum = 100 },
			new Unit() { BuyLimNum = 100, BuyPrice = 3,    MaxStockNum = 100 },

			new Unit() { BuyLimNum = 50,  BuyPrice = 30,   MaxStockNum = 10 },
			new Unit() { BuyLimNum = 50,  BuyPrice = 30,   MaxStockNum = 10 },

			new Unit() { BuyLimNum = 20,  BuyPrice = 3000, MaxStockNum = 2 },
			new Unit() { BuyLimNum = 20,  BuyPrice = 3000, MaxStockNum = 1 },
		};
    }
}
