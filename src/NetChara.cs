/*
 * Keeps the latest networked state of up to 100 characters in parallel arrays indexed by unique
 * id, and converts that state to and from colon-separated strings. Each receive method splits its
 * string on ':', parses fields in a fixed order with every parse wrapped so a bad or missing field
 * ends the method, checks the id against TOTAL_NUM, then stores through receiveDatePool,
 * receivePositionPool or receiveEnemyLifePool. Each send method concatenates the matching fields
 * in that same order into a local string. Other code reads the stored values through the getters.
 */
using UnityEngine;
using System;

public class NetChara : MonoBehaviour {

	/// <summary>
	/// Size of every per-character array; receiveNetChara, receiveNetCharaPosition and
	/// receiveNetEnemyLife drop ids outside 0 to 99 before writing anything through a pool method.
	/// </summary>
	private const int TOTAL_NUM = 100;

	private AnimBase.eANIMNO[] mActionNo		= new AnimBase.eANIMNO[TOTAL_NUM];
	/// <summary>
	/// Last anim number received per id, compared with each new one in receiveDatePool to raise
	/// mAnimChange. SetActionNo_Id changes mActionNo only, so a later packet is still compared with
	/// the last received value, not with one set locally.
	/// </summary>
	private AnimBase.eANIMNO[] mBeforeActionNo	= new AnimBase.eANIMNO[TOTAL_NUM];
	private Vector3[] mPos				        = new Vector3[TOTAL_NUM];
	private Quaternion[] mRot			        = new Quaternion[TOTAL_NUM];
	private int[] mLife					        = new int[TOTAL_NUM];
	private bool[] mAnimChange			        = new bool[TOTAL_NUM];

	/// <summary>
	/// Movement and stiffness values copied straight from the character-status message;
	/// receiveNetChara writes them in place before receiveDatePool runs.
	/// </summary>
	private float[] mFSpd			        	= new float[TOTAL_NUM];
	private float[] mFAcl			        	= new float[TOTAL_NUM];
	private float[] mYSpd			            = new float[TOTAL_NUM];
	private float[] mYAcl						= new float[TOTAL_NUM];
	private float[] mStiffDmg					= new float[TOTAL_NUM];
	private float[] mStiffUkemi					= new float[TOTAL_NUM];
	private float[] mStiffDown					= new float[TOTAL_NUM];
	private uint[] mAnmF						= new uint[TOTAL_NUM];
	private uint[] mPrgF						= new uint[TOTAL_NUM];
	private uint[] mDmgF						= new uint[TOTAL_NUM];

	/// <summary>
	/// Fixed-slot shortcuts: 1P to 4P read ids 0 to 3.
	/// </summary>
	public AnimBase.eANIMNO GetActionNo_1P() { return mActionNo[0]; }
	public AnimBase.eANIMNO GetActionNo_2P() { return mActionNo[1]; }
	public AnimBase.eANIMNO GetActionNo_3P() { return mActionNo[2]; }
	public AnimBase.eANIMNO GetActionNo_4P() { return mActionNo[3]; }

