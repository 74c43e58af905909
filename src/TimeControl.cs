/// <summary>
/// Playback clock of the mesh editor view: plays between its min and max time at Speed, and
/// serves one play (from the start) or one frame step request per Update
/// </summary>
public class TimeControl
{
	public float CurrentTime;
	public float DeltaTime;
	public float UpdateDeltaTime;
	public float Speed = 1f;
	public bool isPlaying;
	public bool isPlayingReq;
	public bool isFwdReq;
	public bool isPlayReset;

	private float _minTime;
	private float _maxTime;
	private bool _isLoop;
	private bool _isServed;

	public TimeControl( float minTime, float maxTime, float fps, bool isLoop, bool isPlaying, bool isPlayReset )
	{
		SetMinMaxTime( minTime, maxTime );
		SetDeltaTime( fps );
		_isLoop = isLoop;
		this.isPlaying = isPlaying;
		this.isPlayReset = isPlayReset;
	}

	public void SetDeltaTime( float fps )
	{
		DeltaTime = 1f / fps;
	}

	public void SetMinMaxTime( float minTime, float maxTime )
	{
		_minTime = minTime;
		_maxTime = maxTime;
	}

	// Advances the clock; true when the time moved or a request is being served
	public bool Update()
	{
		if( _isServed ) isPlayingReq = isFwdReq = false;
		if( isPlayingReq ) CurrentTime = _minTime;
		UpdateDeltaTime = ( isPlaying || isFwdReq ) ? DeltaTime * Speed : 0f;
		CurrentTime += UpdateDeltaTime;
		if( _maxTime < CurrentTime ) CurrentTime = _isLoop ? _minTime : _maxTime;
		_isServed = isPlayingReq || isFwdReq;
		return _isServed || 0f < UpdateDeltaTime;
	}

	public void Destroy()
	{
	}
}
