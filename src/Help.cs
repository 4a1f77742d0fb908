/*
 * Runs the tutorial for levels 1 to 4: it highlights a fixed set of cells, shows a panel sprite
 * and hands the last two listed cells to Supporter as the hinted swap. The counter time splits a
 * level into steps: HelpStart shows the step for level plus time, and each unpaused DiableHelp
 * adds 10. Levels 2 to 4 therefore get a second step (sums 12 to 14) before the object destroys
 * itself, while level 1 has only one step.
 */
using UnityEngine;

public class Help : MonoBehaviour {

    /// <summary>
    /// Each set is named after the level-plus-time sum that GetPos maps to it; entries are x, y
    /// cells, and the last two form the swap pair.
    /// </summary>
    Vector2[] Pos1 = new Vector2[]{
        new Vector2(1, 3),
        new Vector2(3, 3),
        new Vector2(2, 3),
        new Vector2(2, 2)
    };

    Vector2[] Pos2 = new Vector2[]{
        new Vector2(1, 3),
        new Vector2(3, 3),
        new Vector2(4, 3),
        new Vector2(2, 2),
        new Vector2(2, 3)
    };

    Vector2[] Pos12 = new Vector2[]{
        new Vector2(1, 3),
        new Vector2(2, 3),
        new Vector2(3, 3),
        new Vector2(3, 2)
    };

    Vector2[] Pos3 = new Vector2[]{
        new Vector2(1, 3),
        new Vector2(2, 3),
        new Vector2(4, 3),
        new Vector2(5, 3),
        new Vector2(3, 3),
        new Vector2(3, 2)
    };

    Vector2[] Pos13 = new Vector2[]{
        new Vector2(3, 3),
        new Vector2(4, 3),
        new Vector2(2, 3),
        new Vector2(2, 2)
    };

    Vector2[] Pos4 = new Vector2[]{
        new Vector2(2, 4),
        new Vector2(2, 3),
        new Vector2(3, 2),
        new Vector2(4, 2),
        new Vector2(1, 2),
        new Vector2(2, 2)
    };

    Vector2[] Pos14 = new Vector2[]{
        new Vector2(2, 2),
        new Vector2(3, 2)
    };
    public static Help help;
    public SpriteRenderer Panel;
    public Sprite[] PanelSprites;
    /// <summary>
    /// Starts at 0 and grows by 10 with each unpaused DiableHelp; it selects both the position set
    /// and the panel sprite.
    /// </summary>
    int time;

    Vector2[] listPos;
    void Awake(){
        help = this;
    }

    public void HelpStart(){
        if(PLayerInfo.MapPlayer.Level < 5){
            GetComponent<SpriteRenderer>().enabled = true;
            Panel.gameObject.SetActive(true);
            transform.GetChild(0).gameObject.SetActive(true);
            int spriteIndex;
            // The first step uses sprites 0 to 3 (level - 1); the second uses level + 2, so levels
            // 2, 3 and 4 map to sprites 4, 5 and 6.
            if(time == 0){
                spriteIndex = PLayerInfo.MapPlayer.Level -1;
            }
            else{
                spriteIndex = PLayerInfo.MapPlayer.Level + 2;
            }
            Panel.sprite = PanelSprites[spriteIndex];
            listPos = GetPos(PLayerInfo.MapPlayer.Level);
            EnableHelp(listPos);
            // The last entry becomes jewelAvaiable[0] and the one before it jewelAvaiable[1],
            // matching the two jewels that EnableHelp marked with true.
            Supporter.sp.jewelAvaiable[0] = GribManager.manager.Jewels[(int)listPos[listPos.Length-1].x, (int)listPos[listPos.Length-1].y];
            Supporter.sp.jewelAvaiable[1] = GribManager.manager.Jewels[(int)listPos[listPos.Length-2].x, (int)listPos[listPos.Length-2].y];
            Supporter.sp.ShowSPHelp();
        }
        else{
            Destroy(gameObject);
        }
    }

    public void DiableHelp(bool isPause = false){
        transform.GetChild(0).gameObject.SetActive(false);
        // A paused hide leaves time unchanged, so for levels 2 to 4 the same step can be shown
        // again; level 1 still reaches isDestroy with sum 1 and is destroyed.
        if(!isPause)
            time += 10;
        for(int i = 0; i < listPos.Length; i++){
            if(GribManager.manager.Jewels[(int)listPos[i].x, (int)listPos[i].y] != null)
                GribManager.manager.Jewels[(int)listPos[i].x, (int)listPos[i].y].DisableHelp();
            // Cells is a flat array indexed x + y*8, so rows are taken as eight wide here and in
            // EnableHelp.
            GribManager.manager.Cells[(int)listPos[i].x + (int)listPos[i].y*8].Disablehelp();
        }
        GetComponent<SpriteRenderer>().enabled = false;
        Panel.gameObject.SetActive(false);
        if(isDestroy(PLayerInfo.MapPlayer.Level)){
            Destroy(gameObject);
        }
    }

    Vector2[] GetPos(int level){
        switch(level + time){
            case 1:
                return Pos1;
            case 2:
                return Pos2;
            case 12:
                return Pos12;
            case 3:
                return Pos3;
            case 13:
                return Pos13;
            case 4:
                return Pos4;
            case 14:
                return Pos14;
            default:
                return null;
        }
    }

    void EnableHelp(Vector2[] listPos){
        for(int i = 0; i < listPos.Length; i++){
            if(i < listPos.Length - 2){
                GribManager.manager.Jewels[(int)listPos[i].x, (int)listPos[i].y].EnableHelp(false);
            }
            else{
                GribManager.manager.Jewels[(int)listPos[i].x, (int)listPos[i].y].EnableHelp(true);
            }
            GribManager.manager.Cells[(int)listPos[i].x + (int)listPos[i].y*8].EnableHelp();
        }
    }

    /// <summary>
    /// Keeps the helper only for sums 2 to 4 and 12 to 14; for example, level 2 gives 12 after one
    /// step and stays, then gives 22 after two steps and is destroyed.
    /// </summary>
    bool isDestroy(int level){
        if((level + time < 5 && level + time > 1) || (level + time > 11 && level + time < 15)){
            return false;
        }
        return true;
    }
}
