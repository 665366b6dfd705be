using System.Collections.Generic;
using UnityEngine;

namespace RenbeVo
{
	/// <summary>
	/// An achievement that keeps its state (unlocked, progress, checked items) in PlayerPrefs under
	/// its id and passes unlocks and progress on to the Agent. goal is the progress (or the number of
	/// checked items) that unlocks it.
	/// </summary>
	public class Achievement
	{
		public static CloudOnceAgent Agent;

		public readonly string id;
		public readonly int goal;

		private string key
		{
			get { return "Achievement_" + id; }
		}

		public Achievement(string id, int goal = 1)
		{
			this.id = id;
			this.goal = goal;
		}

		public bool unlocked
		{
			get { return PlayerPrefs.GetInt(key + "_unlocked", 0) == 1; }
		}

		public int progress
		{
			get { return PlayerPrefs.GetInt(key + "_progress", 0); }
		}

		public List<int> checkedItems
		{
			get
			{
				List<int> items = new List<int>();
				foreach (string item in PlayerPrefs.GetString(key + "_items", "").Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
				{
					items.Add(int.Parse(item));
				}
				return items;
			}
		}

		public void Unlock()
		{
			if (unlocked) return;

			PlayerPrefs.SetInt(key + "_unlocked", 1);
			if (Agent != null) Agent.Unlock(this);
		}

		public void Progress(int amount)
		{
			if (unlocked) return;

			int value = System.Math.Min(progress + amount, goal);
			PlayerPrefs.SetInt(key + "_progress", value);

			if (value >= goal) Unlock();
			else if (Agent != null) Agent.Progress(this);
		}

		/// <summary>
		/// Each item counts once towards the goal.
		/// </summary>
		public void CheckItem(int item)
		{
			List<int> items = checkedItems;
			if (items.Contains(item)) return;

			items.Add(item);
			PlayerPrefs.SetString(key + "_items", string.Join(",", items.ToArray()));
			Progress(1);
		}
	}
}
