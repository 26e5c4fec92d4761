/*
 * Receives Unity animation events by name, rebroadcasts them through EventManager as an
 * OnAnimEvent game event carrying this GameObject and the name, and logs the name.
 */
using UnityEngine;

public class AnimEventListener : MonoBehaviour
{
    public class CallBackData
    {
        public GameObject senderGO;
        public string eventName;
    }

    void OnAnimEvent(string animEvtName)
    {
        CallBackData cData = new CallBackData();
        cData.senderGO = this.gameObject;
        cData.eventName = animEvtName;

        EventManager.fire(CydaFen.GameEvent.OnAnimEvent.ToString(), cData);
        Debug.Log("animEvtName : " + animEvtName);
    }
}
