using UnityEngine;
using System.Collections.Generic;
using System;

namespace JALNEDOR
{
	public class RuntimePermissions : MonoBehaviour {

		static readonly string [] Split = { ";", "," };

		static RuntimePermissions _instance;

		IRequestPermissionsEvent _iRequestPermissionsEvent;

		public static void RequestPermissions( IRequestPermissionsEvent iRuntimePermissionsEvent, bool useDialog, string title, string message, string button, params Permission[] permissions )
		{
			#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IOS || UNITY_WSA

			if ( _instance == null )
			{
				GameObject gameObject = new GameObject( "RequestPermissions_" );

				gameObject.name = gameObject.name + gameObject.GetInstanceID();

				DontDestroyOnLoad( gameObject );

				_instance = gameObject.AddComponent<RuntimePermissions>();
			}

			_instance._iRequestPermissionsEvent = iRuntimePermissionsEvent;

			List<Permission> distinctPermissions = new List<Permission>( permissions );

			for ( int i = 0, n = distinctPermissions.Count; i < n; i++ )
			{
				for ( int j = distinctPermissions.Count - 1; j > i; j-- )
				{
					if ( distinctPermissions[ i ] == distinctPermissions[ j ] )
					{
						distinctPermissions.RemoveAt( j );
					}
				}
			}

			#if UNITY_ANDROID

			AndroidJavaClass androidJavaClass = new AndroidJavaClass( "com.obveza.runtimepermissions.RuntimePermissions" );

			androidJavaClass.CallStatic( "requestPermissions", useDialog, _instance.gameObject.name, title, message, button, distinctPermissions.ToStringArray() );

			#endif

			#else

			Debug.LogWarning( "RuntimePermissions::RequestPermissions()" );

			#endif
		}

		public void OnNoPermissionsRoot()
		{
			Debug.Log( "RuntimePermissions.OnNoPermissionsRoot()" );

			if ( _iRequestPermissionsEvent == null )
			{
				return;
			}

			_iRequestPermissionsEvent.Failure( null );
		}

		public void OnAlreadyPermissionsRoot()
		{
			Debug.Log( "RuntimePermissions.OnAlreadyPermissionsRoot()" );

			if ( _iRequestPermissionsEvent == null )
			{
				return;
			}

			_iRequestPermissionsEvent.Success( null );
		}

		public void OnRequestPermissionsResultRoot( string permissionResult )
		{
			Debug.Log( "RuntimePermissions.OnRequestPermissionsResultRoot(string permissionResult) : " + ( permissionResult != null ? permissionResult : string.Empty ) );

			string[] statuses;
			int i, n;

			if ( _iRequestPermissionsEvent == null )
			{
				return;
			}

			statuses = permissionResult.Split( new string[] { Split[ 0 ] }, StringSplitOptions.None );

			if ( statuses == null || statuses.Length == 0 )
			{
				_iRequestPermissionsEvent.Failure( null );

				return;
			}

			List<Permission> successPermissions = new List<Permission>();
			List<Permission> failurePermissions = new List<Permission>();

			for ( i = 0, n = statuses.Length; i < n; i++ )
			{
				string[] status = statuses[ i ].Split( new string[] { Split[ 1 ] }, StringSplitOptions.None );

				if ( status == null || status.Length == 0 )
				{
					continue;
				}

				string androidPermission = status[ 0 ];
				int androidResult = -1;

				if ( status.Length > 1 )
				{
					int.TryParse( status[ 1 ], out androidResult );
				}

				switch ( androidResult )
				{
					case 0 : successPermissions.Add( androidPermission.ToPermission() ); break;
					default : failurePermissions.Add( androidPermission.ToPermission() ); break;
				}
			}

			if ( failurePermissions.Count == 0 )
			{
				_iRequestPermissionsEvent.Success( successPermissions );
			}
			else
			{
				_iRequestPermissionsEvent.Failure( failurePermissions );
			}
		}

		public void OnRequestPermissionsErrorRoot( string error )
		{
			Debug.Log( "RuntimePermissions.OnRequestPermissionsErrorRoot : " + ( error != null ? error : string.Empty ) );

			if ( _iRequestPermissionsEvent == null )
			{
				return;
			}

			_iRequestPermissionsEvent.Failure( null );
		}

		public void OnRequestPermissionsResultErrorRoot( string error )
		{
			Debug.Log( "RuntimePermissions.OnRequestPermissionsResultErrorRoot : " + ( error != null ? error : string.Empty ) );

			if ( _iRequestPermissionsEvent == null )
			{
				return;
			}

			_iRequestPermissionsEvent.Failure( null );
		}
	}
}
