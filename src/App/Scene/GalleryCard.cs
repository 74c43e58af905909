/*
 * Shows one card's large gallery image over a background chosen by rarity, then closes on a tap or
 * the back button. StartScene reads the card data from the entry parameter, swaps Home's back
 * handler for its own, and runs one serialized chain: fade to black, load the UI prefab and wire
 * it up in SetUI, load the card texture (which sets _shape and the image size), load the
 * background chosen by rarity and _shape, then fade back. OnCloseButtonClick fades and exits once,
 * and DestroyScene restores the previous back handler and destroys the prefab.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Zenlavan;
using App.WebAPI;
using App.Scene;


namespace App.Scene
{
	[Serializable()]
	public class GalleryCard : SceneBase
	{
		/// <summary>
		/// The order matters: LoadGalleryBG indexes its name formats by this enum's integer value,
		/// so HORIZONTAL, MAX, SQUARE and VERTICAL must stay aligned with those formats.
		/// </summary>
		public enum eShape
		{
			HORIZONTAL = 0,
			MAX,
			SQUARE,
			VERTICAL,
		}

		private eShape _shape = eShape.HORIZONTAL;


		private GameObject _top;
		private Canvas _topCanvas;

		private GameObject _UILayoutCardRare;
		private Animator _animator;

		private UnityEngine.UI.Image _cardImage;
		private UnityEngine.UI.Image _bgImage;
		private UnityEngine.UI.Image _raycastTarget;
		private RectTransform _cardImageRect;
		private RectTransform _bgImageRect;

		private string _cardIconId;
		private int _rarity;
		/// <summary>
		/// The card texture's size is reused to size the background as well; it stays 0 if the card
		/// texture does not load, which gives a 0×0 background.
		/// </summary>
		private float _imageWidth;
		private float _imageHeight;

		private SceneEntryParam _entryParam;
		private Home _home;
		private UIManager.EventCallback m_OldBackBtnCB;
		/// <summary>
		/// Set on the first close request, so a tap and the back button cannot both start an exit.
		/// </summary>
		private bool IsCloseScene;

		/// <summary>
		/// Holds this scene's bundle handles, keyed by card icon id or background file name; a null
		/// value marks a load that is in progress or produced no handle.
		/// </summary>
		private Dictionary<string, AssetBundleHandleBase> _ABHandleDict = new Dictionary<string, AssetBundleHandleBase>();


		public class SceneEntryParam
		{
			public CardData cardData;
			public int canvasSortingOrder;
		}

		public static readonly int INVALID_PARAM = -1;
		private static readonly string CARD_BUNDLE_NAME = "ui/menu/card.assetbundle";
		private static readonly string CARD_TEXTURE_BUNDLE_NAME = "textures/card_gallery/{0}.assetbundle";
		private static readonly string BG_TEXTURE_BUNDLE_NAME = "textures/card_gallery_bg/{0}.assetbundle";




		// シーンを開始<♪
		protected override void StartScene()
		{
			name = "CardBig";

			_entryParam = EntryParam as SceneEntryParam;

			_cardIconId = CardParamUtil.GetCardIconId(_entryParam.cardData);
			_rarity = CardParamUtil.GetCardRarity(_entryParam.cardData);

			_home = Singleton<SceneManager>.Instance.RootScene.GetSubScene<Home>(false);
			m_OldBackBtnCB = _home.GetBackButtonCB();
			_home.SetBackBtnHandler( OnBackButton );

			IsCloseScene = false;


			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), null)

				// ベースとなるUIプレハブをロード（BASEシーン）♪
				.Add(ResourceLoader.LoadPrefab(CARD_BUNDLE_NAME, "UI_Canvas_CardRare", SingletonGO<UIManager>.Instance.GetRootContent("UIRootMain").parent, true)
					, delegate(object obj)
					{
						_top = obj as GameObject;

						_topCanvas = _top.GetComponent<Canvas>();

						_UILayoutCardRare = _top.transform.FindChild ("UI_Layout_CardRare").gameObject;
					
						// This only raises the prefab's sorting order: a prefab at 10 with a
						// parameter of 20 becomes 20, but a parameter of 5 leaves it at 10.
						if( _entryParam != null && _topCanvas.sortingOrder < _entryParam.canvasSortingOrder )
						{
							_topCanvas.sortingOrder = _entryParam.canvasSortingOrder;
						}


						_animator = _UILayoutCardRare.GetComponent<Animator>();
						if(_animator) 
						{
							_animator.SetTrigger("Open");
						}


						// This must run before the texture steps, which write into the image
						// fields it looks up.
						SetUI();

						return null;
					})
				.Add(LoadGalleryCard(_cardIconId, _ABHandleDict), delegate(object obj)
					{
						Texture2D tex = obj as Texture2D;
						if(tex != null)
						{
							_imageWidth = tex.width;
							_imageHeight = tex.height;

							_shape = GetGalleryCardShape(tex.width, tex.height);

							Sprite sprite = Utility.CreateSpriteFromTex2D(tex);

							if(_cardImage != null)
							{
								_cardImage.sprite = sprite;
							}
							if(_cardImageRect != null)
							{
								_cardImageRect.sizeDelta = new Vector2(_imageWidth, _imageHeight);
							}
						}
						return null;
					})
				.Add(LoadGalleryBG(_rarity, _ABHandleDict), delegate(object obj)
					{
						Texture2D tex = obj as Texture2D;
						if(tex != null)
						{
							Sprite sprite = Utility.CreateSpriteFromTex2D(tex);

							if(_bgImage != null)
							{
								_bgImage.sprite = sprite;
							}
							if(_bgImageRect != null)
							{
								_bgImageRect.sizeDelta = new Vector2(_imageWidth, _imageHeight);
							}
							
						}
						return null;
					})

				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false), null)
				.AsStart(null, null, null, false);
		}


		//戻るボタンで戻ったのを検知するためのもの
		public object OnBackButton( GameObject target , object[] param ){

			// _bgImage is set by SetUI, so the back button closes the scene only once the prefab
			// is loaded; true is returned either way.
			if( _bgImage ){
				this.OnCloseButtonClick();
			}

			return true;
		}


		// シーンを終了
		protected override void DestroyScene()
		{
			// Hands the back button back to whatever handler Home had before this scene started.
			_home.SetBackBtnHandler(m_OldBackBtnCB);

			if( _top )
				Destroy(_top);
			_top = null;
		}

		private void SetUI()
		{
			// Any pointer press anywhere on the layout closes the scene.
			var trigger = _UILayoutCardRare.AddComponent<UnityEngine.EventSystems.EventTrigger>();
			var entry = new UnityEngine.EventSystems.EventTrigger.Entry();
			entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
			entry.callback.AddListener((data) =>
				{
					this.OnCloseButtonClick();
				});
			trigger.triggers.Add (entry);

			var cardImage = _UILayoutCardRare.transform.FindChild ("Content/Gallery/Img").gameObject;
			_cardImage = cardImage.GetComponent<UnityEngine.UI.Image>();
			_cardImageRect = cardImage.GetComponent<RectTransform>();

			var backGroundImage = _UILayoutCardRare.transform.FindChild ("Content/Gallery/ImgBG").gameObject;
			_bgImage = backGroundImage.GetComponent<UnityEngine.UI.Image>();
			_bgImageRect = backGroundImage.GetComponent<RectTransform>();

		}


		public void OnCloseButtonClick()
		{
			if( IsCloseScene ) return;

			IsCloseScene = true;

			// Exit runs inside the fade-to-black callback, so the scene leaves while the screen is
			// black, and the second step fades back afterwards.
			CoroutineManager.BeginSerializer()
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(true), delegate(object dummy)
				{
					this.Exit(null);
					return null;
				})
				.Add(LocalSystem<FadeCtrl>.Instance.FadeToBlack(false), null)
				.AsStart(null, null, null, false);
			SoundPlayer.OK();

		}
	




		// 画像のタイプを返す
		private eShape GetGalleryCardShape(float width, float height)
		{
			eShape shape = eShape.HORIZONTAL;
			// Only exact sizes match: 1024×580 gives MAX, while any other size, such as 800×600,
			// falls back to HORIZONTAL.
			if(width == 1024 && height == 360)
			{
				shape = eShape.HORIZONTAL;
			}
			else if(width == 1024 && height == 580)
			{
				shape = eShape.MAX;
			}
			else if(width == 580 && height == 580)
			{
				shape = eShape.SQUARE;
			}
			else if(width == 360 && height == 580)
			{
				shape = eShape.VERTICAL;
			}

			return shape;
		}

		// 大判カードのロード
		private IEnumerator LoadGalleryCard(string id, Dictionary<string, AssetBundleHandleBase> dict)
		{
			string fileName = "Card_" + id + "_g";

			// The null placeholder is stored first, so a second request for the same id during the
			// load sees null and stops instead of loading the bundle twice.
			if(!dict.ContainsKey(id))
			{
				dict[id] = null;

				var ABcoroutine = ResourceLoader.LoadAssetBundlePPF(null, string.Format(CARD_TEXTURE_BUNDLE_NAME, fileName));
				while (ABcoroutine.MoveNext())
				{
					yield return ABcoroutine.Current;
				}

				// This is null if the load produced no handle; the check below then ends the
				// coroutine without a texture.
				dict[id] = ABcoroutine.Current as AssetBundleHandleBase;
			}

			while (dict[id] == null)
			{
				yield break;
			}
	
			// The texture inside the bundle is looked up by the same file name that was used to
			// build the bundle path.
			var coroutine = dict[id].LoadAssetAsync<Texture2D>(fileName);
			while (coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
			
			AssetBundleAssetObject asset = coroutine.Current as AssetBundleAssetObject;
			if (asset == null)
			{
				yield break;
			}

			Texture2D tex = asset.Asset as Texture2D;
			// The texture reaches the caller wrapped in an EndEnumerator; if the asset is missing,
			// the coroutine ends before this without yielding one.
			yield return new EndEnumerator(tex);
			yield break;
		}

		// 背景のロード
		private IEnumerator LoadGalleryBG(int rarity, Dictionary<string, AssetBundleHandleBase> dict)
		{
			string[] formats = { "UI_Gallery_BG_Rare_{0:D2}_Horizontal", "UI_Gallery_BG_Rare_{0:D2}_MAX", "UI_Gallery_BG_Rare_{0:D2}_Square", "UI_Gallery_BG_Rare_{0:D2}_Vertical" };
			// A rarity outside 0–5 falls back to 0; rarity 3 with _shape SQUARE yields
			// "UI_Gallery_BG_Rare_03_Square".
			int r = (rarity < 0 || rarity > 5) ? 0 : rarity;
			// An iterator body runs only when it is first advanced, so _shape is read when this
			// step starts, after the card step earlier in the chain has set it.
			string fileName = string.Format(formats[(int)_shape], r);



			if(!dict.ContainsKey(fileName))
			{
				dict[fileName] = null;

				var ABcoroutine = ResourceLoader.LoadAssetBundlePPF(null, string.Format(BG_TEXTURE_BUNDLE_NAME, fileName));
				while (ABcoroutine.MoveNext())
				{
					yield return ABcoroutine.Current;
				}

				dict[fileName] = ABcoroutine.Current as AssetBundleHandleBase;
			}

			while (dict[fileName] == null)
			{
				yield break;
			}
	
			// This uses the same placeholder caching and null checks as LoadGalleryCard, keyed by
			// the background file name.
			var coroutine = dict[fileName].LoadAssetAsync<Texture2D>(fileName);
			while (coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
			
			AssetBundleAssetObject asset = coroutine.Current as AssetBundleAssetObject;
			if (asset == null)
			{
				yield break;
			}

			Texture2D tex = asset.Asset as Texture2D;
			yield return new EndEnumerator(tex);
			yield break;
		}

	}
}
