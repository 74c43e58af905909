// Stands in for the Unity engine: UnityEngine.Animator. There are no clips: parameters and triggers are kept,
// and any state that the code waits for counts as reached and finished (see GetCurrentAnimatorStateInfo); a state
// that the controller's asset data gives a length plays for that long from the Play, CrossFade or trigger of its name
// that starts it, and is not reached otherwise.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
		static readonly List<Animator> s_asked = new List<Animator>();
		static bool s_hashed;
		Dictionary<string, object> m_params = new Dictionary<string, object>();
		Dictionary<int, float> m_weights = new Dictionary<int, float>();
		List<string> m_states = new List<string> { "Base Layer.Default" };
		int m_turn;
		RuntimeAnimatorController.State m_playing;	// the state with a length that was started last, and when
		float m_start;

		public float speed = 1f;
		public AnimatorUpdateMode updateMode;
		public RuntimeAnimatorController runtimeAnimatorController;
		public Avatar avatar;
		public bool applyRootMotion = true;

		public Vector3 deltaPosition
		{
			get { return Vector3.zero; }
		}

		// Only the base layer is known without a controller.
		public int layerCount
		{
			get { return 1; }
		}

		public AnimatorControllerParameter[] parameters
		{
			get
			{
				List<AnimatorControllerParameter> list = new List<AnimatorControllerParameter>();
				foreach (string n in m_params.Keys)
					list.Add(new AnimatorControllerParameter { name = n });
				return list.ToArray();
			}
		}

		public static int StringToHash(string name)
		{
			int h = Hash(name);
			s_names[h] = name;
			foreach (Animator a in s_asked)
				a.Name(name);
			s_hashed = true;
			return h;
		}

		// CRC-32 of the name, as Unity's.
		internal static int Hash(string name)
		{
			uint c = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				c ^= b;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320u : c >> 1;
			}
			return (int)~c;
		}

		// The rule that makes waits end: each call reports, in turn, the next of the states that this animator was
		// sent to (SetTrigger, Play, CrossFade) or asked about (StringToHash or IsName after the queries that
		// precede them), beside "Default", always as played through (normalizedTime past 1). A loop waiting to
		// reach a state meets it within a few frames, and a loop waiting to leave one sees another state.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (m_playing != null)
				return new AnimatorStateInfo("Base Layer." + m_playing.name, (Time.time - m_start) * speed / m_playing.length, m_playing.length);
			if (s_hashed)
				s_asked.Clear();
			s_hashed = false;
			if (!s_asked.Contains(this))
				s_asked.Add(this);
			// a timed state is reached only by the Play, CrossFade or trigger that starts it
			for (int i = 0; i < m_states.Count; i++)
			{
				m_turn = (m_turn + 1) % m_states.Count;
				RuntimeAnimatorController.State timed = runtimeAnimatorController != null ? runtimeAnimatorController.Find(m_states[m_turn]) : null;
				if (timed == null || timed.length <= 0f)
					break;
			}
			return new AnimatorStateInfo(m_states[m_turn]);
		}

		// Up to nine states named, a name given without its layer taken as on "Base Layer".
		void Name(string state)
		{
			if (string.IsNullOrEmpty(state))
				return;
			if (state.IndexOf('.') < 0)
				state = "Base Layer." + state;
			if (m_states.Contains(state))
				return;
			m_states.Add(state);
			if (m_states.Count > 9)
				m_states.RemoveAt(0);
		}

		void Begin(int hash)
		{
			string n;
			if (s_names.TryGetValue(hash, out n))
				Begin(n);
		}

		// A state that is played: timed when the controller gives its length
		void Begin(string state)
		{
			m_playing = state != null && runtimeAnimatorController != null ? runtimeAnimatorController.Find(state) : null;
			if (m_playing != null && m_playing.length <= 0f)
				m_playing = null;
			m_start = Time.time;
			Name(state);
		}

		public void SetTrigger(string name)
		{
			m_params[name] = true;
			Begin(name);
		}

		public void ResetTrigger(string name)
		{
			m_params[name] = false;
		}

		public void SetBool(string name, bool value)
		{
			m_params[name] = value;
		}

		public bool GetBool(string name)
		{
			object v;
			return m_params.TryGetValue(name, out v) && v is bool && (bool)v;
		}

		public void SetFloat(string name, float value)
		{
			m_params[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			m_params[name] = value;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			m_weights[layerIndex] = weight;
		}

		public float GetLayerWeight(int layerIndex)
		{
			float w;
			return m_weights.TryGetValue(layerIndex, out w) ? w : layerIndex == 0 ? 1f : 0f;
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Begin(stateName);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_playing = null;
			Begin(stateNameHash);
		}

		public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity)
		{
			Begin(stateName);
		}

		public void CrossFadeInFixedTime(string stateName, float transitionDuration, int layer = -1)
		{
			Begin(stateName);
		}

		public void Update(float deltaTime)
		{
		}
	}
}
