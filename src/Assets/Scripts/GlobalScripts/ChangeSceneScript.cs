/*
 * Fades the screen to black, loads another scene, then fades back in. The static calls store the
 * target scene and fade speeds in static fields, spawn a plane just in front of the main camera,
 * and attach this component to it. Start turns the plane into a huge black overlay that survives
 * the load. Update then runs three stages: fade out and load, wait until the new level is active,
 * then fade in and destroy itself. A static flag blocks new requests until the fade-in completes.
 */
using UnityEngine;

public class ChangeSceneScript : MonoBehaviour
{
	private static GlobalDefination.Scene m_nextScene;
	private static bool m_isChanging;
	private float m_alpha;
	private int m_stage;
	static float m_speed_fadeout = 1f;
	static float m_speed_fadein = 1f;
	private static GlobalDefination.Scene m_prevScene;
	private static Texture2D m_tex;

	public static void changeScene(GlobalDefination.Scene nextScene, float speed_fadeout = 1f, float speed_fadein = 1f)
	{
		if (m_isChanging)
		{
			return;
		}

		m_isChanging = true;
		
		m_nextScene = nextScene;
		// Maps the current build index to the enum by its position in the value list, so the enum
		// order must match the build order. Only changeScene records this, so backToPrevScene
		// returns to the scene that was active at the last changeScene call.
		m_prevScene = (GlobalDefination.Scene)System.Enum.GetValues(typeof(GlobalDefination.Scene)).GetValue (Application.loadedLevel);
		
		m_speed_fadeout = speed_fadeout;
		m_speed_fadein = speed_fadein;

		GameObject go = Instantiate(Resources.Load("Prefab/Plane") as GameObject) as GameObject;
		go.transform.position = Camera.main.transform.position + new Vector3(0,0,1);
		
		go.AddComponent(typeof(ChangeSceneScript));
	}
	
	public static void backToPrevScene(float speed_fadeout = 1f, float speed_fadein = 1f)
	{
		if (m_isChanging)
		{
			return;
		}
		
		m_isChanging = true;
		m_nextScene = m_prevScene;
		
		m_speed_fadeout = speed_fadeout;
		m_speed_fadein = speed_fadein;
		
		GameObject go = Instantiate(Resources.Load("Prefab/Plane") as GameObject) as GameObject;
		go.transform.position = Camera.main.transform.position + new Vector3(0,0,1);
		
		go.AddComponent(typeof(ChangeSceneScript));	
	}
	
	public static bool isChangingScene()
	{
		return m_isChanging;
	}
	
	void Start ()
	{		
		if (m_tex == null)
		{
			m_tex = new Texture2D(1, 1);
			m_tex.SetPixel (0, 0, Color.black);
			m_tex.Apply ();
		}
		
		m_alpha = 0f;
		m_stage = 0;
		
		gameObject.transform.localScale = new Vector3(1000f, 1000f, 1f);
		gameObject.renderer.material = new Material(Shader.Find("Custom/Unlit"));
		gameObject.renderer.material.mainTexture = m_tex;
		gameObject.renderer.material.color = new Color(0, 0, 0, m_alpha);
		// Keeps the overlay alive through LoadLevel so stages 1 and 2 can finish in the new scene.
		DontDestroyOnLoad(gameObject);
	}
	
	void Update ()
	{
		if (m_stage == 0)
		{
			// Speed is alpha per second: 1 gives a one-second fade, 2 gives half a second.
			m_alpha += Time.deltaTime * m_speed_fadeout;
			
			if (m_alpha >= 1f)
			{
				m_alpha = 1f;
				m_stage = 1;

				Application.LoadLevel ((int) m_nextScene);
				GameSystem.getInstance().resetSceneForInputManager();
			}
			gameObject.renderer.material.color = new Color(0, 0, 0, m_alpha);
		}
		else if (m_stage == 1)
		{
			if (Application.loadedLevel == (int) m_nextScene)
			{
				m_stage = 2;
			}
		}
		else
		{
			m_alpha -= Time.deltaTime * m_speed_fadein;
			
			if (m_alpha <= 0f)
			{
				m_alpha = 0f;
				m_nextScene = GlobalDefination.Scene.SPLASH_SCREEN;
				// Clearing the flag here is what allows the next changeScene or backToPrevScene
				// call.
				m_isChanging = false;
				Destroy (gameObject);
			}
			
			gameObject.renderer.material.color = new Color(0, 0, 0, m_alpha);
		}
	}
}
