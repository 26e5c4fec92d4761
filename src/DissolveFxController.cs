/*
 * Gives every child skinned mesh one shared copy of framMat, then, after StartDissolve, raises the
 * shader's _Amount from zero to one over about five seconds and calls the finish callback.
 */
using System;
using UnityEngine;

public class DissolveFxController : MonoBehaviour
{
    public Material framMat;
    private const float m_fDestruktionSpeed = 0.2f;
    private Material insMat;
    private float m_fTime;
    private bool dissolve;
    private Action onFinished;

    void Start()
    {
        //clone different instance!
        insMat = new Material(framMat);

        SkinnedMeshRenderer[] smrs = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var smr in smrs)
        {
            smr.material = insMat;
        }
    }

    void OnDestroy()
    {
        // The copied material was created in Start, so it is destroyed along with this component.
        Destroy(insMat);
    }

    public bool IsEnd()
    {
        return m_fTime >= 1;
    }

    public void StartDissolve(Action onFinished)
    {
        dissolve = true;
        this.onFinished = onFinished;
    }

    void Update()
    {
        if (!dissolve)
        {
            return;
        }

        if(insMat == null)
        {
            return;
        }

        m_fTime += Time.deltaTime * m_fDestruktionSpeed;

        if (m_fTime >= 1)
        {
            // Clearing dissolve stops further updates, so onFinished runs once and _Amount stays
            // at 1.
            dissolve = false;
            m_fTime = 1;
            insMat.SetFloat("_Amount", m_fTime);
            if (onFinished != null)
            {
                onFinished();
            }
        }
        else
        {
            insMat.SetFloat("_Amount", m_fTime);
        }
    }
}
