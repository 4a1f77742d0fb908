/*
 * Holds the sprites, prefabs, materials and animator controllers set in the Inspector, and
 * publishes them through the static res field so other scripts can read them.
 */
using UnityEngine;

public class Res : MonoBehaviour {
    public static Res res;

    public SpriteRenderer BG;
    public Sprite[] BGSprite;
    public GameObject[] BorderPrefabs;
    public GameObject JewelPrefab;
    public GameObject VirusPrefab;

    public Sprite[] jewelSprites;
    public Sprite[] EggSprites;
    public Sprite[] BirdSprites;
    public Sprite[] BirdCrySprites;
    public Sprite[] CellSprites;
    public Sprite[] FzBoomSprites;
    public Sprite[] BoomPowerSprite;
    public Sprite[] LightPowerSprite;

    public GameObject[] EffectPrefabs;

    public Material[] featherMaterial;
    public Material[] eggMaterial;
    public Material[] jewelsMaterial;

    public RuntimeAnimatorController[] runtimeAnimatorController;
    public RuntimeAnimatorController[] CryruntimeAnimatorController;

    public Sprite[] ItemSprite;
    public Sprite[] BoxSprites;
    public Sprite[] EnergySprites;
    public Sprite SuperBird;
    public Sprite[] RandomItemSprite;

    /// <summary>
    /// Res.res stays null until this Awake runs, so a script that reads it earlier can find
    /// nothing; if two instances exist, the last one to wake is the one kept.
    /// </summary>
    void Awake(){
        res = this;
    }
}
