/*
 * Counts each frame, and once half a second of real time has passed, sets FPS to frames over
 * elapsed time, so 30 frames in 0.5 s gives 60.
 */
using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// Counts the frames of each half second
	/// </summary>
	public class FPSMeasure : MonoBehaviour
	{
		private const float INTERVAL = 0.5f;
		private int _frames;
		private float _startTime;

		public float FPS { get; private set; }

		void Update()
		{
			++_frames;
			float time = Time.realtimeSinceStartup - _startTime;
			if( time < INTERVAL ) return;
			FPS = _frames / time;
			_frames = 0;
			_startTime = Time.realtimeSinceStartup;
		}
	}
}
