/*
 * Adds ToTexture2D to TextAsset, so an image stored as bytes in a text asset can be loaded as a
 * texture with a chosen filter mode.
 */
namespace Cross
{
	using UnityEngine;

	/// <summary>
	/// TextAssetの拡張
	/// </summary>
	public static class TextAssetExtension
	{
		/// <summary>
		/// 画像のバイト列をテクスチャにします
		/// </summary>
		public static Texture2D ToTexture2D(this TextAsset textAsset, FilterMode filterMode)
		{
			// The 0 by 0 size is only a placeholder; LoadImage resizes the texture to the decoded
			// image.
			Texture2D texture = new Texture2D(0, 0);
			texture.LoadImage(textAsset.bytes);
			texture.filterMode = filterMode;
			return texture;
		}
	}
}
