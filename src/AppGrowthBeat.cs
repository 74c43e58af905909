/*
 * Unity component that, when useGrowthPush is set, initializes GrowthPush in Awake with the
 * inspector-set ids and environment. It then requests a device token, clears the badge, tracks a
 * Launch event and sets device tags.
 */
using UnityEngine;
using System;

public class AppGrowthBeat : MonoBehaviour
{
	public bool useGrowthPush = true;
	public String applicationId = String.Empty;
	public String credentialId = "credentialId";
	public GrowthPush.Environment environment = GrowthPush.Environment.Development;
	public String senderId = "senderId";

	void Awake()
	{
		if (useGrowthPush)
		{
			GrowthPush.GetInstance().Initialize( applicationId, credentialId, environment );
			GrowthPush.GetInstance().RequestDeviceToken( senderId );
			GrowthPush.GetInstance().ClearBadge();
			GrowthPush.GetInstance().TrackEvent( "Launch" );
			GrowthPush.GetInstance().SetDeviceTags();
		}
	}

	bool bSetToken;

	void Start ()
	{

	}
	
	void Update ()
	{
		if (useGrowthPush)
		{

		}
	}
}
