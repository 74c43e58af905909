/*
 * Shows an item or currency icon for one ItemInfo, with an optional count, background and frame.
 * SetDetail stores the item, and Setting picks a sprite by category. Points and money use fixed
 * names from the ICON_ITEM atlas, and materials use their own icon name. Type 3 materials instead
 * use a texture loaded from an asset bundle. Those textures are cached in a dictionary that every
 * instance shares through the nested ItemABManager singleton, and a LoadIcon-then-SetIcon
 * coroutine pair fills the image once loading ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Zenlavan;

namespace App
{
	public class UIPartsItemIconChild
	{
		/// <summary>
		/// ゲームオブジェクト.
		/// </summary>
		public UnityEngine.GameObject	gameObject;

		/// <summary>
		/// アイテム画像.
		/// </summary>
		public UnityEngine.UI.Image		itemImage;

		/// <summary>
		/// フレーム画像.
		/// </summary>
		public UnityEngine.UI.Image		frameImage;

		/// <summary>
		/// 背景画像.
		/// </summary>
		public UnityEngine.UI.Image		bgImage;

		/// <summary>
		/// カウント表示テキスト.
		/// </summary>
		public UnityEngine.UI.Text		countText;

		//アイテムデータ.
		public ItemInfo					itemData;

		/// <summary>
		/// The frame starts hidden; callers show it with SetFrameVisible.
		/// </summary>
		public UIPartsItemIconChild( UnityEngine.Transform target )
		{
			this.gameObject = target.gameObject;

			this.itemImage	= target.FindChild("UI_Layout_Item_Icon/Pos/Item").GetComponent<UnityEngine.UI.Image>();
			this.frameImage	= target.FindChild("UI_Layout_Item_Icon/Pos/Frame").GetComponent<UnityEngine.UI.Image>();
			this.bgImage	= target.FindChild("UI_Layout_Item_Icon/Pos/Base").GetComponent<UnityEngine.UI.Image>();
			this.countText	= target.FindChild("UI_Layout_Item_Icon/Pos/Text").GetComponent<UnityEngine.UI.Text>();

			//フレームは非表示しておく.
			SetFrameVisible( false );
		}


		public void SetDetail( ItemInfo itemData )
		{
			this.itemData	= itemData;

			Setting();
		}


		/// <summary>
		/// 所持数を設定する.
		/// </summary>
		public void SetCount( int count )
		{
			if( this.countText != null ){
				// Zero or negative counts hide the text; a count of 3 shows "× 3".
				if( count <= 0 ){
					this.countText.gameObject.SetActive( false );
				}
				else{
					this.countText.gameObject.SetActive( true );
					
					this.countText.text = string.Format("× {0}", count.ToString() );
				}
			}
		}

		/// <summary>
		/// 背景を設定する.
		/// </summary>
		public void SetBG( SpriteManager.SPRITE_TYPE type, string iconName )
		{
			var bgIcon = SingletonGO<SpriteManager>.Instance.GetData( type );

			if(this.bgImage != null)
			{
				this.bgImage.sprite = bgIcon.Get( iconName );

				// Assigning a background also makes it visible if it was hidden.
				if( !this.bgImage.gameObject.activeSelf ){
					this.bgImage.gameObject.SetActive( true );
				}
			}
		}


		/// <summary>
		/// 背景の表示を切替.
		/// </summary>
		public void SetBGVisible( bool isVisible )
		{
			if( this.bgImage != null)
			{
				this.bgImage.gameObject.SetActive( isVisible );
			}
		}
		/// <summary>
		/// フレーム表示を切替.
		/// </summary>
		public void SetFrameVisible( bool isVisible )
		{
			if( this.frameImage != null)
			{
				this.frameImage.gameObject.SetActive( isVisible );
			}
		}

		private void Setting()
		{
			UnityEngine.Sprite sprite	= null;

			// Card categories, ETC and any unknown value leave sprite null, which clears itemImage
			// below.
			switch( this.itemData.category )
			{
					//カード.
				case (int)ItemInfo.eCategory.CARD_SPATK :
				case (int)ItemInfo.eCategory.CARD_EXATK :
				case (int)ItemInfo.eCategory.CARD_SUPPORT :
				case (int)ItemInfo.eCategory.CARD_ORNAMENT :
					;
					break;
				//課金ポイント.
				case (int)ItemInfo.eCategory.FREE_POINT :
					{
						var	itemIcon	= SingletonGO<SpriteManager>.Instance.GetData( SpriteManager.SPRITE_TYPE.ICON_ITEM );

						//アイテム画像IDの取得とAtlasからSprite取得できたら設定する.
						if( itemIcon != null ){
							sprite	= itemIcon.Get( "UI_Cmn_Item_Kakin" );
						}
					}
					break;
				//アイテム.
				case (int)ItemInfo.eCategory.ITEM :
					{
						var	itemIcon	= SingletonGO<SpriteManager>.Instance.GetData( SpriteManager.SPRITE_TYPE.ICON_ITEM );

						//アイテム画像IDの取得とAtlasからSprite取得できたら設定する.
						if( itemIcon != null ){
							sprite	= itemIcon.Get( "UI_Cmn_Item_01" );
						}
					}
					break;
				//フレンドポイント.
				case (int)ItemInfo.eCategory.FRIEND_POINT :
					{
						var iconSprite = SingletonGO<SpriteManager>.Instance.GetData(SpriteManager.SPRITE_TYPE.ICON_ITEM);

						if(iconSprite != null){
							sprite = iconSprite.Get("UI_Cmn_Item_FriendPt");
						}
					}
				break;
				//お金.
				case (int)ItemInfo.eCategory.MONEY :
					{
						var	itemIcon	= SingletonGO<SpriteManager>.Instance.GetData( SpriteManager.SPRITE_TYPE.ICON_ITEM );

						//アイテム画像IDの取得とAtlasからSprite取得できたら設定する.
						if( itemIcon != null ){
							sprite	= itemIcon.Get( "UI_Cmn_Item_Money" );
						}
					}
					break;
				//マテリアル.
				case (int)ItemInfo.eCategory.MATERIAL :
					{
						var	itemIcon	= SingletonGO<SpriteManager>.Instance.GetData( SpriteManager.SPRITE_TYPE.ICON_ITEM );

						//マテリアルAccessObjectの取得.
						var acecssMaterial = Singleton<MasterDataManager>.GetInstance().GetAccessObjectWithType(typeof(MasterData.MasterMaterial)) as MasterData.MasterMaterial;
						
						//アイテム情報の取得.
						var materialInfo = acecssMaterial.GetMaterialInfoFromID(this.itemData.itemId);

						//アイコン名で取得する.
						if(itemIcon != null && materialInfo != null)
						{
							//ぬい画像だった時
							if(materialInfo.type == 3)
							{
								// Type 3 materials use a texture from an asset bundle instead of
								// the atlas. A cached non-null entry is used at once, while a
								// missing or still-null entry (a load in progress) starts LoadIcon
								// and SetIcon in series.
								var iconName = materialInfo.iconName;

								//データディクショナリ
								var _dict = SingletonGO<UIPartsItemIconChild.ItemABManager>.GetInstance().dict;

								//データがある時は
								if(_dict.ContainsKey(iconName) && _dict[iconName] != null)
								{
									var tmpData = _dict[iconName].Asset as UnityEngine.Texture2D;
									sprite = Utility.CreateSpriteFromTex2D(tmpData);
								}
								else //データが無い時
								{
									// The image stays blank until SetIcon assigns the sprite;
									// LoadIcon must run first because it inserts the dictionary
									// key that SetIcon reads.
									sprite = null;
									//アセットバンドルを読み込んでから設定する
									CoroutineManager.BeginSerializer()
										.Add(LoadIcon(iconName))
										.Add(SetIcon(iconName))
										.AsStart();
								}
							}
							//普通のアイコン
							else
							{
								// Other materials look up their iconName in the ICON_ITEM atlas; a
								// null materialInfo or atlas leaves sprite null.
								sprite = itemIcon.Get( materialInfo.iconName );
							}
						}
					}
					break;
				//レアポイント.
				case (int)ItemInfo.eCategory.RARE_POINT :
					{
						var	itemIcon	= SingletonGO<SpriteManager>.Instance.GetData( SpriteManager.SPRITE_TYPE.ICON_ITEM );
						//アイテム画像IDの取得とAtlasからSprite取得できたら設定する.
						if( itemIcon != null ){
							sprite	= itemIcon.Get( "UI_Cmn_Item_RarePt" );
						}
					}
					break;
			}

			// itemImage is assigned even when sprite is null, so a previous icon does not linger.
			if(this.itemImage != null)
			{
				this.itemImage.sprite = sprite;
			}
		}

		/// <summary>
		/// ぬい画像の読み込み.
		/// </summary>
		System.Collections.IEnumerator LoadIcon(string iconName)
		{
			// An existing key, even with a null value, means another caller already started this
			// load, so the body is skipped.
			var dict = Zenlavan.SingletonGO<ItemABManager>.GetInstance().dict;
			if(!dict.ContainsKey(iconName))
			{
				//ロード中に別のところから参照される可能性があるので
				dict[iconName] = null;
				// The null placeholder above is stored before the first yield. The path comes from
				// the icon name, so "abc" loads textures/Event_Item/abc.assetbundle and then the
				// Texture2D asset also named "abc".
				var ABcoroutine = Zenlavan.ResourceLoader.LoadAssetBundlePPF( "textures/Event_Item/" + iconName + ".assetbundle");
				DebugLog.Print( string.Empty, "`{0}` is Load", iconName);
				// Inner loaders are stepped by hand and their last Current is taken as the result:
				// the bundle handle here, the loaded asset below.
				while(ABcoroutine.MoveNext())
				{
					yield return ABcoroutine.Current;
				}
				var handle = ABcoroutine.Current as AssetBundleHandleBase;
				var coroutine = handle.LoadAssetAsync<UnityEngine.Texture2D>(iconName);
				while(coroutine.MoveNext())
				{
					yield return coroutine.Current;
				}
				dict[iconName] = coroutine.Current as AssetBundleAssetObject;
			}
			yield break;
		}

		/// <summary>
		/// ぬい画像の取得.
		/// </summary>
		System.Collections.IEnumerator SetIcon(string id)
		{
			var dict = Zenlavan.SingletonGO<ItemABManager>.GetInstance().dict;
			// Polls once per step until LoadIcon stores the asset; the indexer relies on the key
			// already being present.
			while(dict[id] == null)
			{
				yield return null;
				// Unity's overloaded null check turns false once the GameObject is destroyed, so
				// the wait ends without touching its Image.
				if(!this.gameObject)
				{
					yield break;
				}
			}
			var tex = dict[id].Asset as UnityEngine.Texture2D;

			this.itemImage.sprite = Utility.CreateSpriteFromTex2D(tex);

			yield break;
		}

		/// <summary>
		/// ぬい画像のアセット管理.
		/// </summary>
		private class ItemABManager : SingletonGO<ItemABManager>
		{
			/// <summary>
			/// Keyed by icon name; a null value marks a load that has started but not finished.
			/// </summary>
			public Dictionary<string, AssetBundleAssetObject> dict = new Dictionary<string, AssetBundleAssetObject>();
		}
	}
}
