/*
 * Shows a brief muzzle flash at the barrel passed to Init. Render takes a pooled flash object,
 * places it at the barrel origin with a random scale from 0.5 to 1 and a random roll, and puts it
 * back in the pool on a later frame.
 */
using UnityEngine;

public class MuzzleRenderer : MonoBehaviour
{
    protected Transform barrel;

    public void Init(Transform barrel)
    {
        this.barrel = barrel;
    }

    public virtual void Render()
    {
        Object resFlare = ResLoader.Ins.Load<Object>("Others/MuzzleFlash");
        GameObject flareObj = Pool.getGameObject(resFlare);
        flareObj.transform.SetParent(barrel);
        flareObj.transform.localPosition = Vector3.zero;
        flareObj.transform.localScale = Vector3.one * Random.Range(0.5F, 1F);
        flareObj.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0F, 360F));
        // Putting the object back through the invoker keeps it visible until a later frame, and it
        // can then be reused for the next shot.
        Invoker.invokeLaterFrame(()=> {
            Pool.putBackInPool(resFlare, flareObj);
        });
    }

    public virtual void StopRender()
    {

    }
}
