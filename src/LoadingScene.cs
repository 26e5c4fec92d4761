/*
 * Loading overlay. It shows a waiting text until the scene-loaded event enables the start button.
 * A press then fades the black image out, hides the overlay and fires the combat start event.
 */
using UnityEngine;
using UnityEngine.UI;
using CydaFen;

public class LoadingScene : MonoBehaviour
{
    public Text txt;
    public Image black;
    public Button btnAnyKey;

    private Color originColor;

    private void OnEnable()
    {
        txt.gameObject.SetActive(true);
        txt.text = "Loading . . . ";
        btnAnyKey.interactable = false;
    }

    void Start()
    {
        EventManager.registerIfNotRegister(GameEvent.OnSceneLoaded.ToString(), OnSceneLoaded);
        btnAnyKey.onClick.RemoveListener(OnPressAnyKey);
        btnAnyKey.onClick.AddListener(OnPressAnyKey);

        originColor = black.color;
    }

    private void OnPressAnyKey()
    {
        btnAnyKey.interactable = false;
        txt.gameObject.SetActive(false);
        black.color = originColor;
        // Built with full alpha, so the fade runs from opaque to clear; originColor is put back at
        // the end for the next use.
        var changeColor = new Color(originColor.r, originColor.g, originColor.b);

        LeanTween.value(this.gameObject, 1f, 0f, 0.5f).setOnUpdate((newVal) =>
        {
            changeColor.a = newVal;
            black.color = changeColor;
        }).setOnComplete(() =>
        {
            this.gameObject.SetActive(false);
            black.color = originColor;
        });

        EventManager.fire(GameEvent.OnStartCombat.ToString(), null);
    }

    private void OnSceneLoaded(object obj)
    {
        // Ignores the event when destroyed or inactive, which leaves the button locked.
        if (this == null || !this.gameObject.activeSelf)
        {
            return;
        } 
        txt.text = "Press anykey to start.";
        btnAnyKey.interactable = true;
    }
}
