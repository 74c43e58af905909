/*
 * Declares the GetFriendList call, which sends the base request parameters unchanged. The reply is
 * parsed into a friend count plus one FriendInfo per friend, holding profile data, level and
 * dates.
 */
using Zenlavan.WebAPI;
using System;
using UnityEngine;
namespace App.WebAPI
{
	public class _API_GetFriendList : API_Base<_API_GetFriendList.FriendList>
	{
		public class FriendInfo
		{
			public string	gameuserId;
			public int	status;
			public int	flag;
			public int	intimacy;
			public string	viewUserUid;
			public string	nickname;
			public int	level;
			public int	avatarId;
			public DateTimePHP	updateDate;
			public DateTimePHP	lastLoginDate;
			public int	totalPower;
		}

		public class FriendList
		{
			public int	friendNum;
			public FriendInfo[]	friendList;
		}

		public _API_GetFriendList()
	    {
	    }

		/// <summary>
		/// The callback receives the parsed FriendList. The parameterless constructor sets no
		/// callback.
		/// </summary>
		public _API_GetFriendList(Action<string, int, FriendList> callback)
		{
	        this.OnComplete = callback;
		}

		public override string APIName { get { return "GetFriendList"; } }
	}
}
