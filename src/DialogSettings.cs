/*
 * Settings dialog that binds the sound, music and sensitivity controls to PlayerSave values. Every
 * change is reported to GlobalController, and a save is scheduled when quit is pressed.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CydaFen;
using System.Collections.Generic;
using UnityEngine.Events;

public class DialogSettings : MonoBehaviour
{   
    public Button btnQuit;
    public Toggle toggleAudio;
    public Toggle toggleMusic;
    public Slider sliderSensitive;
    /// <summary>
    /// Maps each wrapping listener to the action it wraps, so RemoveQuitAction can find the
    /// listener to remove.
    /// </summary>
    Dictionary<UnityAction, object> dicUnityActions = new Dictionary<UnityAction, object>();
    List<object> listAddedAction = new List<object>();
    // Use this for initialization
    void Start()
    {
        toggleAudio.isOn = PlayerSave.Ins.GetIsSoundOn();
        toggleMusic.isOn = PlayerSave.Ins.GetIsMusicOn();
        sliderSensitive.value = PlayerSave.Ins.GetSensitive();
        // Every change reports all three current values, not just the one that changed.
        toggleAudio.onValueChanged.AddListener((bool selected) => {
            FinishSettingValue();
        });

        toggleMusic.onValueChanged.AddListener((bool selected) =>
        {
            FinishSettingValue();
        });

        sliderSensitive.onValueChanged.AddListener((float newVal) =>
        {
            FinishSettingValue();
        });

    }

    void FinishSettingValue()
    {
        GlobalController.Ins.OnFinishSettings(toggleAudio.isOn, toggleMusic.isOn, sliderSensitive.value);
    }

    public void AddQuitAction(Action action)
    {
        // A given action is added at most once.
        if (listAddedAction.Contains(action)) return;
        listAddedAction.Add(action);
        UnityAction quitListener = ()=> {
            // The save is scheduled before the caller's action, for example before HideDialog
            // destroys the dialog.
            PlayerSave.Ins.ScheduleSave();
            action();
        };
        dicUnityActions.Add(quitListener, action);

        btnQuit.onClick.AddListener(quitListener);

        Debug.Log("dicUnityActions.Count : " + dicUnityActions.Count);
    }

    public void RemoveQuitAction(Action action)
    {
        if (listAddedAction.Contains(action))
        {
            listAddedAction.Remove(action);
            foreach (var item in dicUnityActions)
            {
                if(((Action)item.Value) == action)
                { 
                    btnQuit.onClick.RemoveListener(item.Key);
                    dicUnityActions.Remove(item.Key);
                    // The loop exits right after removing, since the dictionary has changed under
                    // the enumerator.
                    break;
                }
            }

           
        }
    }
}
