/*
 * Finds a swap that would make a match and marks the two jewels as an idle hint. Start waits 5
 * seconds, then counts cd down each frame while the game is PLAYING. When cd runs out, it scans
 * the board with GetSupport, or, if a pair is already stored, shows that pair once with a sound
 * until reset clears isReset. GetSupport walks columns then rows, MoveChecker tries the neighbours
 * at x+1, x-1, y+1 and y-1 in that order, and JewelMoveChecker asks GameController.Process whether
 * the swap lines up three or more jewels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Supporter : MonoBehaviour {
    public static Supporter sp;
    /// <summary>
    /// Seconds of idle play before a hint; reset(bool) sets it back to 5 and reset(float) to 5 plus
    /// a bonus, so reset(2.5f) gives 7.5.
    /// </summary>
    public float cd = Valuables.SUPPORTTIME;
    /// <summary>
    /// True when a move was found or the game is already won or lost, and false only after a full
    /// scan finds nothing.
    /// </summary>
    public bool ismoremove;
    /// <summary>
    /// The hint pair: index 0 is the jewel tested in its neighbour's place, and index 1 is that
    /// neighbour; Help also writes both entries directly.
    /// </summary>
    public Jewel[] jewelAvaiable;
    public GameObject[] ObjRender;
    /// <summary>
    /// Set once a stored hint has been shown, so the sound and Show do not repeat every frame;
    /// reset(bool) clears it.
    /// </summary>
    bool isReset;
    Jewel obj;
    Jewel partner;
    float markerZ;
    Jewel jewelTmp;
    List<Jewel> jewelList;
    void Awake () {
        sp = this;
        jewelAvaiable = new Jewel[2];
    }

    IEnumerator Start(){
        yield return new WaitForSeconds(Valuables.SUPPORTTIME);
        while(true){
            if(GameController.action.gameState == Valuables.GameState.PLAYING && cd > 0){
                cd -= Time.deltaTime;
            }
            else if(GameController.action.gameState == Valuables.GameState.PLAYING){
                // With no stored pair, it scans now (showing the pair if one is found) and
                // restarts the countdown; the found pair is then shown again with a sound when cd
                // next runs out.
                if(jewelAvaiable[0] == null){
                    GetSupport(true);
                    cd = Valuables.SUPPORTTIME;
                }
                else{
                    if(!isReset){
                        SoundController.Sound.Suggesttion();
                        Show();
                        isReset = true;
                    }
                }
            }
            yield return null;
        }
    }
    
    IEnumerator AutoPlay(){
        while(true){
            if(GameController.action.gameState == Valuables.GameState.PLAYING
                && GameController.action.Doing == Valuables.Do.CLICK){
                GetSupport(false);
                GameController.action.RuleChecker(jewelAvaiable[0], jewelAvaiable[1]);
            }
            else if(GameController.action.gameState == Valuables.GameState.WIN
                || GameController.action.gameState == Valuables.GameState.LOSE){
                GPButtonController.buttoncontroller.Restart();
            }
            else if(GameController.action.gameState == Valuables.GameState.PREPARE){
                GameController.action.RemovePrepare();
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void GetSupport(bool show){
        if(GameController.action.gameState!= Valuables.GameState.LOSE
            && GameController.action.gameState!=Valuables.GameState.WIN){
            // Clears the old pair first, so a scan that finds nothing leaves both entries null.
            jewelAvaiable[0] = jewelAvaiable[1] = null;
            for(int i = 0 ; i < GribManager.manager.mapSizeX;i++){
                for(int j = 0; j < GribManager.manager.mapSizeY;j++){
                    obj = jewelPosCheck(i, j);
                    if(obj != null){
                        partner = MoveChecker(obj);
                        if(partner != null){
                            jewelAvaiable[0] = obj;
                            jewelAvaiable[1] = partner;
                            ismoremove = true;
                            if(show)
                                Show();
                            return;
                        }
                    }
                }
            }
            ismoremove = false;
        }
        else{
            ismoremove = true;
        }
    }

    void Show(){
        if(Help.help == null){
            // Markers go to z -6.2 while a Help instance exists and to -1 otherwise; DisableSP
            // puts them back to -1.
            markerZ = -1;
        }
        else{
            markerZ = -6.2f;
        }
        ObjRender[0].transform.localPosition = new Vector3(jewelAvaiable[0].transform.localPosition.x,
            jewelAvaiable[0].transform.localPosition.y, markerZ);
        ObjRender[1].transform.localPosition = new Vector3(jewelAvaiable[1].transform.localPosition.x,
            jewelAvaiable[1].transform.localPosition.y, markerZ);
        ObjRender[0].SetActive(true);
        ObjRender[1].SetActive(true);
    }

    public void ShowSPHelp(){
        Show();
    }

    Jewel MoveChecker(Jewel jewel){
        int x = (int)jewel.JewelPosition.x;
        int y = (int)jewel.JewelPosition.y;
        if(PosCheck(x + 1, y)){
            if((jewelTmp = jewelPosCheck(x + 1, y)) != null){
                if(JewelMoveChecker(jewel, jewelTmp)){
                    return jewelTmp;
                }
            }
        }
        if(PosCheck(x - 1, y)){
            if((jewelTmp = jewelPosCheck(x - 1, y)) != null){
                if(JewelMoveChecker(jewel, jewelTmp)){
                    return jewelTmp;
                }
            }
        }
        if(PosCheck(x, y + 1)){
            if((jewelTmp = jewelPosCheck(x, y + 1)) != null){
                if(JewelMoveChecker(jewel, jewelTmp)){
                    return jewelTmp;
                }
            }
        }
        if(PosCheck(x, y - 1)){
            if((jewelTmp = jewelPosCheck(x, y - 1)) != null){
                if(JewelMoveChecker(jewel, jewelTmp)){
                    return jewelTmp;
                }
            }
        }
        return null;
    }

    bool PosCheck(int x, int y){
        if(x >= 0 && x < GribManager.manager.mapSizeX
            && y >= 0 && y < GribManager.manager.mapSizeY){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts a jewel only if it exists, is not being destroyed and its cell (index x + y*8) has
    /// CellEffectType 0 (no ice); both jewels of a hint must pass this check.
    /// </summary>
    Jewel jewelPosCheck(int x, int y){
        if(GribManager.manager.Jewels[x,y] != null
            && !GribManager.manager.Jewels[x,y].isDestroy
            && GribManager.manager.Cells[x + y*8].CellEffectType == 0){
            return GribManager.manager.Jewels[x,y];
        }
        return null;
    }

    bool JewelMoveChecker(Jewel jewel1, Jewel jewel2){
        bool isDuplicateCell = false;
        jewelList = GameController.action.Process((int)jewel2.JewelPosition.x,
            (int)jewel2.JewelPosition.y, jewel1.JewelPosition, jewel1.JewelType, ref isDuplicateCell);
        jewelList.Add(jewel1);
        if(jewelList.Count >= 3){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passing true drops the stored pair so the next expiry rescans; false keeps it, so it is
    /// shown again once cd reaches zero.
    /// </summary>
    public void reset(bool isnull){
        if(isnull){
            jewelAvaiable[0] = jewelAvaiable[1] = null;
        }
        cd = Valuables.SUPPORTTIME;
        DisableSP();
        isReset = false;
    }

    public void reset(float bonus){
        cd = Valuables.SUPPORTTIME + bonus;
    }

    public void DisableSP(){
        ObjRender[0].SetActive(false);
        ObjRender[1].SetActive(false);
        ObjRender[0].transform.localPosition = new Vector3(ObjRender[0].transform.localPosition.x,
            ObjRender[0].transform.localPosition.y, -1);
        ObjRender[1].transform.localPosition = new Vector3(ObjRender[1].transform.localPosition.x,
            ObjRender[1].transform.localPosition.y, -1);
    }
}