	/// <summary>
	/// The Id accessors do no range check, so an id outside 0 to 99 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public AnimBase.eANIMNO GetActionNo_Id( int Id ) {
		return mActionNo[Id];
	}

	public void SetActionNo_Id( int Id , AnimBase.eANIMNO AnimNo ) {
		mActionNo[Id] = AnimNo;
	}

	public Vector3 GetPos_1P() { return mPos[0]; }
	public Vector3 GetPos_2P() { return mPos[1]; }
	public Vector3 GetPos_3P() { return mPos[2]; }
	public Vector3 GetPos_4P() { return mPos[3]; }

	public Vector3 GetPos_Id( int Id ) {
		return mPos[Id];
	}

	public Quaternion GetRot_1P() { return mRot[0]; }
	public Quaternion GetRot_2P() { return mRot[1]; }
	public Quaternion GetRot_3P() { return mRot[2]; }
	public Quaternion GetRot_4P() { return mRot[3]; }

	public Quaternion GetRot_Id( int Id ) {
		return mRot[Id];
	}

	public int GetLife_1P() { return mLife[0]; }
	public int GetLife_2P() { return mLife[1]; }
	public int GetLife_3P() { return mLife[2]; }
	public int GetLife_4P() { return mLife[3]; }

	public int GetLife_Id( int Id ) {
		return mLife[Id];
	}

	public bool GetAnimChange_Id( int Id ) {
		return mAnimChange[Id];
	}

	public void ClearAnimChange_Id( int Id ) {
		mAnimChange[Id] = false;
	}

	public 	float	GetStateFSpd_Id( int Id ) {
		return mFSpd[Id];
	}
	public	float 	GetStateFAcl_Id( int Id ) {
		return mFAcl[Id];
	}
	public	float	GetStateYSpd_Id( int Id ) {
		return mYSpd[Id];
	}
	public	float	GetStateYAcl_Id( int Id ) {
		return mYAcl[Id];
	}
	public	float	GetStateStiffDmg_Id( int Id ) {
		return mStiffDmg[Id];
	}
	public	float	GetStateStiffUkemi_Id( int Id ) {
		return mStiffUkemi[Id];
	}
	public	float	GetStateStiffDown_Id( int Id ) {
		return mStiffDown[Id];
	}
	public	uint	GetStateAnmF_Id( int Id ) {
		return mAnmF[Id];
	}
	public	uint	GetStatePrgF_Id( int Id ) {
		return mPrgF[Id];
	}
	public	uint	GetStateDmgF_Id( int Id ) {
		return mDmgF[Id];
	}


	private void Start () {
	}

	/// <summary>
	/// Only slots 0 to 3 are reset here; the other 96 keep the default value of their element type.
	/// </summary>
	void Awake () {
		for( int Id=0;Id<4;Id++ ) {
			mActionNo[Id]		= AnimBase.eANIMNO.NONE;
			mBeforeActionNo[Id]	= AnimBase.eANIMNO.NONE;
			mAnimChange[Id]		= false;
		}
	}

	void Update () {

	}

	/// <summary>
	/// Called from receiveNetChara once all fields parsed and the id passed its range check, so
	/// PlayerNum indexes the arrays directly; AnimNo is cast straight to eANIMNO.
	/// </summary>
	void receiveDatePool( int PlayerNum , int AnimNo , Vector3 Pos , Quaternion Rot , int Life ) {

		// The flag is raised when the incoming anim number differs from the last one stored; it stays
		// set until ClearAnimChange_Id is called.
		if( mBeforeActionNo[PlayerNum] != (AnimBase.eANIMNO)AnimNo ) {
			mAnimChange[PlayerNum] = true;
		}

		mActionNo[PlayerNum] = (AnimBase.eANIMNO)AnimNo;
		// Stored alongside mActionNo so the next call compares against this packet. Example:
		// packets with anim 5, 5, 7 raise the flag on the first (if 5 was not already stored) and
		// on the third, not the second.
		mBeforeActionNo[PlayerNum] = (AnimBase.eANIMNO)AnimNo;

		mPos[PlayerNum]      = Pos;
		mRot[PlayerNum]      = Rot;

		mLife[PlayerNum]     = Life;
	}

	/*
	 * int	  PlayerNum
	 * Vector3 Pos
	 * Quaternion Rot
	 */
	void receivePositionPool( int PlayerNum , Vector3 Pos , Quaternion Rot ) {
		// Overwrites position and rotation only; anim number, life and mAnimChange are left as
		// they were.
		mPos[PlayerNum]      = Pos;
		mRot[PlayerNum]      = Rot;
	}

	/*
     * int	  EnemyNum
     * int   Life
	 */
	void receiveEnemyLifePool( int EnemyNum , int Life ) {
		// Only a life of zero or less is stored, and always as 0; a positive value leaves mLife
		// unchanged. Example: -12 stores 0, 40 changes nothing.
		if (Life <= 0)
		{
			mLife[EnemyNum] = 0;
		}
	}

	void OnGUI() {
        
	}

	/// <summary>
	/// Builds the chara status message.
	/// </summary>
	/// <param name="core">Core.</param>
	public void sendNetChara( CharacterCore core ) {
		// A null core returns before any string is built.
		if( null == core ) {
			return;
		}
		// Fields go in the order receiveNetChara reads them: id, anim number, three position
		// values, three Euler angles, life, then the ten status values, each followed by ':'. The
		// trailing ':' gives Split an extra empty entry, which the receiver never reads.
		string str = string.Empty;
		// unique id
		str += string.Empty + core.mUniqueId + ":";
		// anim name
		str += string.Empty + ((int)core.mCurrentAnim.getAnimNo()) + ":";
		// position
		str += string.Empty + core.transform.position.x + ":" + core.transform.position.y + ":" + core.transform.position.z + ":"; 
		// rotation
		str += string.Empty + core.transform.rotation.eulerAngles.x + ":" + core.transform.rotation.eulerAngles.y + ":" + core.transform.rotation.eulerAngles.z + ":";
		// status
		str += string.Empty + core.mStatus.Life + ":";
		str += string.Empty + core.mFSpd + ":";
		str += string.Empty + core.mFAcl + ":";
		str += string.Empty + core.mYSpd + ":";
		str += string.Empty + core.mYAcl + ":";
		str += string.Empty + core.mStiffDmg + ":";
		str += string.Empty + core.mStiffUkemi + ":";
		str += string.Empty + core.mStiffDown + ":";
		str += string.Empty + core.mAnmF + ":";
		str += string.Empty + core.mPrgF + ":";
		str += string.Empty + core.mDmgF + ":";

	}

	/// <summary>
	/// Builds the chara position message.
	/// </summary>
	/// <param name="core">Core.</param>
	public void sendNetPosition( CharacterCore core ) {
		if( null == core ) {
			return;
		}
		// Same id, position and Euler-angle prefix as sendNetChara, in the order
		// receiveNetCharaPosition parses it.
		string str = string.Empty;
		// unique id
		str += string.Empty + core.mUniqueId + ":";
		// position
		str += string.Empty + core.transform.position.x + ":" + core.transform.position.y + ":" + core.transform.position.z + ":"; 
		// rotation
		str += string.Empty + core.transform.rotation.eulerAngles.x + ":" + core.transform.rotation.eulerAngles.y + ":" + core.transform.rotation.eulerAngles.z + ":";

	}

	/// <summary>
	/// Builds the NetMPBar data message.
	/// </summary>
	public void sendNetMPTimer(int pid, MultiPurposeTimer.ePURPOSECATEGORY category, int number, int ruler, float time, float damage=0, bool buff=false, float coeff=0, int count=0, bool notext=false)
	{
		// Ten fields in the order receiveNetMPTimer parses them; bools are written by ToString as
		// True or False, which bool.Parse reads back.
		string str = string.Empty;

		//character unikey
		str += string.Empty + pid + ":";
		//catagory
		str += string.Empty + ((int)category) + ":";
		//number
		str += string.Empty + number + ":";
		//ruler
		str += string.Empty + ruler + ":";
		//time
		str += string.Empty + time + ":";
		//damage
		str += string.Empty + damage + ":";
		//buff
		str += string.Empty + buff + ":";
		//Coefficient
		str += string.Empty + coeff + ":";
		//count
		str += string.Empty + count + ":";
		//text
		str += string.Empty + notext + ":";

	}

	/// <summary>
	/// Receives the NetMPBar data.
	/// </summary>
	/// <param name="data">Datas</param>
	public void receiveNetMPTimer(string data)
	{
		// Fields are read by a running index; a missing field throws inside its try and ends the
		// method the same way a bad number does.
		string[] str = data.Split(':');
		int index = 0;
		
		
		//character pid
		int pid = 0;
		try{	pid = int.Parse(str[index++]);
		}catch(System.Exception e){	return;	}

		//catagory
		MultiPurposeTimer.ePURPOSECATEGORY category = MultiPurposeTimer.ePURPOSECATEGORY.COUNTER;
		try{	category = (MultiPurposeTimer.ePURPOSECATEGORY)int.Parse(str[index++]);
		}catch(System.Exception e){	return;	}
	 
		//number
		int number = 0;
		try{	number = int.Parse(str[index++]);
		}catch(System.Exception e){	return;	}

		//ruler
		int ruler = 0;
		try{	ruler = int.Parse(str[index++]);
		}catch(System.Exception e){	return;	}
		
		//time
		float time = 0;
		try{	time = float.Parse(str[index++]);
		}catch(System.Exception e){	return;	}
		
		//damage
		float damage = 0;
		try{	damage = float.Parse(str[index++]);
		}catch(System.Exception e){	return;	}

		//buff
		bool buff = false;
		try{	buff = bool.Parse(str[index++]);
		}catch(System.Exception e){	return;	}

		//coeff
		float coeff = 0;
		try{	coeff = float.Parse(str[index++]);
		}catch(System.Exception e){	return;	}

		//count
		int count = 0;
		try{	count = int.Parse(str[index++]);
		}catch(System.Exception e){	return;	}

		//notext
		bool notext = false;
		try{	notext = bool.Parse(str[index++]);
		}catch(System.Exception e){	return;	}

		//core
		CharacterCore core = null;
		// pid is passed as parsed to getCurrentCharCore, which fills core by ref; the timer starts
		// only when a core comes back.
		App.LocalSystem<CharacterSystem>.Instance.getCurrentCharCore(pid, ref core);
		if (core != null)
		{
			core.mStatus.startMPTimer(category, number, ruler, time, core, damage, buff, coeff, count, notext, false, true);
		}
	}

	/// <summary>
	/// Builds the netenemylife message.
	/// </summary>
	/// <param name="core">Core.</param>
	public void sendNetEnemyLife(CharacterCore core)
	{
		if (null == core)
		{
			return;
		}
		string str = string.Empty;
		
		// unique id
		str += string.Empty + core.mUniqueId + ":";
		
		// life
		str += string.Empty + core.mStatus.Life + ":";

	}

	/// <summary>
	/// Receives the netenemylife.
	/// </summary>
	/// <param name="data">character.ly</param>
	public void receiveNetEnemyLife(string data)
	{
		string[] str = data.Split(':');
		int index = 0;
		
		// unique id
		int uniqueid = 0;
		try{	uniqueid = int.Parse(str[index++]);
		}catch(System.Exception e){	return;	}
		
		// life
		int life = 0;
		try{	life = int.Parse(str[index++]);
		}catch(System.Exception e){	return;	}

		// Both fields are parsed before this id check; an id outside 0 to 99 is dropped, and only
		// then does receiveEnemyLifePool apply its zero-or-less rule.
		if (uniqueid < 0 || uniqueid >= TOTAL_NUM)
		{
			return;
		}

		//enemy receive
		receiveEnemyLifePool(uniqueid, life);

	}

	/// <summary>
	/// Receives the chara which is sent over the network.
	/// </summary>
	/// <param name="data">Data.</param>
	public void receiveNetChara( string data ) {
		// Expects the 19 fields written by sendNetChara.
		string[] str = data.Split(':');
		int index = 0;

		// unique id
		int uniqueid = 0;
		try{	uniqueid = int.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		// The id is checked right after parsing, so the status arrays written below are never
		// indexed out of range.
		if( uniqueid < 0 || uniqueid >= TOTAL_NUM ) {
			return;
		}
		// anim name
		int animno = 0;
		try{	animno = int.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		// position
		Vector3 pos = Vector3.zero;
		try{	pos.x = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	pos.y = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	pos.z = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		// rotation
		Vector3 angle = Vector3.zero;
		try{	angle.x = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	angle.y = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	angle.z = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		// The three Euler angles sent by sendNetChara are rebuilt into a rotation here.
		Quaternion rot = Quaternion.Euler( angle );
		// status
		int life = 0;
		try{	life = int.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		// Status values go straight into the arrays, so if a later field fails, these earlier ones
		// keep their new values while anim number, position, rotation and life stay as before.
		try{	mFSpd[uniqueid] = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	mFAcl[uniqueid] = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	mYSpd[uniqueid] = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	mYAcl[uniqueid] = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	mStiffDmg[uniqueid] = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	mStiffUkemi[uniqueid] = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	mStiffDown[uniqueid] = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		// uint.Parse rejects negative text, which ends the method like any other bad field.
		try{	mAnmF[uniqueid] = uint.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	mPrgF[uniqueid] = uint.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	mDmgF[uniqueid] = uint.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
	
		// Reached only when all 19 fields parsed.
		receiveDatePool( uniqueid , animno , pos , rot , life );
	}

	/// <summary>
	/// Receives the chara which is sent over the network.
	/// </summary>
	/// <param name="data"></param>
	public void receiveNetCharaPosition( string data ) {
		// All seven fields are parsed before the id is checked; an out-of-range id discards them
		// without writing anything.
		string[] str = data.Split(':');
		int index = 0;
		// unique id
		int uniqueid = 0;
		try{	uniqueid = int.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		// position
		Vector3 pos = Vector3.zero;
		try{	pos.x = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	pos.y = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	pos.z = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		// rotation
		Vector3 angle = Vector3.zero;
		try{	angle.x = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	angle.y = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		try{	angle.z = float.Parse( str[index++] );
		}catch(System.Exception e){	return;	}
		Quaternion rot = Quaternion.Euler( angle );
		if( uniqueid < 0 || uniqueid >= TOTAL_NUM ) {
			return;
		}
	
		receivePositionPool( uniqueid , pos , rot );
	}

}
