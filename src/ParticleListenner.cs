/*
 * On enable, checks every listenInterval seconds whether the ParticleSystem or its children are
 * still alive, and once they are not, fires ParticleEnd with this GameObject and stops checking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleListenner : MonoBehaviour
{
    public float listenInterval = 0.5f;

    private void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        while (true)
        {
            yield return new WaitForSeconds(listenInterval);

            if (!GetComponent<ParticleSystem>().IsAlive(true))
            {
                EventManager.fire(CydaFen.GameEvent.ParticleEnd.ToString(), gameObject);
                break;
            }
        }

    }
}
