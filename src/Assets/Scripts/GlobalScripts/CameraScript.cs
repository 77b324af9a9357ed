using UnityEngine;

public class CameraScript : MonoBehaviour {
	private void Awake ()
	{
		// The player data instance must be ready before any click input event callback.
		if (!PlayerSystem.isInstanceReady ())
		{
			// The returned value is not used; the call only gets the instance set up.
			PlayerSystem.getInstance();
		}
		
		GameSystem.adjustCamera ();
	}
	
	// Use this for initialization
	void Start () {
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
}
