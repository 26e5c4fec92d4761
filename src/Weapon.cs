/*
 * Base weapon holding its ID and avatar. The action, reload and property hooks do nothing here and
 * are there for subclasses to override. Show and Hide pass to the avatar, so SetAvatar must run
 * first. Their optional callback runs when the avatar's animation ends.
 */
using UnityEngine;

public class Weapon : SmartBehaviour
{
    public CydaFen.WeaponID wID;
    public WeaponAvatar avatar;

    public void Init(CydaFen.WeaponID id)
    {
        wID = id;
    }

    public void SetAvatar(WeaponAvatar avatar)
    {
        this.avatar = avatar;
    }

    public virtual void OnHoldActionBtn()
    {

    }

    public virtual void OnRealeaseActionBtn()
    {

    }

    public virtual bool IsReloading()
    {
        return false;
    }

    public virtual void Reload()
    {

    }

    public virtual void SetProperties(string propName, object value)
    {

    }

    public virtual void Show(System.Action onFinishedShow = null)
    {
        avatar.Show(onFinishedShow);
    }

    internal virtual void Hide(System.Action onFinishedHide = null)
    {
        avatar.Hide(onFinishedHide);
    }
}
