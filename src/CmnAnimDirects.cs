/*
 * Holds one bundle of character-independent animation, effect and sound settings in a serializable
 * Substance object that the component exposes through mSubstance. The values are filled in the
 * Unity Inspector, where the Header strings group them. The only behaviour is
 * Substance.setEftName, which writes one name into the Name of a fixed subset of the effect
 * entries and leaves the animation and sound entries unchanged.
 */
using UnityEngine;

[System.Serializable]
public class CmnAnimDirects : MonoBehaviour
{

    /// <summary>
    /// Substance must stay marked Serializable for Unity to store it inside mSubstance and show its
    /// fields; without the attribute the whole bundle would be dropped from the Inspector and from
    /// the saved scene or prefab data.
    /// </summary>
    [System.Serializable]
    public class Substance
    {
        /// <summary>
        /// The animation entries from here to mCmnMaterialChange01AnmParam are AnimParam objects
        /// that setEftName never touches, so their values come only from serialized data.
        /// </summary>
        [Header("共通モーションパラメータ")]
        public ChrParam.CmnMotionParam mCmnMotionParam;

        [Header("登場アニメパラメータ")]
        public ChrParam.AnimParam mCmnEntryAnmParam;

        [Header("勝利アニメパラメータ")]
        public ChrParam.AnimParam mCmnWinAnmParam;

        [Header("タイムアップアニメパラメータ")]
        public ChrParam.AnimParam mCmnTimeUpAnmParam;

        [Header("走りアニメパラメータ")]
        public ChrParam.AnimParam mCmnWalkAnmParam;

        [Header("ジャンプアニメパラメータ")]
        public ChrParam.AnimParam mCmnJumpAnmParam;

        [Header("落下アニメパラメータ")]
        public ChrParam.AnimParam mCmnFallAnmParam;

        [Header("ガードアニメパラメータ")]
        public ChrParam.AnimParam mCmnGuardAnmParam;

        [Header("ガードループアニメパラメータ")]
        public ChrParam.AnimParam mCmnGuardLoopAnmParam;

        [Header("地上ステップアニメパラメータ")]
        public ChrParam.AnimParam mCmnStepAnmParam;

        [Header("空中ステップアニメパラメータ")]
        public ChrParam.AnimParam mCmnAirStepAnmParam;

        [Header("跳ね受け身仰向けアニメパラメータ")]
        public ChrParam.AnimParam mCmnHaneUkemiAOMUKEAnmParam;

        [Header("跳ね受け身うつ伏せアニメパラメータ")]
        public ChrParam.AnimParam mCmnHaneUkemiUTUBUSEAnmParam;

        [Header("破撃アニメパラメータ")]
        public ChrParam.AnimParam mCmnBurstAnmParam;

        [Header("属性チェンジ(前半)アニメパラメーター")]
        public ChrParam.AnimParam mCmnMaterialChange00AnmParam;

        [Header("属性チェンジ(後半)アニメパラメーター")]
        public ChrParam.AnimParam mCmnMaterialChange01AnmParam;


        /// <summary>
        /// Effect entries start here, each an EffectParam whose Name setEftName may overwrite.
        /// Entries it skips keep whatever name was serialized, so changing the shared name does not
        /// reach them.
        /// </summary>
        [Header("登場演出エフェクト")]
        public ChrParam.EffectParam mEftEntry;

        /// <summary>
        /// mEftRoundWin is one of the entries setEftName leaves alone, unlike mEftEntry above and
        /// mEftWin below.
        /// </summary>
        [Header("ラウンド勝利演出エフェクト")]
        public ChrParam.EffectParam mEftRoundWin;

        /// <summary>
        /// mEftWin has no Header, so the Inspector shows it directly after mEftRoundWin without a
        /// heading of its own; setEftName does rename it.
        /// </summary>
        public ChrParam.EffectParam mEftWin;

        [Header("前歩きエフェクト")]
        public ChrParam.EffectParam mEftWalkFront;

        /// <summary>
        /// Of the walk and step pairs, setEftName renames only the forward ones; mEftWalkBack and
        /// mEftStepBack keep their own serialized names.
        /// </summary>
        [Header("後ろ歩きエフェクト")]
        public ChrParam.EffectParam mEftWalkBack;

