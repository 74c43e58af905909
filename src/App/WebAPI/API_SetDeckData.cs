/*
 * Sends one deck's settings to the SetDeckData API. The constructor stores the deck and the main
 * and sub slot data along with the completion and error callbacks. After the base parameters,
 * setRequestParam flattens them into request fields, joining id lists with "*". The response
 * arrives as ResultData, holding the saved deck, main slot and sub slot.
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
    public class API_SetDeckData : API_Base<API_SetDeckData.ResultData>
    {
        private DeckData _deckData;
        private SlotData _mainSlotData;
        private SlotData _subSlotData;

		public API_SetDeckData(DeckData deckData, SlotData mainSlotData, SlotData subSlotData,System.Action<string, int , ResultData> cbComplete,System.Func<string , int , EnhancedEnumerator> cbError )
		{
            OnComplete = cbComplete;
            OnError = cbError;

            _deckData = deckData;
            _mainSlotData = mainSlotData;
            _subSlotData = subSlotData;
		}

		public override string APIName
		{
			get{ return "SetDeckData";}
		}

		protected override void setRequestParam(APIRequest request)
		{
			base.setRequestParam( request );

			// deck_id, main_chara and sub_chara go straight from the deck; the remaining fields
			// are built as strings.
			request.SetParam("deck_id", _deckData.deckId);
            request.SetParam("main_chara", _deckData.mainId);
            request.SetParam("sub_chara", _deckData.subId);
            request.SetParam("name", _deckData.name,false);
            // Always four ids in a fixed order, three skill slots then the special attack: spatkId
            // 10, 11, 12 with exatkId 20 gives "10*11*12*20". A slot holding 0 still sends 0, so
            // positions never shift.
            var slotList = _mainSlotData.spatkId1.ToString() + "*" + _mainSlotData.spatkId2.ToString() + "*" + _mainSlotData.spatkId3.ToString() + "*" + _mainSlotData.exatkId.ToString();
            request.SetParam("main_ability", slotList,false);
            slotList = _subSlotData.spatkId1.ToString() + "*" + _subSlotData.spatkId2.ToString() + "*" + _subSlotData.spatkId3.ToString() + "*" + _subSlotData.exatkId.ToString();
            request.SetParam("sub_ability", slotList,false);
            // Two support card ids in order, for example 5 and 0 become "5*0".
            request.SetParam("support_card", _deckData.supportCardId1.ToString() + "*" + _deckData.supportCardId2.ToString(),false);

            // Only each entry's cardId is sent, in list order. An empty list sends an empty
            // string, and a single entry sends its id with no separator.
            var ability = _deckData.auxiliaryAbilityList.ConvertAll<string>(x => x.cardId.ToString());
            slotList = string.Join("*", ability.ToArray());
            request.SetParam("auxiliary_ability", slotList,false);
            
            // Ornaments are flattened the same way, by cardId in list order.
            var ornament = _deckData.auxiliaryOrnamentList.ConvertAll<string>(x => x.cardId.ToString());
            slotList = string.Join("*", ornament.ToArray());
            request.SetParam("auxiliary_ornament", slotList,false);
        }
        
        [Serializable]
        public class ResultData
        {
			/// <summary>
			/// Mirrors the sent deck; each ability entry also carries an isLock flag, and both
			/// entry kinds carry their own id alongside cardId.
			/// </summary>
			public DeckDataList deckData;					//デッキデータ
            public MainSlotDataList mainSlotData;            //メインスロットデータ
            public SubSlotDataList subSlotData;              //サブスロットデータ
        }
        
        public class DeckDataList
        {
            public int deckId;
            public string name;
            public int supportCardId1;
            public int supportCardId2;
            public List<AbilityData> auxiliaryAbilityList;
            public List<OrnamentData> auxiliaryOrnamentList;
        }
        
        public class AbilityData
        {
            public int 	id;
            public bool 	isLock;
            public int 	cardId;
        }

        public class OrnamentData
        {
            public int 	id;
            public int 	cardId;
        }

        /// <summary>
        /// MainSlotDataList and SubSlotDataList have identical fields; the two types keep the main
        /// and sub slot results apart.
        /// </summary>
        public class MainSlotDataList
        {
            public int charaId;
            public int deckId;
            public int spatkId1;
            public int spatkId2;
            public int spatkId3;
            public int exatkId;
        }

        public class SubSlotDataList
        {
            public int charaId;
            public int deckId;
            public int spatkId1;
            public int spatkId2;
            public int spatkId3;
            public int exatkId;
        }
	}
}
