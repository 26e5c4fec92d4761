using UnityEngine;
using System;
using UnityEngine.UI;
using Utils = PelteVex.Utils;
using Core;
using CydaFen;
using CoreEnum;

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
