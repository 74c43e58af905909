/*
 * A default laser that ends itself when its lifetime runs out and otherwise behaves as ShotLaser.
 */
using UnityEngine;

public class ShotLaser_Default : ShotLaser
{
    // ■ セットアップ

    /** セットアップチェック　今は消えても平気 */
    public override void Setup()
    {
        base.Setup();
    }

    // ■ エフェクトライフ制御

    /**  生成時のセットアップ */
    public override void EffectSetUp()
    {
        base.EffectSetUp();
    }

    // ■ メイン制御

    /** 生存時間切れ */
    public override void EvLifeEnd()
    {
        base.EvLifeEnd();

        // Kill comes after the base handler so that the base lifetime-end work runs first.
        Kill();
    }

    /** ターゲットとぶつかった.*/
    public override void EvHitChar(CharacterCore target)
    {
        base.EvHitChar(target);
    }

    // ■ 移動ステップ

    /** 開始時一度だけ呼ばれる */
    public override void EvDelayEnd()
    {
        base.EvDelayEnd();

    }
}
