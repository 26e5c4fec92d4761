/*
 * Exposes the OK button so callers can attach actions that run on each click.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CydaFen;

public class DialogOK : MonoBehaviour
{
    public Button btnOk;
    public void AddOKAction(System.Action act)
    {
        btnOk.onClick.AddListener(() => {
            act();
        });
    }
  
}
