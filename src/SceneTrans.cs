/*
 * Switches between scene root objects behind a full-screen curtain image that LeanTween fades in
 * and out, swapping which root is active while the screen is fully covered. The scene objects are
 * found by child name once the game-inited event delivers the scene root, so no transition can run
 * before that event. Entering the weapon shop pushes the scene it left onto a history list, and
 * Back pops that list to restore it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 负责场景之间的切换表现
/// </summary>
public class SceneTrans : MonoBehaviour
{
    /// <summary>
    /// 单件
    /// </summary>
    private static SceneTrans ins;
    /// <summary>
    /// Assigned in Awake, so other components can use it from their Start onward.
    /// </summary>
    public static SceneTrans Ins { get { return ins; } }

    /// <summary>
    /// UI
    /// </summary>
    private Image blackCurtain;

    /// <summary>
    /// 3个可交互的场景
    /// </summary>
    private GameObject levSelection;
    private GameObject weaponShop;
    private GameObject loadingScene;
    private GameObject layerOutside;

    /// <summary>
    /// 当前场景物体
    /// </summary>
    private GameObject currentScene;

    /// <summary>
    /// 加载场景历史记录（最近的元素在末尾）
    /// </summary>
    private System.Collections.Generic.List<GameObject> listScene = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// 转场时间
    /// </summary>
    private const float transTime = 0.5f;

    private void Awake()
    {
        // Stores this component as the shared instance; a later instance would overwrite it.
        ins = GetComponent<SceneTrans>();
    }

    // Use this for initialization
    void Start()
    {
        // The handler expects the event payload to be the GameObject holding all scene roots; any
        // other payload leaves scenes null and the lookups throw. The fields stay null until this
        // fires.
        EventManager.registerIfNotRegister(CydaFen.GameEvent.OnGameInited.ToString(), (System.Action<object>)(data =>
        {
            GameObject scenes = data as GameObject;
            blackCurtain = Utils.FindDeepChild(scenes.transform, "Curtain").GetComponent<Image>();
            levSelection = Utils.FindDeepChild(scenes.transform, "LevelSelection").gameObject;
            weaponShop = Utils.FindDeepChild(scenes.transform, "WeaponsShop").gameObject;
            loadingScene = Utils.FindDeepChild(scenes.transform, "LoadingScene").gameObject;
            layerOutside = Utils.FindDeepChild(scenes.transform, "OutSideLayer").gameObject;
        }));
    }

    /// <summary>
    /// 转换到武器商店
    /// </summary>
    public void TransitionToWeaponShop(GameObject from)
    {
        // Set at once rather than inside the fade callback, so a later Back knows which object to
        // hide.
        currentScene = weaponShop;
        listScene.Add(from);
        Transition(() =>
        {
            from.SetActive(false);
            weaponShop.SetActive(true);
        });
    }

    /// <summary>
    /// 回到上一个场景
    /// </summary>
    public void Back()
    {
        if (listScene.Count > 0)
        {
            // The last element is the most recent, so a history of [A, B] restores B and leaves
            // [A]. An empty history does nothing.
            GameObject lastScene = listScene[listScene.Count - 1];
            listScene.RemoveAt(listScene.Count - 1);

            Transition(() =>
            {
                currentScene.SetActive(false);
                lastScene.SetActive(true);
                // 更新当前场景
                currentScene = lastScene;
            });
        }
    }

    /// <summary>
    /// 淡入淡出
    /// </summary>
    /// <param name="middleCB">中途的事件</param>
    /// <param name="finishedCB">最后的事件</param>
    private void Transition(System.Action middleCB = null, System.Action finishedCB = null, bool halfway = false)
    {
        blackCurtain.gameObject.SetActive(true);
        var oriColor = blackCurtain.color;
        // First half: alpha rises from 0 to 1 over transTime (0.5 s) while the curtain keeps its
        // original RGB.
        LeanTween.value(gameObject, 0, 1, transTime)
            .setOnUpdate((float alphaVal) =>
            {
                blackCurtain.color = new Color(
                    oriColor.r,
                    oriColor.g,
                    oriColor.b,
                    alphaVal);
            })
            .setOnComplete(() =>
            {
                // The scene-change event fires only when a middle callback exists, right after the
                // swap while the screen is black.
                if (middleCB != null)
                {
                    middleCB();
                    EventManager.fire(CydaFen.GameEvent.OnSceneChange.ToString());
                }
                // With halfway set, the curtain snaps back to its original color and hides right
                // after the swap, with no fade-out.
                if (halfway)
                {
                    // 恢复原来的状态
                    blackCurtain.color = oriColor;
                    blackCurtain.gameObject.SetActive(false);
                }
            });

        if (halfway)
            return;
        // The fade-out is started by a delay equal to the fade-in time rather than chained off its
        // completion, so a full transition lasts about 1 s.
        Invoker.invoke(() =>
        {
            LeanTween.value(gameObject, 1, 0, transTime)
                .setOnUpdate((float alphaVal) =>
                {
                    blackCurtain.color = new Color(
                        oriColor.r,
                        oriColor.g,
                        oriColor.b,
                        alphaVal);
                })
                .setOnComplete(() =>
                {
                    // finishedCB runs only after the curtain is hidden again.
                    blackCurtain.gameObject.SetActive(false);
                    if (finishedCB != null)
                        finishedCB();
                });
        }, transTime);

    }

    /// <summary>
    /// 获取历史场景数
    /// </summary>
    public int GetSceneHistoryCount()
    {
        return listScene.Count;
    }

    /// <summary>
    /// 转换到加载场景
    /// </summary>
    public void TransitionToLoading(System.Action blackedOut)
    {
        // Uses halfway, so the loading scene shows as soon as the screen is black; blackedOut must
        // not be null.
        Transition(() =>
        {
            layerOutside.SetActive(false);
            loadingScene.SetActive(true);
            blackedOut();
            // 传送给游戏控制器
            GlobalController.Ins.OnTransitionToLoading();
        }, null, true);
    }

    /// <summary>
    /// 转换到选择关卡场景
    /// </summary>
    public void TransitionToLevelSelection(System.Action blackedOut)
    {
        // Adds nothing to the history, so a later Back returns to the earlier entries.
        currentScene = levSelection;
        Transition(() =>
        {
            blackedOut();
            layerOutside.SetActive(true);
            levSelection.SetActive(true);
            // 传送给游戏控制器
            GlobalController.Ins.OnTransitionToOutSide();
        });
    }
}
