/*
 * Holds an item type and amount as data for other scripts.
 */
using UnityEngine;

public class GameItem : MonoBehaviour {

    public Valuables.Item Type;
    public int Amount;

}
