/*
 * Builds the win screen. Start records the high score and shows or loads an interstitial ad, then
 * rates the level in stars and grants a random item, then saves the player record. This order
 * means the saved record already holds the new best score and stars.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WinUI : MonoBehaviour {

    public GameObject[] Star;
    public Text[] UIText;
    int currentCoins;
    int star;
    public Sprite[] spriteItem;
    public Image imgItem;
    void Start(){
        SetHiScore();
        SetStart();
        SaveData();
    }

    void SetStart(){
        star = 1;
        // Thresholds scale with the level in integer arithmetic: at level 3 a score above 15000
        // earns 3 stars, above 7500 earns 2, and anything else earns 1.
        if(GameController.action.Score >  5000 * PLayerInfo.MapPlayer.Level){
            star = 3;
        }
        else if(GameController.action.Score >  5000 * PLayerInfo.MapPlayer.Level/2){
            star = 2;
        }
        // Stored stars only rise; a weaker replay keeps the old count.
        if(star > PLayerInfo.MapPlayer.Stars){
            PLayerInfo.MapPlayer.Stars = star;
        }
        // Range(0, 3) on ints returns 0, 1 or 2, which picks one item sprite and adds 1 to that
        // item's PlayerPrefs count.
        int item = UnityEngine.Random.Range(0,3);
        imgItem.sprite = spriteItem[item];
        int count = PlayerPrefs.GetInt(Valuables.KEYITEM[item], 0);
        PlayerPrefs.SetInt(Valuables.KEYITEM[item], count + 1);
        StartCoroutine(ShowStar(star));
    }

    IEnumerator ShowStar(int star){
        yield return new WaitForSeconds(0.5f);
        transform.GetChild(0).gameObject.SetActive(true);
        for(int i = 0; i < star;i++){
            Star[i].SetActive(true);
            SoundController.Sound.Play(18);
            yield return new WaitForSeconds(0.5f);
        }
        while(countStep < 20){
            countStep++;
            // Score/20 is integer division, so the counter can fall short (1234 climbs only to
            // 1220); the line after the loop then shows the exact score.
            shownScore += GameController.action.Score/20;
            UIText[1].text = shownScore.ToString();
            yield return new WaitForSeconds(0.1f);
        }
        UIText[1].text = GameController.action.Score.ToString();
    }
    int countStep;
    int shownScore;
    void SetHiScore(){
        if(GameController.action.Score > PLayerInfo.MapPlayer.HightScore){
            PLayerInfo.MapPlayer.HightScore = GameController.action.Score;
        }
        UIText[0].text = PLayerInfo.MapPlayer.HightScore.ToString();
        if(GoogleMobileAd.IsInterstitialReady){
            GoogleMobileAd.ShowInterstitialAd();
        }
        else{
            
            GoogleMobileAd.LoadInterstitialAd();
        }
    }

    public void SaveData()
    {
        PlayerUtils user = new PlayerUtils();
        if (PLayerInfo.MapPlayer.Level < Valuables.MaxLevel)
        {
            DataLoader.MyData[PLayerInfo.MapPlayer.Level].Locked = false;
        }
        user.Update(PLayerInfo.MapPlayer);
    }
}
