/*
 * Tracks a heat value between zero and a maximum: Heat raises it, Cool lowers it toward zero, and
 * callbacks fire on the transitions to full and to zero. CoolDown is cooled only when its caller
 * calls Cool, while CoolDown2 is a component that cools itself each frame by coolSpeed per second.
 * Both classes share the same clamping and callback logic.
 */
using UnityEngine;
using System;

public class CoolDown
{
    private float accum;
    private float maxValue;

    public CoolDown(float maxValue)
    {
        this.maxValue = maxValue;
    }

    public float GetMaxValue()
    {
        return maxValue;
    }

    public float GetValue()
    {
        return accum > maxValue ? maxValue : accum;
    }

    public float GetRatio()
    {
        return Mathf.Min(accum / maxValue, 1);
    }

    public bool IsCool()
    {
        // Exact comparison works because Cool snaps accum to exactly zero once it reaches or
        // passes zero.
        return accum == 0;
    }

    public void Cool(float value, Action onCool = null)
    {
        // onCool fires only on the step from hot to zero, so cooling an already cool value stays
        // silent.
        bool wasHot = accum > 0;
        accum -= value;
        if (accum <= 0)
        {
            accum = 0;
            if (wasHot && onCool != null)
            {
                onCool();
            }
        }
    }

    public void Heat(float value, bool overHeat = false, Action onMaxCB = null)
    {
        // Captured before adding so onMaxCB fires once per crossing of the maximum, not on every
        // call while full.
        bool alreadyMax = accum >= maxValue;
        // With overHeat, accum may pass maxValue: with max 10 and accum 8, Heat(5, true) gives 13,
        // while GetValue still reports 10 and GetRatio 1.
        if (overHeat)
        {
            if (!alreadyMax)
            {
                accum += value;
            }
            //else stay same
        }
        else
        {
            accum += value;
            // Without overHeat the result stays within 0..maxValue, so a negative value cannot
            // drive accum below zero either.
            accum = Mathf.Clamp(accum, 0, maxValue);
        }

        if(!alreadyMax && accum >= maxValue && onMaxCB != null)
        {
            onMaxCB();
        }
    }

    public void Reset()
    {
        accum = 0;
    }
}

public class CoolDown2 : MonoBehaviour
{
    private float accum;
    private float maxValue;
    private Action onCool;
    /// <summary>
    /// Starts false, so no automatic cooling happens until Resume is called.
    /// </summary>
    private bool processUpdate;

    private float coolSpeed = 1.0f;

    public void Init(float maxValue, float coolSpeed = 1, Action onCool = null)
    {
        this.maxValue = maxValue;
        this.coolSpeed = coolSpeed;
        this.onCool = onCool;
    }

    public void Pause()
    {
        processUpdate = false;
    }

    public void Resume()
    {
        processUpdate = true;
    }

    public float GetMaxValue()
    {
        return maxValue;
    }

    public float GetValue()
    {
        return accum > maxValue ? maxValue : accum;
    }

    public float GetRatio()
    {
        return Mathf.Min(accum / maxValue, 1);
    }

    public bool IsCool()
    {
        return accum == 0;
    }

    protected void Cool(float value, Action onCool = null)
    {
        bool wasHot = accum > 0;
        accum -= value;
        if (accum <= 0)
        {
            accum = 0;
            if (wasHot && onCool != null)
            {
                onCool();
            }
        }
    }

    public void Heat(float value, bool overHeat = false, Action onMaxCB = null)
    {
        bool alreadyMax = accum >= maxValue;
        if (overHeat)
        {
            if (!alreadyMax)
            {
                accum += value;
            }
            //else stay same
        }
        else
        {
            accum += value;
            accum = Mathf.Clamp(accum, 0, maxValue);
        }

        if (!alreadyMax && accum >= maxValue && onMaxCB != null)
        {
            onMaxCB();
        }
    }

    public void Reset()
    {
        accum = 0;
    }

    private void Update()
    {
        //if paused then skip
        if (!processUpdate)
        {
            return;
        }

        //-1 means infinite
        if (maxValue != -1)
        {
            Cool(Time.deltaTime * coolSpeed, onCool);
        }

    }
}
