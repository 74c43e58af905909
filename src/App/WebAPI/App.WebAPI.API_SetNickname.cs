/*
 * Sends a new nickname to the "SetNickname" API along with the common parameters and expects an
 * empty result.
 */
using System;
using Zenlavan;
using Zenlavan.WebAPI;

namespace App.WebAPI
{
public class API_SetNickname : API_Base<API_SetNickname.ResultData>
{
	public API_SetNickname( System.Action<string, int, ResultData> cbComplete
						  , System.Func<string, int, EnhancedEnumerator> cbError
						  , string aNickName
    )
	{
		this.OnComplete = cbComplete;
		this.OnError = cbError;
        // mSendParam is created by its field initializer, which runs before this constructor body,
        // so it is not null here.
        mSendParam.NickName = aNickName;
	}

	public override string APIName { get { return "SetNickname"; } }

	protected override void setRequestParam( APIRequest request )
	{
		base.setRequestParam( request );

		request.SetParam( "nickname" , mSendParam.NickName );
	}

    /// <summary>
    /// Public, so the nickname can still be changed after construction, up to the point where the
    /// request is built.
    /// </summary>
    public Send mSendParam = new Send();
    public class Send
    {
        public string NickName;
    }

	[Serializable]
	public class ResultData
	{
	}
}}
