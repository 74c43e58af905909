// Stands in for GrowthPush. No push token is ever had and events go nowhere; tags are kept.
using System.Collections.Generic;

public class GrowthPush
{
	public enum Environment
	{
		Development,
	}

	static GrowthPush sInstance = new GrowthPush();
	Dictionary<string, string> mTags = new Dictionary<string, string>();

	public static GrowthPush GetInstance()
	{
		return sInstance;
	}

	public void Initialize(string applicationId, string credentialId, Environment environment)
	{
	}

	public void RequestDeviceToken(string senderId)
	{
	}

	public void ClearBadge()
	{
	}

	public void TrackEvent(string name)
	{
	}

	public void SetDeviceTags()
	{
	}

	public void SetTag(string name, string value)
	{
		mTags[name] = value;
	}
}
