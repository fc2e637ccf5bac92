/*
 * Switches between scene GameObjects behind a loading fade. SceneChange shows the loader, starts
 * its fade-out and records the target scene. FinishFadeOut then activates the matching object and
 * starts the fade-in, and FinishFadeIn hides the loader. The scene field must hold the target
 * before FinishFadeOut runs.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour
{
	public const Scene INIT_SCENE = Scene.Title;

	[System.Serializable]
	public class Develop
	{
		public bool isDevelop;
		public Scene scene;

		public Develop(bool isDevelop , Scene scene)
		{
			this.isDevelop = isDevelop;
			this.scene = scene;
		}
	}

	[System.Serializable]
	public enum Scene
	{
		None,
		Main,
		Title,
		Game,
		Ranking,

	}

	[System.Serializable]
	public class SceneObject
	{
		public Scene scene;
		public GameObject gameObject;

		public SceneObject(GameObject gameObject , Scene scene)
		{
			this.gameObject = gameObject;
			this.scene = scene;
		}

		/// <summary>
		/// Returns the object only when its scene matches, and null otherwise, so callers can test
		/// for a match.
		/// </summary>
		public GameObject IsChange(Scene scene)
		{
			if(this.scene != scene)
			{
				return null;
			}
			return gameObject;
		}
	}

	public Develop develop;
	public SceneObject[] sceneObject;

	public Scene scene;
	public LoadManager load;
	GameObject current;

	// Use this for initialization
	void Awake()
	{
		// Registers this instance globally so other code can request scene changes.
		Global.scene = this.gameObject.GetComponent<SceneManager>();
	}

	void Start () 
	{
		this.InitSceneObject();
	}

	void InitSceneObject()
	{
		if(sceneObject == null)
		{
			return;
		}

		for(int i=0;i<sceneObject.Length;i++)
		{
			if(sceneObject[i] != null)
			{
				sceneObject[i].gameObject.transform.parent = this.transform;
				sceneObject[i].gameObject.SetActive(false);
			}
		}

		// Release mode uses the inspector scene and develop mode uses develop.scene, with None
		// falling back to Title in both. With develop null, no scene is shown at start.
		if(develop != null && develop.isDevelop == false)
		{
			if(scene == Scene.None)
			{
				scene = Scene.Title;
			}

			this.SceneChange(scene);
		}
		else if(develop != null && develop.isDevelop == true)
		{
			if(develop.scene == Scene.None)
			{
				develop.scene = Scene.Title;
			}

			this.SceneChange(develop.scene);
		}
	}

	public void SceneChange(Scene scene)
	{
		// Without a loader the request is dropped and the scene field keeps its old value.
		if(load == null)
		{
			return;
		}

		load.gameObject.SetActive(true);
		load.StartFadeOut();
		this.scene = scene;
	}


	void SetScene()
	{
		if(sceneObject == null)
		{
			return;
		}

		// The first entry whose scene matches wins. With no match, the current object stays
		// active.
		for(int i=0;i<sceneObject.Length;i++)
		{
			if(sceneObject[i]!=null)
			{
				GameObject res = sceneObject[i].IsChange(scene);
				if(res != null)
				{
					ChangeSceneObject(res);
					scene = sceneObject[i].scene;
					return;
				}
			}
		}
	}

	void ChangeSceneObject(GameObject gameObject)
	{
		if(current!=null)
		{
			current.transform.parent = this.transform;
			// The old scene is parked under this manager, shrunk almost to nothing and
			// deactivated, while the new one is moved to the root at full scale.
			current.transform.localScale = Vector3.one *0.0001f;
			current.SetActive(false);
		}
		gameObject.transform.parent = null;
		gameObject.transform.localScale = Vector3.one;
		gameObject.SetActive(true);
		current = gameObject;
	}


	public void FinishFadeIn()
	{
		load.gameObject.SetActive(false);
	}

	public void  FinishFadeOut()
	{
		this.SetScene();
		load.StartFadeIn();
	}
}
