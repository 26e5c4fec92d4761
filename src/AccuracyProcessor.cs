/*
 * Keeps a heat value that widens weapon spread: each Heat call adds to it, cooling waits for a
 * pause after the last shot, and GetShootDir turns a direction by random angles scaled by that
 * value. Init must run first, because it creates the CoolDown that every other method reads.
 */
using UnityEngine;

/// <summary>
/// Máy tính độ hội tụ
/// </summary>
public class AccuracyProcessor : MonoBehaviour
{
    protected float heatPerShot;
    protected float maxHeat;
    protected float coolDownSpeed;

    private CoolDown cdAccuracy;

    public void Init(float heatPerShot, float maxHeat, float coolDownSpeed)
    {
        this.heatPerShot = heatPerShot;
        this.maxHeat = maxHeat;
        this.coolDownSpeed = coolDownSpeed;
        this.cdAccuracy = new CoolDown(maxHeat);
    }

    /// <summary>
    /// Lấy hướng bắn của đ.n tuỳ theo độ chụm.
    /// </summary>
    public Vector3 GetShootDir(Vector3 lineToTransform)
    {
        var randx = Random.Range(0f, 1f);
        var randy = Random.Range(0f, 1f);
        int signx = randx >= 0.5f ? 1 : -1;
        int signy = randy >= 0.5f ? 1 : -1;

        // Angles are in degrees: at a value of 4, the X rotation falls in [-4, 1] and the Y
        // rotation in [-4, 4], so spread on X leans to the negative side.
        var sigma = cdAccuracy.GetValue();
        var yaw = Random.Range(-1f, 0.25f);
        var pitch = Random.Range(-1f, 1f);

        return Quaternion.Euler(sigma * yaw, sigma * pitch, 0) * lineToTransform;
    }

    float coolCountDown;

    /// <summary>
    /// Làm tăng Sigma độ nhiễu loạn.
    /// </summary>
    public void Heat()
    {
        cdAccuracy.Heat(heatPerShot);
        // Cooling pauses for 2.5 times the per-shot heat, so a heat of 0.4 gives a one-second
        // pause before Update starts cooling again.
        coolCountDown = heatPerShot * 2.5f;
    }
    private void Update()
    {
        if (cdAccuracy != null)
        {
            if(coolCountDown > 0)
            {
                coolCountDown -= Time.deltaTime;
                return;
            }

            cdAccuracy.Cool(Time.deltaTime * coolDownSpeed);
        }
    }

    public float GetCurrentAngle()
    {
        return cdAccuracy.GetValue();
    }
}