        [Header("前ステップエフェクト")]
        public ChrParam.EffectParam mEftStepFront;

        [Header("後ろステップエフェクト")]
        public ChrParam.EffectParam mEftStepBack;

        /// <summary>
        /// mEftAerialJump, the four mEftDownEsc entries below and the two mEftHaneUkemi entries are
        /// all skipped by setEftName.
        /// </summary>
        [Header("エリアルジャンプエフェクト")]
        public ChrParam.EffectParam mEftAerialJump;

        [Header("仰向け受身エフェクト")]
        public ChrParam.EffectParam mEftDownEscAomuke;

        [Header("うつ伏せ受身エフェクト")]
        public ChrParam.EffectParam mEftDownEscUtsubuse;

        [Header("前受身エフェクト")]
        public ChrParam.EffectParam mEftDownEscFront;

        [Header("後ろ受身エフェクト")]
        public ChrParam.EffectParam mEftDownEscBack;

        [Header("跳ね受け身仰向けエフェクト")]
        public ChrParam.EffectParam mEftHaneUkemiAOMUKE;

        [Header("跳ね受け身うつ伏せエフェクト")]
        public ChrParam.EffectParam mEftHaneUkemiUTUBUSE;

        /// <summary>
        /// mEftBurst is skipped by setEftName, while mEftChanceTimeStart, mEftJump, mEftTakeon and
        /// both shuffle entries below are renamed.
        /// </summary>
        [Header("破撃エフェクト")]
        public ChrParam.EffectParam mEftBurst;

        [Header("チャンスタイム発動エフェクト")]
        public ChrParam.EffectParam mEftChanceTimeStart;

        [Header("ジャンプエフェクト")]
        public ChrParam.EffectParam mEftJump;

        [Header("着地エフェクト")]
        public ChrParam.EffectParam mEftTakeon;

        [Header("すり足エフェクト(左)")]
        public ChrParam.EffectParam mEftShuffleWalkLeft;

        [Header("すり足エフェクト(右)")]
        public ChrParam.EffectParam mEftShuffleWalkRight;

        /// <summary>
        /// All three approach effects are renamed together by setEftName.
        /// </summary>
        [Header("剣戟成功時接近エフェクト地上　通常")]
        public ChrParam.EffectParam mEftApproach;

        [Header("剣戟成功時接近エフェクト 空中移動")]
        public ChrParam.EffectParam mEftApproachAir;

        [Header("剣戟成功時接近エフェクト落下着地")]
        public ChrParam.EffectParam mEftApproachFall;

        [Header("剣気解放エフェクト")]
        public ChrParam.EffectParam mEftKenki;

        [Header("ガードエフェクト")]
        public ChrParam.EffectParam mEftGuard;

        [Header("ジャストガードエフェクト")]
        public ChrParam.EffectParam mEftJustGuard;

        [Header("ガードブレイクエフェクト")]
        public ChrParam.EffectParam mEftGuardBreak;

        /// <summary>
        /// mEftDestroy is the only entry from mEftKenki through mEftChrChange that setEftName
        /// skips.
        /// </summary>
        [Header("破壊時エフェクト")]
        public ChrParam.EffectParam mEftDestroy;

        [Header("RushTimeダメージエフェクト")]
        public ChrParam.EffectParam mEftRushTime;

        [Header("キャラチェンジエフェクト")]
        public ChrParam.EffectParam mEftChrChange;

        /// <summary>
        /// The three material-change effects are renamed together; the two material-change
        /// animation entries above keep their own parameters.
        /// </summary>
        [Header("属性チェンジエフェクト: [力]へ変化")]
        public ChrParam.EffectParam mEftMaterialChange_00;

        [Header("属性チェンジエフェクト: [巧]へ変化")]
        public ChrParam.EffectParam mEftMaterialChange_01;

        [Header("属性チェンジエフェクト: [速]へ変化")]
        public ChrParam.EffectParam mEftMaterialChange_02;

