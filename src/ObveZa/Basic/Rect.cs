/*
 * Holds one shared, writable UnityEngine.Rect in a static field; because this class is named Rect,
 * the field must spell out UnityEngine.Rect.
 */
using UnityEngine;

namespace ObveZa.Basic {
	public static class Rect {
		public static UnityEngine.Rect temporary;
	}
}
