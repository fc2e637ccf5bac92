/*
 * Extension helpers for collections, and for building string dictionaries from alternating key and
 * value arguments.
 */
using System.Collections.Generic;

namespace ObveZa.Basic {
	/// <summary>
	/// コレクション補助
	/// </summary>
	public static class Collection {
		/// <summary>
		/// nullまたは要素数0の場合true
		/// </summary>
		public static bool IsNullOrEmpty<T>(this ICollection<T> collection) {
			return collection == null || collection.Count == 0;
		}

		/// <summary>
		/// キーと値を交互に並べた配列を既存のDictionaryに加えて返します(無ければ作ります)
		/// </summary>
		public static Dictionary<string, string> CollectionToDictionary(ref Dictionary<string, string> dictionary, params string[] keyValues) {
			if(dictionary == null) {
				dictionary = new Dictionary<string, string>();
			}

			// Pairs are read in order. A trailing key with no value is dropped, empty keys are
			// skipped, and a repeated key keeps its last value, so (a,1,a,2,b) gives a=2.
			for(int i = 0; i + 1 < keyValues.Length; i += 2) {
				if(string.IsNullOrEmpty(keyValues[i])) {
					continue;
				}
				dictionary[keyValues[i]] = keyValues[i + 1];
			}
			return dictionary;
		}
	}
}
