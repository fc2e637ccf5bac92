using UnityEngine;
using Cross;

namespace ObveZa.MonoBehaviour.Profiler {
	/// <summary>
	/// Screen drawing function.
	/// </summary>
	internal delegate string DrawScreen();
}
