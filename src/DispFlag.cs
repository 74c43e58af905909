/*
 * Copies the owner's transform and flag words every Update for display, and builds static lists
 * that map bit positions to flag names. Awake fills each name list by reflection over a ChrDefine
 * flag type. Exec copies the uint values and toggles mUpdate on each refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DispFlag : MonoBehaviour {

	public CharacterCore Owner;

	/// <summary>
	/// Name lists are static and shared by every DispFlag; entry n names bit n of the matching
	/// uint.
	/// </summary>
	static public List<string>		mChrFName = null;
	public uint				mChrF;
	static public List<string>		mAnmFName;
	public uint				mAnmF;
	static public List<string>		mAn2FName;
	public uint				mAn2F;
	static public List<string>		mPrgFName;
	public uint				mPrgF;
	static public List<string>		mPr2FName;
	public uint				mPr2F;
	static public List<string>		mNotFName;
	public uint				mNotF;
	static public List<string>		mNo2FName;
	public uint				mNo2F;
	static public List<string>		mDmgFName;
	public uint				mDmgF;
	static public List<string>		mEtcFName;
	public uint				mEtcF;
	static public List<string>		mEt2FName;
	public uint				mEt2F;
	static public List<string>		mUsrFName;
	public uint				mUsrF;

	[HideInInspector]
	public bool	mUpdate;

	void Awake () {
		// Each Set call builds its list only while the list is still null, so later instances
		// reuse the names.
		SetChrF();
		SetAnmF();
		SetAn2F();
		SetPrgF();
		SetPr2F();
		SetNotF();
		SetNo2F();
		SetDmgF();
		SetEtcF();
		SetEt2F();
		SetUsrF();
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Exec();
	}

	public void Exec()
	{
		if( Owner != null ){
			this.transform.position = Owner.transform.position;
			this.transform.rotation = Owner.transform.rotation;

			mChrF = Owner.mChrF;
			mAnmF = Owner.mAnmF;
			mAn2F = Owner.mAn2F;
			mPrgF = Owner.mPrgF;
			mNotF = Owner.mNotF;
			mNo2F = Owner.mNo2F;
			mDmgF = Owner.mDmgF;
			mEtcF = Owner.mEtcF;
			mEt2F = Owner.mEt2F;
			mUsrF = Owner.mUsrF;

			// This flips on every refresh, so a change in its value, not the value itself, marks a
			// new copy.
			mUpdate = !mUpdate;
		}
	}
	//--------------------------------------------------------------
	//	CHRF
	//--------------------------------------------------------------
	void SetChrF(){
		ChrDefine.CHRF o = new ChrDefine.CHRF();
		ToString<ChrDefine.CHRF>( o, ref mChrFName );
	}
	//--------------------------------------------------------------
	//	ANMF
	//--------------------------------------------------------------
	void SetAnmF(){
		ChrDefine.ANMF o = new ChrDefine.ANMF();
		ToString<ChrDefine.ANMF>( o, ref mAnmFName );
	}
	void SetAn2F(){
		ChrDefine.AN2F o = new ChrDefine.AN2F();
		ToString<ChrDefine.AN2F>( o, ref mAn2FName );
	}
	//--------------------------------------------------------------
	//	PRGF
	//--------------------------------------------------------------
	void SetPrgF(){
		ChrDefine.PRGF o = new ChrDefine.PRGF();
		ToString<ChrDefine.PRGF>( o, ref mPrgFName );
	}
	void SetPr2F(){
		ChrDefine.PR2F o = new ChrDefine.PR2F();
		ToString<ChrDefine.PR2F>( o, ref mPr2FName );
	}
	void SetNotF(){
		ChrDefine.NOTF o = new ChrDefine.NOTF();
		ToString<ChrDefine.NOTF>( o, ref mNotFName );
	}
	void SetNo2F(){
		ChrDefine.NO2F o = new ChrDefine.NO2F();
		ToString<ChrDefine.NO2F>( o, ref mNo2FName );
	}
	//--------------------------------------------------------------
	//	DMGF
	//--------------------------------------------------------------
	void SetDmgF(){
		ChrDefine.DMGF o = new ChrDefine.DMGF();
		ToString<ChrDefine.DMGF>( o, ref mDmgFName );
	}
	//--------------------------------------------------------------
	//	ETCF
	//--------------------------------------------------------------
	void SetEtcF(){
		ChrDefine.ETCF o = new ChrDefine.ETCF();
		ToString<ChrDefine.ETCF>( o, ref mEtcFName );
	}
	void SetEt2F(){
		ChrDefine.ET2F o = new ChrDefine.ET2F();
		ToString<ChrDefine.ET2F>( o, ref mEt2FName );
	}
	//--------------------------------------------------------------
	//	PRO/ABL/AB2/USRF
	//--------------------------------------------------------------
	void SetProF(){ }
	void SetAblF(){ }
	void SetAb2F(){ }
	void SetUsrF(){
		ChrDefine.USRF o = new ChrDefine.USRF();
		ToString<ChrDefine.USRF>( o, ref mUsrFName );
	}

	/// <summary>
	/// Returns immediately when the list already exists. Otherwise it walks T's public fields in
	/// reflection order and keeps a field only when its value text equals the next expected power
	/// of two. For example, fields valued 1, 2, 3 and 4 yield names for 1, 2 and 4, skipping 3. It
	/// stops after 32 names.
	/// </summary>
	static public void ToString<T>( T obj, ref List<string> List )
	{
		if( List != null ){ return; }

		List = new List<string>();
		Type t = typeof(T);
		uint mask = 0;
		System.Reflection.FieldInfo[] fields = t.GetFields();

		int i = 0;
		foreach( var field in fields ){
			// 2 to the power 31 is exact as a float, so the uint cast holds for all 32 bits.
			mask = (uint)Mathf.Pow( 2, i );
			if( field.GetValue(obj).ToString().CompareTo(mask.ToString()) == 0 )
			{
				List.Add(field.Name);
				i++;
				if( i >= 32 ){
					break;
				}
			}
		}
		// Fewer than 32 matched names are logged, together with the last mask tried.
		if( List.Count != 32 ){
			string message = string.Format("Flag Name Create Error : " + obj + " Count " + List.Count + " Flag 0x{0,0:X8}", mask);
			Debug.LogError( message );
		}
	}
}
