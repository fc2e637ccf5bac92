/*
 * An attribute that attaches one string to an enum field; GooglePlayGamesInitialize reads it by
 * reflection as the achievement ID.
 */
namespace Cross
{
	using System;

	/// <summary>
	/// 列挙子に付ける文字列(実績IDなど)
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class EnumLabel : Attribute
	{
		public readonly string label;

		public EnumLabel(string label)
		{
			this.label = label;
		}
	}
}
