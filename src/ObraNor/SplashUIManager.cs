/*
 * Pauses the game while Unity is hidden and resumes it when it is shown again, through
 * onHideUnity, which also sets statusTxt to the matching Facebook status message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ObraNor {
	public class SplashUIManager : MonoBehaviour { 

		public Text statusTxt;

		public void LoginNContinue() {
		}
        void onInitComplete()
        {
        }

        void onHideUnity(bool isUnityShown)
        {
            if (isUnityShown)
            {
                Time.timeScale = 1;                
                statusTxt.text = "Facebook Initialized.";
            }
            else
            {                
                statusTxt.text = "Initializing Facebook!!!";
                Time.timeScale = 0;
            }
        } 
    }
}
