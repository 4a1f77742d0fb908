/*
 * Acts as a pooled effect object that returns itself to an EffectManager pool. The box code passed
 * to Disable picks the pool, or chooses to deactivate the parent or to destroy the object instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class JewelCrash : MonoBehaviour
{
    public Animator animator;
    public TextMesh Score;
    public Jewel jewel;
    public bool removeEnergy;
    /// <summary>
    /// Code 0 grants energy from the linked jewel unless removeEnergy is set, then drops the link.
    /// Codes 4 and 10 hide the parent, and 11 and 100 destroy the object. Code 50 reparents the
    /// object under EffectParent with worldPositionStays false, so its local transform is kept. Any
    /// unlisted code only deactivates.
    /// </summary>
    public void Disable(int box)
    {
        switch (box)
        {
            case 0:
                EffectManager.manager.JewelCrashBox.Add(this);
                if (jewel != null && removeEnergy == false) EffectManager.manager.AddEnergy(jewel);
                jewel = null;
                gameObject.SetActive(false);
                break;
            case 1:
                EffectManager.manager.BoomBox.Add(this);
                gameObject.SetActive(false);
                break;
            case 2:
                EffectManager.manager.BonusEffectBox.Add(this);
                gameObject.SetActive(false);
                break;
            case 3:
                EffectManager.manager.SetBox.Add(this);
                gameObject.SetActive(false);
                break;
            case 4:
                EffectManager.manager.ScoreBox.Add(this);
                transform.parent.gameObject.SetActive(false);
                break;
            case 5:
                EffectManager.manager.IceCrashBox.Add(this);
                gameObject.SetActive(false);
                break;
            case 10:
                transform.parent.gameObject.SetActive(false);
                break;
            case 11:
                Destroy(gameObject);
                break;
            case 12:
                EffectManager.manager.Rocketfire.Add(gameObject);
                gameObject.SetActive(false);
                break;
            case 50:
                EffectManager.manager.EggCrashBox.Add(gameObject);
                gameObject.transform.SetParent(EffectManager.manager.EffectParent,false);
                gameObject.SetActive(false);
                break;
            case 100:
                Destroy(gameObject);
                break;
            default:
                gameObject.SetActive(false);
                break;
        }
    }
    public void PlayIceCrash()
    {
        SoundController.Sound.IceCrash();
    }
    /// <summary>
    /// Child 0 holds the egg particle object that this method and EggParticalDisable switch.
    /// </summary>
    public void EggParticalEnable()
    {
        transform.GetChild(0).gameObject.SetActive(true);
    }
    public void EggParticalDisable()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
