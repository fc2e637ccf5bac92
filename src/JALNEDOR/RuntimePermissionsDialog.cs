/*
 * Holds a language plus a dialog's title, message and button text, set by the constructor and read
 * through getter-only properties.
 */
using UnityEngine;
using System;

namespace JALNEDOR
{
	[ Serializable ]
	public class RuntimePermissionsDialog
	{
		/// <summary>
		/// SerializeField lets Unity serialize these protected fields, so the inspector or saved
		/// data can also set them.
		/// </summary>
		[ SerializeField ] protected SystemLanguage _language;
		[ SerializeField ] protected string _title;
		[ SerializeField ] protected string _messsge;
		[ SerializeField ] protected string _button;

		public RuntimePermissionsDialog( SystemLanguage language, string title, string messsge, string button )
		{
			_language = language;
			_title = title;
			_messsge = messsge;
			_button = button;
		}

		public SystemLanguage SystemLanguage
		{
			get
			{
				return _language;
			}
		}

		public string Title
		{
			get
			{
				return _title;
			}
		}

		public string Messsge
		{
			get
			{
				return _messsge;
			}
		}

		public string Button
		{
			get
			{
				return _button;
			}
		}
	}
}
