using System.Collections.Generic;
using UnityEngine;

namespace App
{
	/// <summary>
	/// Per-object material values of a group of renderers: floats gathered in a block and
	/// applied together, ints set at once.
	/// </summary>
	public class MaterialCtrl
	{
		private readonly Renderer[] mRenderers;
		private readonly Dictionary<int, float> mBlock = new Dictionary<int, float>();

		public MaterialCtrl(Renderer[] renderers)
		{
			mRenderers = renderers;
		}

		public bool IsActivate { get; private set; }

		public void wakeMaterial()
		{
			IsActivate = true;
		}

		public void sleepMaterial()
		{
			IsActivate = false;
		}

		public void Clear()
		{
			mBlock.Clear();
		}

		public void SetFloat(int nameId, float value)
		{
			mBlock[nameId] = value;
		}

		public void ApplyPropertyBlock()
		{
			foreach (Renderer renderer in mRenderers)
			{
				foreach (KeyValuePair<int, float> pair in mBlock)
					renderer.material.SetFloat(pair.Key, pair.Value);
			}
		}

		public void SetIntNoMpb(int nameId, int value)
		{
			foreach (Renderer renderer in mRenderers)
				renderer.material.SetInt(nameId, value);
		}
	}
}
