/*
 * Keeps one looping flame particle effect, created on the first Render and reused afterwards. It
 * is attached to the barrel while firing and faded out when firing stops.
 */
using UnityEngine;
using CydaFen;

public class FlameMuzzleRenderer : MuzzleRenderer
{
    private Object resFlame;
    private ParticleSystem flamePar;
    private ParticleSystem.EmissionModule flameEmission;
    private float initEmissionRate = -1;
    private int stopFlameAnimID = -1;

    public override void Render()
    {
        // Cancels any fade still running from StopRender, so it cannot lower the rate restored
        // below.
        LeanTween.cancel(stopFlameAnimID);
        if (resFlame == null)
        {
            resFlame = ResLoader.Ins.Load<Object>(Const.Asset_Fire_Big_Loop);
            flamePar = (Instantiate(resFlame) as GameObject).GetComponent<ParticleSystem>();
            flameEmission = flamePar.emission;
            initEmissionRate = flameEmission.rateOverTimeMultiplier;
        }
        flamePar.transform.SetParent(barrel);
        flamePar.transform.localPosition = Vector3.zero;
        flamePar.transform.localRotation = Quaternion.identity;
        flameEmission.rateOverTimeMultiplier = initEmissionRate;
    }

    public override void StopRender()
    {
        if (this.flamePar == null || flameEmission.rateOverTimeMultiplier <= 0)
        {
            return;
        }
        // Fades emission from the starting rate to zero over half a second, and keeps the id so
        // the next Render can cancel it. Nothing happens if no flame was created or the rate is
        // already zero.
        stopFlameAnimID = LeanTween.value(flamePar.gameObject, initEmissionRate, 0, 0.5f).setOnUpdate((newVal) =>
        {
            flameEmission.rateOverTimeMultiplier = newVal;
        }).uniqueId;
    }
}
