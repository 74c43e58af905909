/*
 * Plain data holder pairing a level with its minimum and maximum experience.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenlavan;
using App.WebAPI;

namespace App.Scene
{
	public class LevelUpInfo
	{
		public int level = 0;
		public int minExp = 0;
		public int maxExp = 0;
	}
}
