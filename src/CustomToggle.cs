/*
 * Exposes a serializable, parameterless UnityEvent named OnClick that can be wired up in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class CustomToggle : MonoBehaviour {

    [System.Serializable]
    public class myToggleEvent : UnityEvent { }
    [SerializeField]
    public myToggleEvent OnClick;


}
