/*
 * Starts a quest through the API named StartQuest and describes the battle setup it returns.
 * setRequestParam copies the map, part, quest, deck and hard-mode values from a
 * SendStartQuestInfo, and adds up to three helper entries joined with "*" when helper data is
 * present. ResultData nests the battle description: stage and timing values, per-player status and
 * skills, support characters with their ability lists, passive abilities, and an enemySetting
 * tree. That tree holds bosses, grouped enemies and rare enemies, each enemy with its own skills
 * and drop rates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
    /// <summary>
    /// API呼び出し設定クラスのデフォルト実装.
    /// </summary>
    public class API_StartBattle : API_Base<API_StartBattle.ResultData>
    {
        private SendStartQuestInfo mSendStartQuestInfo;

        /// <summary>
        /// Leaves mSendStartQuestInfo null and sets no callbacks.
        /// </summary>
        public API_StartBattle()
        {
        }

        public API_StartBattle(SendStartQuestInfo sendStartQuestInfo, System.Action<string , int , ResultData> cbComplete, System.Func<string , int , EnhancedEnumerator> cbError)
        {
            // The request info is held by reference and read only when setRequestParam runs, so
            // the values at that time are the ones sent.
            mSendStartQuestInfo = sendStartQuestInfo;
            OnComplete = cbComplete;
            OnError = cbError;
        }

        public override string APIName
        {
            // APIName is StartQuest rather than the class name.
            get { return "StartQuest"; }
        }

        protected override void setRequestParam(APIRequest request)
        {
            base.setRequestParam(request);

            // These five values are sent under keys matching the SendStartQuestInfo field names;
            // is_hard is an int, not a bool.
            request.SetParam("map_id", mSendStartQuestInfo.map_id);
            request.SetParam("part_id", mSendStartQuestInfo.part_id);
            request.SetParam("quest_id", mSendStartQuestInfo.quest_id);
            request.SetParam("deck_id", mSendStartQuestInfo.deck_id);
            request.SetParam("is_hard", mSendStartQuestInfo.is_hard);
            // When helper_data is null, the helper_data parameter is left out entirely.
            if(mSendStartQuestInfo.helper_data != null)
            {
                // An empty array still sends the field, as an empty string.
                List<string> List = new List<string>(mSendStartQuestInfo.helper_data);
                // Only the first three entries are sent, for example "a*b*c". A helper_data array
                // with fewer than three entries sends all of them, and any entries past the
                // third are dropped.
                request.SetParam("helper_data", string.Join("*", List.GetRange(0, Math.Min(3, List.Count)).ToArray()), false);
            }
        }

        //イベントの終了済み
        public static readonly int QUEST_EVENT_ENDED = 140015;

        /// <summary>
        /// Player character stats inside each playerSetting; identity and asset ids are strings,
        /// while combat values are ints.
        /// </summary>
        public class status
        {
            public int charaId;         //キャラクターID
            public int chrKind;           //キャラクターの種類
            public int attribute;       //属性
            public string eftAssetBundle;
            public string typeId;
            public string bodyId;
            public string paramaterId;
            public string name;
            public string type;
            public int hp;
            public int attack;
            public int defence;
            public int move;
            public int critical;
            public int combo;           //コンボ属性補正
            public int isBurst;         //バースト補正
            public int isJustGuard;     //ジャストガード補正
        }

        /// <summary>
        /// One player skill entry; it carries both a string id and a cardId, so it can be matched
        /// against card master records by cardId.
        /// </summary>
        public class skillData
        {
            public int index;             //ソート用の配列順
            public string id;             //スキル素材ごとユニークのID
            public int level;           //スキルのレベル
            public int category;        //割当
            public int cardId;          //スキル（カードに設定されているもの）
            public string name;           //スキル名
            public string comment;        //スキル説明用テキスト
            public int rare;            //レアリティ
            public int subRare;         //覚醒段階
            public string type;           //装備タイプ
            public string assetBundle;    //アセットバンドル
            public string eftAssetBundle;
            public string iconId;         //アイコンID
            public int skillCategory;   //スキルカテゴリ                          オーバリドスキル判定時に使用
            public string animName;       //モーション名                             スキルを押下してから実行されるアニメーション名
            /// <summary>
            /// inEnemyStatus and outEnemyStatus arrive as raw text here, and nothing in this class
            /// parses them. The loader for skillDataInfo in CardExatk, by contrast, turns its
            /// same-named fields into eKENGEKI_STATUS values.
            /// </summary>
            public string inEnemyStatus;  //該当状態を持ってる場合に効果
            public string outEnemyStatus; //状態変化                         //吹き出しで表示される名前
            public int outStatusPower;  //状態変化レベル
            public int addEffect;       //追加エフェクトの有無
            public int attack;          //攻撃力倍率
            public int coolTimeNormal;  //リロード時間(通常)
            public int coolTimeRelease; //リロード時間(解放)
        }

        /// <summary>
        /// Shared by supportData and passiveData through their abilityList arrays; conditionId2
        /// pairs with conditionValue2 the same way conditionId1 pairs with conditionValue1.
        /// </summary>
        public class abilityList
        {
            public int type;         //アビリティの種類
            public int abilityId;    //アビリティID
            public int time;         //時間
            public int value;        //増減量
            public int targetId;     //ターゲットを決める
            public float radius;         //範囲 サポート時に使う
            public int targetAttribute;     //ターゲットの属性指定
            public int enemyAttribute;      //敵の属性指定
            public int enemyCategory;       //敵のカテゴリー
            public int skillCategory;       //スキルのカテゴリー                     各キャラクターがオーバリドスキルを持っているかの判定に利用
            public int delayTime;                                               //効果が発動するまでの時間
            public int conditionId1;                                              //効果発動のための条件1
            public int conditionValue1;                                         //条件達成のための値1
            public int conditionId2;
            public int conditionValue2;                                         //条件達成のための値2
            public string buffEffectId;
        }

        /// <summary>
        /// One support character for the battle, listed in ResultData.supportSetting, with its
        /// effects in abilityList.
        /// </summary>
        public class supportData
        {
            public int index;             //ソート用の配列順
            public string id;             //スキル素材ごとユニークのID
            public int category;        //割当
            public int cardId;          //スキル（カードに設定されているもの）
            public string name;           //スキル名
            public int rare;            //レアリティ
            public int subRare;         //覚醒段階
            public string assetBundle;    //アセットバンドル
            public string eftAssetBundle;
            public string buffId;
            public int reloadTime;                                                                      //リロード時間
            public int bulletNum;                                                                       //弾数
            public abilityList[] abilityList;
        }

        /// <summary>
        /// Wraps a single abilityList array for ResultData.passiveSetting.
        /// </summary>
        public class passiveData
        {
            public abilityList[] abilityList;
        }

        /// <summary>
        /// One entry per player character in ResultData.playerSetting, pairing its status with its
        /// skills.
        /// </summary>
        public class playerSetting
        {
            public status status;
            public skillData[] skillData;
        }

        /// <summary>
        /// Differs from player skillData: id is an int here, and debuff type, time and value take
        /// the place of the cooldown fields.
        /// </summary>
        public class enemySkillData
        {
            public int index;             //ソート用の配列順
            public int id;                //スキルごとにユニークなID
            public string name;           //スキル名
            public int rare;            //レアリティ
            public string type;           //装備タイプ
            public string assetBundle;    //アセットバンドル
            public string eftAssetBundle;
            public string animName;       //モーション名                             スキルを押下してから実行されるアニメーション名
            public string inEnemyStatus;  //該当状態を持ってる場合に効果
            public string outEnemyStatus; //状態変化                         //吹き出しで表示される名前
            public int outStatusPower;  //状態変化レベル
            public int debuffType;
            public int debuffTime;                 //効果持続秒数
            public int debuffValue;                //ダメージ量
            public int attack;
            public int critical;                  //敵キャラのクリティカル率
            public int skillCategory;              //オーバリドスキル判定               
        }

        /// <summary>
        /// Attached to each enemy as its dropRate.
        /// </summary>
        public class dropRate
        {
            public int copper;    //銅
            public int silver;    //銀
            public int gold;      //金
            public int rainbow;   //虹
            public int money;     //お金
        }

        /// <summary>
        /// Used for bosses, grouped enemies and rare enemies alike, so the same fields describe all
        /// three.
        /// </summary>
        public class enemy
        {
            public int index;           //ソート用の配列順
            public int enemyId;         //敵ID
            public int group;           //グループ
            public string type;           //タイプ
            public int attribute;       //属性
            public int hp;              //HP
            public int attack;          //攻撃A
            public int defence;         //防御D
            public int move;            //移動M
            public int critical;          //敵キャラのクリティカル率
            public string assetBundle;    //アセットバンドル
            public string eftAssetBundle;
            public int enemyCategory;
            public string typeId;
            public string bodyId;
            public string paramaterId;
            public int specialStatus1;    //特殊状態1 0 or 77 or 7878
            public int specialStatus2;   //特殊状態2

            public int specialValue1;     //特殊状態値1
            public int specialValue2;    //特殊状態値2

            /// <summary>
            /// rewardExp and dropMoney sit on the enemy itself, apart from dropRate, which has its
            /// own money field.
            /// </summary>
            public int rewardExp;       //獲得経験値
            public int dropMoney;       //獲得金額
            public enemySkillData[] skillData; //スキルの配列
            public dropRate dropRate;    
        }

        /// <summary>
        /// One spawn group; pos is a string kept unparsed here, like bossPos and playerPos.
        /// </summary>
        public class groupData
        {
            public int groupId;         //グループ分けをするID
            public string pos;            //グループの生成位置
            public int radius;          //グループの生成範囲
            public enemy[] enemyList;     //敵の配列
        }

        /// <summary>
        /// Enemy layout for the battle: bosses, groups of regular enemies and rare enemies, each
        /// held as arrays, along with the counts and rates for reinforcements and rare spawns.
        /// </summary>
        public class enemySetting
        {
            public int addNum;          //増援オブジェクトの生成数
            public int appendNumMax;        //増援を出す基準数                    通常雑魚的にプレイヤーを囲う数
            public int clearNum;                //クリア基準数
            public int rareKnockNum;                    //レア出現基準数
            public int rareAppendRate;  //レア出現率
            public int extinctionTime;      //雑魚の終了時間
            public string bossPos;            //ボスの出現位置
            public enemy[] boss;          //ボスの配列
            public groupData[] groupData;     //Groupに入った雑魚の配列
            public enemy[] rare;          //レア雑魚の配列
        }

        [Serializable]
        public class ResultData
        {
            /// <summary>
            /// The full battle setup handed to OnComplete; nested types hold the player, support,
            /// passive and enemy parts.
            /// </summary>
            public int time;                                                    //バトルの時間
            public int battleType;                                              //バトルタイプ
            public int storyType;                                               //バトルで使われているイベントのID
            public int clearType;                                               //クリア条件
            public int stage;                                                   //マップIDの取得(S7からはASSetBandleに入っていない)
            public int stageId;                                                 //マップID、ステージ毎のID
            public string bgm;                                                    //選曲されてるBGM_ID
            public bool isContinue;                                             //覚醒チャレンジに使用
            public string playerPos;                                              //キャラクター生成位置
            public float playerRot;                                             //キャラクターの向き
            public playerSetting[] playerSetting;                               //キャラクター設定
            public supportData[] supportSetting;                                //支援者設定
            public enemySetting enemySetting;                                   //敵設定
            public passiveData passiveSetting;                                  //アビリティ設定

        }

        /// <summary>
        /// Request input read by setRequestParam; the field names match the request keys they are
        /// sent under.
        /// </summary>
        public class SendStartQuestInfo
        {
            public int map_id;
            public int part_id;
            public int quest_id;
            public int deck_id;
            public int is_hard;
            public string[] helper_data;
        }
    }
}
