/*
 * Keeps a serialized table of entries, each holding a name, an id string and an int value, rebuilt
 * from a tab-separated text asset whenever Unity validates the object. OnValidate fills the list,
 * and GetId and GetValue read it back by name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GooglePlayGamesAchievementIdName = GooglePlayGamesAchievementId;

namespace Cross
{
	public class GooglePlayGamesAchievementId : ScriptableObject
	{
		[System.Serializable]
		public class Data
		{
			public GooglePlayGamesAchievementIdName name;
			public string id;
			public int value;

			public Data(GooglePlayGamesAchievementIdName name , string id , int value)
			{
				this.name = name;
				this.id = id;
				this.value = value;
			}
		}

		[SerializeField]
		protected TextAsset excel;

		[SerializeField]
		protected List<Data> data = new List<Data>();

		void OnValidate()
		{
			if(this.excel == null)
			{
				return;
			}

			// Carriage returns are stripped before splitting on newlines, so files with Windows
			// line endings give the same rows; blank rows are skipped below.
			string[] rows = this.excel.text.Replace("\r",string.Empty).Split(new string[] { "\n" },System.StringSplitOptions.None);
			// The list is always replaced rather than appended to, so re-validating never
			// duplicates entries.
			this.data = new List<Data>();

			for(int i = 0 ,isize = rows.Length ; i<isize ; i++)
			{
				if(string.IsNullOrEmpty(rows[i]))
				{
					continue;
				}
				string[] colmuns = rows[i].Split(new string[] { "\t" },System.StringSplitOptions.None);

				// Each row needs at least three tab-separated columns: name, id, then the value as
				// an integer.
				this.data.Add(new Data( (GooglePlayGamesAchievementIdName)Enum.Parse(typeof(GooglePlayGamesAchievementIdName) , colmuns[0]) ,colmuns[1] , int.Parse(colmuns[2])));
			}
		}

		/// <summary>
		/// Linear scan where the first matching entry wins, so a duplicated name only ever returns
		/// its first id; no match gives an empty string.
		/// </summary>
		public string GetId(GooglePlayGamesAchievementIdName name)
		{
			if(this.data == null || this.data.Count <=0)
			{
				return string.Empty;
			}

			for(int i = 0 ,isize = this.data.Count ; i<isize ; i++)
			{
				if(this.data[i] == null)
				{
					continue;
				}

				if(this.data[i].name == name)
				{
					return this.data[i].id;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Same scan as GetId, but an unknown name or an empty list returns 0.
		/// </summary>
		public int GetValue(GooglePlayGamesAchievementIdName name)
		{
			if(this.data == null || this.data.Count <=0)
			{
				return 0;
			}
			
			for(int i = 0 ,isize = this.data.Count ; i<isize ; i++)
			{
				if(this.data[i] == null)
				{
					continue;
				}
				
				if(this.data[i].name == name)
				{
					return this.data[i].value;
				}
			}
			return 0;
		}
	}
}
