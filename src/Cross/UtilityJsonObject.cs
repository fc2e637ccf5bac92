namespace Cross
{
	/// <summary>
	/// 回数だけを返すAPIの結果
	/// </summary>
	[System.Serializable]
	public class UtilityJsonObject
	{
		public int count;
	}
}
