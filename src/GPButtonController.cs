/*
 * Runs the in-game pause, resume, restart, home and next-level buttons, sending most of them
 * through one coroutine that plays a popup animation, waits, then either loads a scene or runs a
 * follow-up step. While that coroutine waits, the shared GameController game state is DELAY, so
 * the state checks in Pause, Resume, Restart and Home skip their popup transitions. The follow-up
 * steps then set the final PAUSE or PLAYING state. A separate method writes the jewel grid to a
 * text file.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GPButtonController : MonoBehaviour
{
    /// <summary>
    /// Set to the latest instance in Awake, so other scripts can reach these handlers without
    /// holding a reference.
    /// </summary>
    public static GPButtonController buttoncontroller;
    //UI
    public GameObject PauseUI;
    public GameObject GameOverUI;
    public GameObject WinTitle;
    public GameObject WinUI;

    public Button pausebt;

    void Awake()
    {
        buttoncontroller = this;
    }

    public void Pause()
    {
        if(GameController.action.gameState == Valuables.GameState.PLAYING)
        {
            if (Help.help != null)
            {
                // Help and the supporter are disabled only when a Help instance exists.
                Help.help.DiableHelp(true);
                Supporter.sp.DisableSP();
            }
            PauseUI.gameObject.SetActive(true);
            // PAUSE is set only after the show animation has waited out; until then the state
            // stays DELAY.
            WaitToChangeScene(null, PauseUI.transform.GetChild(0).gameObject, "ShowPopup", Valuables.POPUP_DELAY_TIME, WaitToPause());

            if (GoogleMobileAd.IsInterstitialReady)
            {
                GoogleMobileAd.ShowInterstitialAd();
            }
        }
    }

    IEnumerator WaitToPause()
    {
        GameController.action.gameState = Valuables.GameState.PAUSE;
        yield break;
    }

    public void Restart()
    {
        // Picks the popup to hide from the current state; in any other state, such as DELAY,
        // nothing happens. For WinUI the popup is child 1, and child 0 is switched off at once.
        switch(GameController.action.gameState)
        {
            case Valuables.GameState.PAUSE:
                WaitToChangeScene(Valuables.SCENE_PLAY, PauseUI.transform.GetChild(0).gameObject, "HidePopup", Valuables.POPUP_DELAY_TIME);
                break;
            case Valuables.GameState.WIN:
                WaitToChangeScene(Valuables.SCENE_PLAY, WinUI.transform.GetChild(1).gameObject, "HidePopup", Valuables.POPUP_DELAY_TIME);
                WinUI.transform.GetChild(0).gameObject.SetActive(false);
                break;
            case Valuables.GameState.LOSE:
                WaitToChangeScene(Valuables.SCENE_PLAY, GameOverUI.transform.GetChild(0).gameObject, "HidePopup", Valuables.POPUP_DELAY_TIME);
                break;
        }
    }

    public void WaitToChangeScene(string SceneName, GameObject popup, string AnimationName, float wait, IEnumerator NextStep = null)
    {
        StopCoroutine("IEWaitToChangeScene");
        StartCoroutine(IEWaitToChangeScene(SceneName, popup, AnimationName,wait,NextStep));
    }

    IEnumerator IEWaitToChangeScene(string SceneName, GameObject popup, string AnimationName, float wait, IEnumerator NextStep = null)
    {
        // Set before the animation so that state-gated buttons pressed during the wait start no
        // second transition.
        GameController.action.gameState = Valuables.GameState.DELAY;
        var animator = popup.GetComponent<Animator>();
        // An Animator is used when present, otherwise the legacy Animation component plays the
        // clip.
        if (animator != null)
        {
            animator.Play(AnimationName);
        }
        else
        {
            popup.GetComponent<Animation>().Play(AnimationName);
        }
        yield return new WaitForSeconds(wait);
        // A scene name takes priority and NextStep is then never run; Pause and Resume pass null
        // so that their follow-up step runs instead.
        if (!string.IsNullOrEmpty(SceneName))
        {
            Application.LoadLevel(SceneName);
        }
        else if (NextStep != null)
        {
            StartCoroutine(NextStep);
        }
    }

    public void Resume()
    {
        if (GameController.action.gameState == Valuables.GameState.PAUSE)
        {
            WaitToChangeScene(null, PauseUI.transform.GetChild(0).gameObject, "HidePopup", Valuables.POPUP_DELAY_TIME, WaitToResume());
        }
        // Runs in any state, so an ad consumed on pause is requested again here.
        if (!GoogleMobileAd.IsInterstitialReady)
        {
            GoogleMobileAd.LoadInterstitialAd();
        }
    }

    IEnumerator WaitToResume()
    {
        PauseUI.SetActive(false);
        if (Help.help != null)
        {
            Help.help.HelpStart();
        }
        GameController.action.gameState = Valuables.GameState.PLAYING;
        yield break;
    }

    public void Home()
    {
        if (!GoogleMobileAd.IsInterstitialReady)
        {
            GoogleMobileAd.LoadInterstitialAd();
        }
        // Reset on every Home press, whether or not a popup transition starts.
        CameraMovement.StarPointMoveIndex = -1;
        switch (GameController.action.gameState)
        {
            case Valuables.GameState.PAUSE:
                WaitToChangeScene(Valuables.SCENE_SELECTMAP, PauseUI.transform.GetChild(0).gameObject, "HidePopup", Valuables.POPUP_DELAY_TIME);
                break;
            case Valuables.GameState.WIN:
                WaitToChangeScene(Valuables.SCENE_SELECTMAP, WinUI.transform.GetChild(1).gameObject, "HidePopup", Valuables.POPUP_DELAY_TIME);
                WinUI.transform.GetChild(0).gameObject.SetActive(false);
                break;
            case Valuables.GameState.LOSE:
                WaitToChangeScene(Valuables.SCENE_SELECTMAP, GameOverUI.transform.GetChild(0).gameObject, "HidePopup", Valuables.POPUP_DELAY_TIME);
                break;
        }
    }

    public void NextLevel()
    {
        // Level is used directly as the index into DataLoader.MyData and is also stored under
        // LASTINDEX.
        if (GameController.action.gameState == Valuables.GameState.WIN && PLayerInfo.MapPlayer.Level < Valuables.MaxLevel)
        {
            Preload.map = DataLoader.MyData[PLayerInfo.MapPlayer.Level];
            PlayerPrefs.SetInt("LASTINDEX", PLayerInfo.MapPlayer.Level);
            WaitToChangeScene(Valuables.SCENE_PRELOAD, WinUI.transform.GetChild(1).gameObject, "HidePopup", Valuables.POPUP_DELAY_TIME);
            WinUI.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            // Any other state, including DELAY, or reaching MaxLevel loads the map select scene
            // immediately, with no popup animation.
            Application.LoadLevel(Valuables.SCENE_SELECTMAP);
        }
    }

    public void WriteMaptoFile()
    {
        System.IO.StreamWriter file = System.IO.File.CreateText("C:\\Users\\Admin\\Desktop\\staticmap.txt");
        string staticMap = string.Empty;
        // Rows are walked in a snake order: with mapSizeX 3, row 0 reads columns 0,1,2 and row 1
        // reads 2,1,0. Empty cells are skipped, so the output is not aligned to the grid.
        int j = 0, dir = 1;
        for (int i = 0; i < GribManager.manager.mapSizeY; i++)
        {
            while (j >= 0 && j < GribManager.manager.mapSizeX)
            {
                if (GribManager.manager.Jewels[j, i] != null)
                {
                    staticMap += GribManager.manager.Jewels[j, i].JewelType.ToString() + ", ";
                }
                j += dir;
            }
            // The inner loop leaves j one step past the edge, so it is reset to the start column
            // of the next row's direction.
            dir *= -1;
            if (dir > 0)
            {
                j = 0;
            }
            else
            {
                j = GribManager.manager.mapSizeX - 1;
            }
        }


        file.Write(staticMap);
        file.Close();
    }


}
