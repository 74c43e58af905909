/*
 * Mirrors the owner's attack and shot power values into an inspector-editable list and writes
 * edits back to them. Start builds the list with Inport. Each Update calls Exec, which first
 * pushes any edited Power or PowerGuardRate into the stored atkParam with Export. CountCheck then
 * compares the list's shape with the owner's lists: on a mismatch Inport rebuilds it, otherwise
 * ParamUpdate reloads every value in place. Entries are laid out as all attack entries first, then
 * all shot entries, and every method walks them with one running index in that same order.
 */
using UnityEngine;
using System.Collections.Generic;

public class DispPower : MonoBehaviour {

	#region Inspecter表示用.
	[System.Serializable]
	public class Powers{
		[HideInInspector]
		public string ApplyName;
		[System.Serializable]
		public class PowerParam{
			[HideInInspector]
			public string Name;
			[HideInInspector]
			public ChrParam.AtkParam atkParam;
			
			public int Power;
			public float PowerGuardRate;
			[HideInInspector]
			public int PowerOld;
			[HideInInspector]
			public float PowerGuardRateOld;
			public PowerParam(string name, int power, float powerguardrate){
				Name = name;
				Power = power;
				PowerGuardRate = powerguardrate;
				PowerOld = power;
				PowerGuardRateOld = powerguardrate;
			}
		}
		public List<PowerParam> paramlist = new List<PowerParam>();
		
		public Powers(string applyname){
			ApplyName = applyname;
		}
	}
	#endregion
	
	public CharacterCore Owner;
	
	public List<Powers> powers = new List<Powers>();
	