        /// <summary>
        /// setEftName renames all nine H, M and L damage effects from here through mEftDamageL_S.
        /// </summary>
        [Header("H_Wダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageH_W;

        [Header("H_Mダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageH_M;

        [Header("H_Sダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageH_S;

        [Header("M_Wダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageM_W;

        [Header("M_Mダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageM_M;

        [Header("M_Sダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageM_S;

        [Header("L_Wダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageL_W;

        [Header("L_Mダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageL_M;

        /// <summary>
        /// mEftDamageL_S has no Header, so it appears in the Inspector without a heading right
        /// after mEftDamageL_M.
        /// </summary>
        public ChrParam.EffectParam mEftDamageL_S;

        /// <summary>
        /// None of the six SIT damage effects, nor mEftDamageBACK below, are renamed by setEftName.
        /// </summary>
        [Header("SIT_M_Wダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageSIT_M_W;

        [Header("SIT_M_Mダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageSIT_M_M;

        [Header("SIT_M_Sダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageSIT_M_S;

        [Header("SIT_L_Wダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageSIT_L_W;

        [Header("SIT_L_Mダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageSIT_L_M;

        [Header("SIT_L_Sダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageSIT_L_S;

        [Header("BACKダメージエフェクト")]
        public ChrParam.EffectParam mEftDamageBACK;

        /// <summary>
        /// Among the landing and bounce effects, setEftName renames only mEftDamageUKI_DOWN,
        /// mEftDamageBUTT_DOWN, mEftDamageTATA_DOWN_UTSUBUSE, mEftDamageBOUND_DOWN_UTSUBUSE and
        /// mEftDamageKUZU; the AOMUKE variants, the bounce and short-bounce entries, SCREENBUTT,
        /// YORO and KORO keep their serialized names.
        /// </summary>
        [Header("UKIダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageUKI_DOWN;

        [Header("BUTTダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageBUTT_DOWN;

        [Header("TATA(仰向け)ダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageTATA_DOWN_AOMUKE;

        [Header("TATA(うつ伏せ)ダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageTATA_DOWN_UTSUBUSE;

        [Header("BOUND(仰向け)ダメージバウンドエフェクト")]
        public ChrParam.EffectParam mEftDamageBOUND_BOUND_AOMUKE;

        [Header("BOUND(仰向け)ダメージショートバウンドエフェクト")]
        public ChrParam.EffectParam mEftDamageBOUND_SHORTBOUND_AOMUKE;

        [Header("BOUND(仰向け)ダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageBOUND_DOWN_AOMUKE;

        [Header("BOUND(うつ伏せ)ダメージバウンドエフェクト")]
        public ChrParam.EffectParam mEftDamageBOUND_BOUND_UTSUBUSE;

        [Header("BOUND(うつ伏せ)ダメージショートバウンドエフェクト")]
        public ChrParam.EffectParam mEftDamageBOUND_SHORTBOUND_UTSUBUSE;

        [Header("BOUND(うつ伏せ)ダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageBOUND_DOWN_UTSUBUSE;

        [Header("SCREENBUTTダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageSCREENBUTT_DOWN;

        [Header("KUZUダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageKUZU;

        [Header("YOROダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageYORO;

        [Header("KOROダメージ着地エフェクト")]
        public ChrParam.EffectParam mEftDamageKORO;

        /// <summary>
        /// Every buff and status effect from here through mEftBuffSealSupportLoop, triggered and
        /// looping alike, is renamed by setEftName, as are mEftChrAppearance and mEftChrExit below.
        /// </summary>
        [Header("バフエフェクト(トリガー) 攻撃力アップ")]
        public ChrParam.EffectParam mEftBuffAtkUp;

        [Header("バフエフェクト(トリガー) 防御力アップ")]
        public ChrParam.EffectParam mEftBuffDefUp;

        [Header("バフエフェクト(トリガー) 移動スピードアップ")]
        public ChrParam.EffectParam mEftBuffSpdUpMove;

        [Header("バフエフェクト(トリガー) CT回復速度アップ")]
        public ChrParam.EffectParam mEftBuffCtUp;

        [Header("バフエフェクト(トリガー) 攻撃力ダウン")]
        public ChrParam.EffectParam mEftBuffAtkDown;

        [Header("バフエフェクト(トリガー) 防御力ダウン")]
        public ChrParam.EffectParam mEftBuffDefDown;

        [Header("バフエフェクト(トリガー) 移動スピードダウン")]
        public ChrParam.EffectParam mEftBuffSpdDownMove;

        [Header("バフエフェクト(トリガー) CT回復速度ダウン")]
        public ChrParam.EffectParam mEftBuffCtDown;

        [Header("バフエフェクト(トリガー) ライフ回復系")]
        public ChrParam.EffectParam mEftBuffLifeRecovery;

        [Header("バフエフェクト(トリガー) 剣気ゲージ系")]
        public ChrParam.EffectParam mEftBuffSpRecovery;

        [Header("バフエフェクト(トリガー) 気絶・封印解除")]
        public ChrParam.EffectParam mEftBuffFaintSealRecovery;

        [Header("バフエフェクト(トリガー) リジェネ")]
        public ChrParam.EffectParam mEftBuffRegene;

        [Header("バフエフェクト(ループ) リジェネ")]
        public ChrParam.EffectParam mEftBuffRegeneLoop;

        [Header("状態異常エフェクト(トリガー) 毒ダメージ")]
        public ChrParam.EffectParam mEftBuffPoison;

        [Header("状態異常エフェクト(ループ) 毒ダメージ")]
        public ChrParam.EffectParam mEftBuffPoisonLoop;

        [Header("状態異常エフェクト(トリガー) 火傷ダメージ")]
        public ChrParam.EffectParam mEftBuffBurn;

        [Header("状態異常エフェクト(ループ) 火傷ダメージ")]
        public ChrParam.EffectParam mEftBuffBurnLoop;

        [Header("状態異常エフェクト(ループ) 気絶")]
        public ChrParam.EffectParam mEftBuffStunLoop;

        [Header("状態異常エフェクト(トリガー) 必殺技封印ダメージ")]
        public ChrParam.EffectParam mEftBuffSealSpatk;

        [Header("状態異常エフェクト(ループ) 必殺技封印ダメージ")]
        public ChrParam.EffectParam mEftBuffSealSpatkLoop;

        [Header("状態異常エフェクト(トリガー) 支援札封印ダメージ")]
        public ChrParam.EffectParam mEftBuffSealSupport;

        [Header("状態異常エフェクト(ループ) 支援札封印ダメージ")]
        public ChrParam.EffectParam mEftBuffSealSupportLoop;

        [Header("キャラ出現エフェクト")]
        public ChrParam.EffectParam mEftChrAppearance;

        [Header("キャラ退場エフェクト")]
        public ChrParam.EffectParam mEftChrExit;

        /// <summary>
        /// mEftCmnName has no Header and keeps its default string unless set in the Inspector;
        /// setEftName does not write it and nothing in this class reads it.
        /// </summary>
        public string mEftCmnName = "CMN00";

        /// <summary>
        /// Sound entries start here; they are AudioParam objects that setEftName does not touch.
        /// </summary>
        [Header("登場演出サウンド")]
        public ChrParam.AudioParam mSndEntry;

        [Header("ラウンド勝利演出サウンド")]
        public ChrParam.AudioParam mSndRoundWin;

        [Header("勝利演出サウンド")]
        public ChrParam.AudioParam mSndWin;

        [Header("敗北サウンド")]
        public ChrParam.AudioParam mSndLose;

        [Header("コンティニューサウンド")]
        public ChrParam.AudioParam mSndContinue;

        [Header("前歩きサウンド")]
        public ChrParam.AudioParam mSndWalkFront;

        [Header("後ろ歩きサウンド")]
        public ChrParam.AudioParam mSndWalkBack;

        [Header("すり足歩きサウンド")]
        public ChrParam.AudioParam mSndShuffleWalk;

        [Header("前ステップサウンド")]
        public ChrParam.AudioParam mSndStepFront;

        [Header("後ろステップサウンド")]
        public ChrParam.AudioParam mSndStepBack;

        [Header("空中受身サウンド")]
        public ChrParam.AudioParam mSndUkemi;

        [Header("着地サウンド")]
        public ChrParam.AudioParam mSndTakeon;

        [Header("剣戟成功時接近サウンド地上　通常")]
        public ChrParam.AudioParam mSndApproach;

        [Header("剣戟成功時接近サウンド 空中移動")]
        public ChrParam.AudioParam mSndApproachAir;

        [Header("剣戟成功時接近サウンド落下着地")]
        public ChrParam.AudioParam mSndApproachFall;

        [Header("剣気解放サウンド")]
        public ChrParam.AudioParam mSndKenki;

        [Header("ダメージサウンド")]
        public ChrParam.AudioParam mSndDamage;

        [Header("死亡サウンド")]
        public ChrParam.AudioParam mSndDead;

        [Header("破撃サウンド")]
        public ChrParam.AudioParam mSndBurst;

        [Header("ガードサウンド")]
        public ChrParam.AudioParam mSndGuard;

        [Header("ジャストガードサウンド")]
        public ChrParam.AudioParam mSndJustGuard;

        [Header("剣客入れ替えサウンド")]
        public ChrParam.AudioParam mSndChange;

        /// <summary>
        /// Writes the same name into the Name of each listed effect entry, one assignment at a time
        /// in the order below, which differs from the declaration order. Every listed field must be
        /// non-null: a null entry throws NullReferenceException at its line, so the entries
        /// assigned before it keep the new name and the later ones keep the old one. The value is
        /// written through unchecked, so a null or empty name is stored as given.
        /// </summary>
        public void setEftName(string name)
        {
            // For example, after setEftName(n), mEftWalkFront.Name reads n while mEftWalkBack.Name
            // still reads its earlier value.
            mEftEntry.Name = name;
            mEftWin.Name = name;
            mEftWalkFront.Name = name;
            mEftStepFront.Name = name;
            mEftJump.Name = name;
            mEftTakeon.Name = name;
            mEftShuffleWalkLeft.Name = name;
            mEftShuffleWalkRight.Name = name;
            mEftGuard.Name = name;
            mEftJustGuard.Name = name;
            mEftGuardBreak.Name = name;
            mEftApproach.Name = name;
            mEftApproachAir.Name = name;
            mEftApproachFall.Name = name;
            mEftRushTime.Name = name;
            mEftChrChange.Name = name;
            mEftMaterialChange_00.Name = name;
            mEftMaterialChange_01.Name = name;
            mEftMaterialChange_02.Name = name;
            mEftChanceTimeStart.Name = name;
            mEftKenki.Name = name;
            mEftDamageH_W.Name = name;
            mEftDamageH_M.Name = name;
            mEftDamageH_S.Name = name;
            mEftDamageM_W.Name = name;
            mEftDamageM_M.Name = name;
            mEftDamageM_S.Name = name;
            mEftDamageL_W.Name = name;
            mEftDamageL_M.Name = name;
            mEftDamageL_S.Name = name;
            mEftDamageUKI_DOWN.Name = name;
            mEftDamageBUTT_DOWN.Name = name;
            // The UTSUBUSE landing entries are assigned here but their AOMUKE counterparts are
            // not, so after a call the two orientations can carry different names.
            mEftDamageBOUND_DOWN_UTSUBUSE.Name = name;
            mEftDamageTATA_DOWN_UTSUBUSE.Name = name;
            mEftDamageKUZU.Name = name;
            // From here to the end the buff, status and appearance entries are renamed in
            // declaration order.
            mEftBuffAtkUp.Name = name;
            mEftBuffDefUp.Name = name;
            mEftBuffSpdUpMove.Name = name;
            mEftBuffCtUp.Name = name;
            mEftBuffAtkDown.Name = name;
            mEftBuffDefDown.Name = name;
            mEftBuffSpdDownMove.Name = name;
            mEftBuffCtDown.Name = name;
            mEftBuffLifeRecovery.Name = name;
            mEftBuffSpRecovery.Name = name;
            mEftBuffFaintSealRecovery.Name = name;
            mEftBuffRegene.Name = name;
            mEftBuffRegeneLoop.Name = name;
            mEftBuffPoison.Name = name;
            mEftBuffPoisonLoop.Name = name;
            mEftBuffBurn.Name = name;
            mEftBuffBurnLoop.Name = name;
            mEftBuffStunLoop.Name = name;
            mEftBuffSealSpatk.Name = name;
            mEftBuffSealSpatkLoop.Name = name;
            mEftBuffSealSupport.Name = name;
            mEftBuffSealSupportLoop.Name = name;
            mEftChrAppearance.Name = name;
            mEftChrExit.Name = name;
        }
    }

    /// <summary>
    /// The single bundle this component exposes; callers reach every parameter above through it,
    /// for example mSubstance.setEftName(name).
    /// </summary>
    public Substance mSubstance;

}
