/*
 * Bootstraps the persistent objects once per run. Start loads the GlobalController prefab and
 * removes any scene object named "Canvas", then calls LaterFrameInit after a delay of one frame's
 * duration. LaterFrameInit loads the UI canvas, keeps both objects alive across scene loads, and
 * fires OnGameInited with the canvas a frame later.
 */
using UnityEngine;
using CydaFen;

public class Creator: MonoBehaviour
{
    private GameObject masterCanvas;
    private GameObject globalController;
    /// <summary>
    /// Static, so it holds for the whole process; it is set only at the end of LaterFrameInit.
    /// </summary>
    static bool created = false;

    // Use this for initialization
    void Start() {
        if (created) return;


        globalController = Instantiate(Resources.Load("GlobalController")) as GameObject;

        GameObject go = GameObject.Find("Canvas");
        if (go != null)
            DestroyImmediate(go);
        Invoke("LaterFrameInit", Time.deltaTime);
    }

    void LaterFrameInit()
    {
        masterCanvas = Instantiate(Resources.Load("UI/Canvas")) as GameObject;

        Utils.SetDefault(globalController.transform, null);
        Utils.SetDefault(masterCanvas.transform, null);

        DontDestroyOnLoad(globalController);
        DontDestroyOnLoad(masterCanvas);

        Invoker.invokeLaterFrame(() => {
            EventManager.fire(GameEvent.OnGameInited.ToString(), masterCanvas, false);
        });
    
        created = true;
    }

    void OnBooted()
    {
    }
}
