/*
 * Yes/No dialog whose title and text are set by the caller. AddYesCB and AddNoCB attach click
 * handlers.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CydaFen;

public class DialogYesNo : MonoBehaviour
{
    public Text title;
    public Text content;
    public Button btnYes;
    public Button btnNo;
    System.Action actYes;
    public void AddYesCB(System.Action actYes)
    {
        btnYes.onClick.AddListener(()=> {
            actYes();
        });
    }
    /// <summary>
    /// DialogCreator binds HideDialog here, so No always closes the dialog.
    /// </summary>
    public void AddNoCB(System.Action actNo)
    {
        btnNo.onClick.AddListener(()=> {
            actNo();
        });

    }
    public void SetContent(string txt)
    {
        content.text = txt;
    }

    internal void SetTitle(string title)
    {
        this.title.text = title;
    }
}
