/*
 * Makes an item icon follow the mouse while active; enabling it switches the game to ITEMUSING and
 * plays a sound, and disabling it shifts it 10 units right and up.
 */
using UnityEngine;

public class ItemUpdate : MonoBehaviour {
    public Valuables.Item Type;
    Vector3 mousepos;
    void OnEnable(){
        GameController.action.gameState = Valuables.GameState.ITEMUSING;
        SoundController.Sound.Play(17);
    }
    Vector3 newpos;
	void Update () {
        mousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if(Type == Valuables.Item.HAMMER){
            newpos = new Vector3(mousepos.x, mousepos.y, -5.1f);
        }
        else{
            // Items other than the hammer sit 0.32 units above the pointer.
            newpos = new Vector3(mousepos.x, mousepos.y + 0.32f, -5.1f);
        }
        gameObject.transform.position = newpos;
    }

    void OnDisable(){
        transform.position += new Vector3(10,10,0);
    }
}