	void Awake(){
	}
	void Start(){
		Inport();
	}
	void Update(){
		Exec();
	}
	public void Exec(){
		// Export must run before the reload, or ParamUpdate would overwrite an inspector edit
		// before it reaches atkParam.
		Export();
		if(CountCheck()){
			Inport();
		}else{
			ParamUpdate();
		}
	}
	//---------- Export用-----------
	//パラメタ用のリストに入れる
	public void Inport(){
		if(Owner == null)return;
		//リスト初期化
		powers.Clear();
		int count = 0;
		//AtkListを追加
		if(Owner.getAtkList() != null){
			for(int i = 0; i < Owner.getAtkList().mList.Count ; i++){
				AtkList.AtkData atkdata = Owner.getAtkList().mList[i];
				powers.Add(new Powers(atkdata.ApplyName));
				// Each attack entry gets exactly one PowerParam, which CountCheck and ParamUpdate
				// rely on by using index 0.
				powers[count].paramlist.Add(new Powers.PowerParam(
					atkdata.param.Name,
					atkdata.param.mAtkParamList.Power,
					atkdata.param.mAtkParamList.PowerGuardRate
				));
				// Export later writes through this atkParam field.
				powers[count].paramlist[0].atkParam = atkdata.param;
				count++;
			}
		}
		//ShotListを追加
		if(Owner.getShotList() != null){
			for(int i = 0; i < Owner.getShotList().mList.Count ; i++){
				ShotList.ShotData sdata = Owner.getShotList().mList[i];
				powers.Add(new Powers(sdata.ApplyName));
				int chargecount = 0;
				for(int j = 0; j < sdata.paramList.Count ; j++){
					ChrParam.ShotParam shotparam = sdata.paramList[j];
					powers[count].paramlist.Add(new Powers.PowerParam(
						shotparam.name,
						shotparam.atkParam.mAtkParamList.Power,
						shotparam.atkParam.mAtkParamList.PowerGuardRate
					));
					// chargecount always equals j here, so shot entry i gets one PowerParam per
					// item of its paramList, in the same order.
					powers[count].paramlist[chargecount].atkParam = shotparam.atkParam;
					chargecount++;
				}
				count++;
			}
		}
	}
	//---------- 値のコピー.-----------
	public void Export(){
		if(Owner == null){
			return;
		}
		for(int i = 0; i < powers.Count ; i++){
			for(int j = 0; j < powers[i].paramlist.Count ; j++){
				Powers.PowerParam p = powers[i].paramlist[j];
				// Only entries whose value moved since the last load are written back.
				if(p.Power != p.PowerOld || p.PowerGuardRate != p.PowerGuardRateOld){
					p.atkParam.mAtkParamList.Power = p.Power;
					p.atkParam.mAtkParamList.PowerGuardRate = p.PowerGuardRate;
				}
			}
		}
	}
	//---------- リスト分析・チェック.-----------
	public bool CountCheck(){
		if(Owner == null)return false;
		
		//見られる長さから取得.
		int atklistcount = Owner.getAtkList() ? Owner.getAtkList().mList.Count : 0;
		int shotlistcount = Owner.getShotList() ? Owner.getShotList().mList.Count : 0;
		
		//まず大元の長さが合っているかチェック
		if(powers.Count == atklistcount + shotlistcount){
			int count = 0;
			//1つでもAtkStatusとパラメタの数が合わないなら再インポート.
			if(Owner.getAtkList() != null){
				for(int i = 0; i < Owner.getAtkList().mList.Count ; i++){
					AtkList.AtkData atkdata = Owner.getAtkList().mList[i];
					//AtkStatusが1ならそのチェックはスルー
					if(powers[count].paramlist.Count != 1){
						return true;
					}
					count++;
				}
			}
			//1つでもShotStatusとパラメタの数が合わないなら再インポート.
			if(Owner.getShotList() != null){
				for(int i = 0; i < Owner.getShotList().mList.Count ; i++){
					ShotList.ShotData sdata = Owner.getShotList().mList[i];
					// A shot entry must hold one PowerParam per shot parameter; a charge level
					// added or removed triggers a rebuild.
					if(powers[count].paramlist.Count != sdata.paramList.Count){
						return true;
					}
					count++;
				}
			}
		}else{
			return true;
		}
		return false;
	}
	//---------- パラメタ更新専用処理.----------
	public void ParamUpdate(){
		if(Owner == null)return;
		
		int count = 0;
		//AtkStatus分ループさせて上から代入
		if(Owner.getAtkList() != null){
			for(int i = 0; i < Owner.getAtkList().mList.Count ; i++){
				AtkList.AtkData atkdata = Owner.getAtkList().mList[i];
				powers[count].ApplyName = atkdata.ApplyName;
				powers[count].paramlist[0].Name = atkdata.param.Name;
				// The chained assignment sets Power and PowerOld together, so the next Export sees
				// no change unless the inspector edits Power again.
				powers[count].paramlist[0].Power = powers[count].paramlist[0].PowerOld = atkdata.param.mAtkParamList.Power;
				powers[count].paramlist[0].PowerGuardRate = powers[count].paramlist[0].PowerGuardRateOld = atkdata.param.mAtkParamList.PowerGuardRate;
				powers[count].paramlist[0].atkParam = atkdata.param;
				count++;
			}
		}
		//ShotStatus分ループさせて上から代入
		if(Owner.getShotList() != null){
			for(int i = 0; i < Owner.getShotList().mList.Count ; i++){
				ShotList.ShotData sdata = Owner.getShotList().mList[i];
				powers[count].ApplyName = sdata.ApplyName;
				int chargecount = 0;
				for(int j = 0; j < sdata.paramList.Count ; j++){
					ChrParam.ShotParam shotparam = sdata.paramList[j];
					powers[count].paramlist[chargecount].Name = shotparam.atkParam.Name;
					powers[count].paramlist[chargecount].Power = powers[count].paramlist[chargecount].PowerOld = shotparam.atkParam.mAtkParamList.Power;
					powers[count].paramlist[chargecount].PowerGuardRate = powers[count].paramlist[chargecount].PowerGuardRateOld = shotparam.atkParam.mAtkParamList.PowerGuardRate;
					powers[count].paramlist[chargecount].atkParam = shotparam.atkParam;
					chargecount++;
				}
				count++;
			}
		}
	}
}
