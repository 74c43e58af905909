/*
 * Requests a quest continue through "ContinueQuest", sending the map, part and quest ids, a
 * hard-mode flag and a fresh random continue_id. The result is wrapped as DataList.dataList, which
 * holds the paid and free points used.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
public class API_ContinueQuest : API_Base<API_ContinueQuest.DataList>
{
	/// <summary>
	/// setRequestParam reads this without a null check, so the instance must be built with the
	/// three-argument constructor before it is sent.
	/// </summary>
	private SendContinueQuestInfo mSendContinueQuestInfo;

	public class SendContinueQuestInfo
	{
		public int map_id;
		public int part_id;
		public int quest_id;
		/// <summary>
		/// Sent as an int, not as a bool.
		/// </summary>
		public int is_hard;
	}

	public API_ContinueQuest()
	{
	}

	public API_ContinueQuest( SendContinueQuestInfo sendContinueQuestInfo
							, System.Action<string, int, DataList> cbComplete
							, System.Func<string, int, EnhancedEnumerator> cbError )
	{
		this.mSendContinueQuestInfo = sendContinueQuestInfo;
		this.OnComplete = cbComplete;
		this.OnError = cbError;
	}

	public override string APIName { get { return "ContinueQuest"; } }

	protected override void setRequestParam( APIRequest request )
	{
		base.setRequestParam( request );

		request.SetParam( "map_id"		, mSendContinueQuestInfo.map_id );
		request.SetParam( "part_id"		, mSendContinueQuestInfo.part_id );
		request.SetParam( "quest_id"	, mSendContinueQuestInfo.quest_id );
		// A new 16-character random string is made each time the parameters are built, so two
		// builds of the same request send different values.
		request.SetParam( "continue_id"	, Utility.GetRandomString( 16 ) );
		request.SetParam( "is_hard"		, mSendContinueQuestInfo.is_hard );
	}

	[Serializable]
	public class ResultData
	{
		/// <summary>
		/// Paid and free points used by the continue.
		/// </summary>
		public int usePaidPoint;
		public int useFreePoint;
	}

	/// <summary>
	/// Matches a response whose payload sits under the "dataList" key.
	/// </summary>
	public class DataList
	{
		public ResultData dataList;
	}
}}
