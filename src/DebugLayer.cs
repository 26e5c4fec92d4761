/*
 * On-screen log panel reached through the static Ins. It hides itself in Awake, shows itself on
 * the first Log call and appends each message as a new line; its close button hides it and clears
 * the text.
 */
using UnityEngine;
using UnityEngine.UI;
using CydaFen;

public class DebugLayer : MonoBehaviour {

    static DebugLayer ins;
    public static DebugLayer Ins { get { return ins; } }

    Text txt;
    bool isActive;

    Button closeBtn;

    void Awake()
    {
        ins = GetComponent<DebugLayer>();
        txt = GetComponentInChildren<Text>();

        gameObject.SetActive(false);
        isActive = false;
    }
    // Use this for initialization
    void Start () {
        // Start runs only once the object is first activated, so the close button is wired on the
        // first Log, not at scene load.
        closeBtn = Utils.FindDeepChild(transform, "CloseBtn").
            GetComponent<Button>();

        closeBtn.onClick.RemoveAllListeners();

        closeBtn.onClick.AddListener(() => {
            gameObject.SetActive(false);
            isActive = false;
            txt.text = string.Empty;
        });
    }

    public void Log(string s)
    {
        if (!isActive)
        {
            gameObject.SetActive(true);
            isActive = true;
        }
        txt.text += s + "\n";
    }
}
