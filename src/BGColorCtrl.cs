/*
 * Fades three render values together: the global shader color _BGColor, the skybox _Exposure and
 * the fog color. They go from their return values to the changed values, hold there, then fade
 * back. Execute starts a cycle, and Update feeds a per-frame step into UpdateCtrl. UpdateCtrl
 * turns the mChanging and mChanged flags and mElapsedSecond into a phase and a 0..1 ratio for the
 * three Update* methods. ForceReturn snaps everything back and clears the state.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BGColorCtrl : MonoBehaviour
{
	// シェーダーへの反映開始
	public bool Execute()
	{
		if (mChanging || mChanged)
		{
			return false;
		}

		StartCtrl();

		mChanging = true;

		return true;
	}

	// シェーダーを文字色に戻す
	public void ForceReturn()
	{
		// シェーダーに反映
		UpdateGlobalColor(1.0f, true);
		UpdateSkybox(1.0f, true);
		// Fog is restored only mid-cycle because mReturnFogColor is captured by StartFogColor
		// during Execute; when idle, writing it would replace the scene fog with the serialized
		// default.
		if (mChanging || mChanged)
		{
			UpdateFogColor(1.0f, true);
		}

		// 経過時間リセット
		mElapsedSecond = 0;

		// 状態クリア
		mChanged = false;
		mChanging = false;
	}

	void StartCtrl()
	{
		StartFogColor();
	}

	void UpdateCtrl(float DeltaTime)
	{
		if (mChanging || mChanged)
		{
			// 経過時間更新
			mElapsedSecond += DeltaTime;
			// Phases: changing only is the fade in over mChangeSecond, changed only is the hold
			// for mChangedSecond, and both is the fade back over mReturnSecond. mElapsedSecond
			// runs across all three, so earlier phase lengths are subtracted. With the defaults
			// 0.1/0.5/0.1 the fade in ends at 0.1 s, the fade back starts at 0.6 s and ends at 0.7
			// s.
			float elapsed = mElapsedSecond;
			if (mChanged)
			{
				elapsed -= mChangeSecond;
				if (mChanging)
				{
					elapsed -= mChangedSecond;
				}
			}

			if (mChanging)
			{
				// 元に戻す
				float target_second = mChanged ? mReturnSecond : mChangeSecond;
				float ratio         = Mathf.Min(1, elapsed / target_second);

				// シェーダーに反映
				UpdateGlobalColor(ratio, mChanged);
				UpdateSkybox(ratio, mChanged);
				UpdateFogColor(ratio, mChanged);

				// 時間になったら戻る
				if (elapsed >= target_second)
				{
					if (mChanged)
					{
						mElapsedSecond = 0;
					}
					// Flipping mChanged ends either the fade in, entering the hold, or the fade
					// back, returning to idle with the timer already reset.
					mChanged = !mChanged;
					mChanging = false;
				}
			}

			if (mChanged)
			{
				// 解除中の一定時間待つ
				float target_second = mChangedSecond;
				if (elapsed >= target_second)
				{
					mChanging = true;
				}
			}
		}
	}

	// 文字色の適応
	void UpdateGlobalColor(float ElapsedRatio, bool Changed)
	{
		Color colorBegin = Changed ? mGlobalColor : mReturnColor;
		Color colorEnd = Changed ? mReturnColor : mGlobalColor;
		Color colorGlobal = Color.Lerp(colorBegin, colorEnd, ElapsedRatio);
		Shader.SetGlobalColor("_BGColor", colorGlobal);
	}

	// スカイボックスの輝度の適応
	void UpdateSkybox(float ElapsedRatio, bool Changed)
	{
		float begin = Changed ? mSkyboxExposure : mReturnExposure;
		float end = Changed ? mReturnExposure : mSkyboxExposure;
		float exposure = Mathf.Lerp(begin, end, ElapsedRatio);
		if (RenderSettings.skybox != null)
		{
			RenderSettings.skybox.SetFloat("_Exposure", exposure);
		}
	}

	// フォグの現在色保存
	void StartFogColor()
	{
		mReturnFogColor = RenderSettings.fogColor;
	}
	// フォグの色適用
	void UpdateFogColor(float ElapsedRatio, bool Changed)
	{
		Color colorBegin = Changed ? mFogColor : mReturnFogColor;
		Color colorEnd = Changed ? mReturnFogColor : mFogColor;
		Color colorFog = Color.Lerp(colorBegin, colorEnd, ElapsedRatio);
		RenderSettings.fogColor = colorFog;
	}

	// Use this for initialization
	void Start()
	{
		// デフォルトはつかわない。
		Shader.SetGlobalColor("_BGColor", Color.white);
	}

	// Update is called once per frame
	void Update ()
	{
		// ゲーム動作中にポーズ（deltaTime=0）の時にも止まらないようにしたいので、
		// この処理だけはゲーム動作フラグで補正させない作りにしておく。
		float deltaTime = Time.deltaTime;
		if (AppSystem.isInstance())
		{
			deltaTime = Time.timeScale * (1.0f / AppSystem.Instance.fFps);
		}

		UpdateCtrl(deltaTime); 
	}

	// 一連の処理中かどうか
	[SerializeField] bool mChanging = false;
	[SerializeField] bool mChanged = false;
	// 処理開始からの経過秒数
	[SerializeField] float mElapsedSecond = 0f;

	[SerializeField] float mChangeSecond = 0.1f;	// [秒]文字色死亡状態に変更する速さ	
	[SerializeField] float mChangedSecond = 0.5f;	// [秒]文字色死亡状態中の維持時間	
	[SerializeField] float mReturnSecond = 0.1f;	// [秒]文字色を元に戻す速さ

	// 元に戻した時の文字色
	[SerializeField] Color mReturnColor = Color.white;
	// 変更する文字色
	[SerializeField] public Color mGlobalColor = Color.gray;

	// 元に戻した時の輝度
	[SerializeField] float mReturnExposure = 1.0f;
	// 変更するスカイボックスの輝度
	[SerializeField] public float  mSkyboxExposure = 0.5f;

	// 戻すフォグ色
	[SerializeField] Color mReturnFogColor = Color.gray;
	// 変更するフォグ色
	[SerializeField] public Color mFogColor = Color.black;
}
