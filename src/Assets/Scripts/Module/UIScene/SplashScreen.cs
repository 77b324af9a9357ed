/*
 * Runs the splash scene: after the black mask fades out, it waits for sign-in to finish, then for
 * player data to load, and finally opens the main menu. If not logged in, data comes from local
 * prefs; otherwise it polls until the query flag is set.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {

	void Start () {
        gameObject.transform.position += new Vector3(0.0f, GameSystem.CameraYMovement, 0.0f);
        MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);
        PopUpManager.getInstance().setMaskBlackIn();
        PopUpManager.getInstance().startMaskFadeOutScreen(0.5f);

        Invoke("onSplashStay",0.5f);
	}
    
    private void onSplashStay()
    {
        StartCoroutine(waitGPlayLogined());
    }
    
    IEnumerator waitGPlayLogined()
    {
        yield return new WaitForSeconds(0.3f);
        PlayerSaveSystem.getInstance().setConnect();
        yield return new WaitForSeconds(0.5f);
        // Polls every half second, so the splash lasts at least until authentication ends.
        while(GameAgent.Instance.m_authenticating)
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForEndOfFrame();
        
        if(!PlayerSaveSystem.getInstance().m_isLoggin)
        {
            PlayerSystem.getInstance().loadDataFromPrefs();
            yield return new WaitForSeconds(1.0f);
            onSplashDone();
        }
        else
        {
            // Loops with no timeout if the query flag never becomes true.
            while(!PlayerSaveSystem.getInstance().m_dataQuery)
            {
                yield return new WaitForSeconds(0.5f);
            }
        
            yield return new WaitForSeconds(1.0f);
            onSplashDone();
        }
    }
    
    private void onSplashDone()
    {
        GameSystem.changeScene(GlobalDefination.Scene.MAIN_MENU, 0.5f, 0.5f);
        GameSystem.initMainMenu();
    }
}
