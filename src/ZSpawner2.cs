using System.Collections.Generic;
using UnityEngine;

public class ZSpawner2 : MonoBehaviour
{
    protected List<Transform> listSpawnTrans;
    protected CydaFen.ZombieID countDownToSpawnZID;


    private void Start()
    {
        // Spawn points are gathered one frame late; Spawn needs them in place first.
        Invoker.invokeLaterFrame(() =>
        {
            listSpawnTrans = TransIdentifier.Ins.GetTransformsWithType(CydaFen.TransformIdentity.SpawnPoint);
        });
    }

    protected void Spawn(object data)
    {
        CydaFen.ZombieID zID = (CydaFen.ZombieID)data;
        string zombieResPath = GetZombieResPath(zID);
        Zombies zom = (Instantiate(ResLoader.Ins.Load<Object>(zombieResPath)) as GameObject).GetComponent<Zombies>();
        zom.transform.position = listSpawnTrans[Random.Range(0, listSpawnTrans.Count)].position;
        InGameController.Ins.OnSpawnZombie(zom);
    }

    public void ScheduleNextSpawn(float sec, CydaFen.ZombieID zID)
    {
        // The ID is kept so ForceNextSpawn can spawn it immediately.
        countDownToSpawnZID = zID;
        Invoker.invoke(Spawn, sec, zID);
    }

    string GetZombieResPath(CydaFen.ZombieID zID)
    {
        return "Zombies/" + zID.ToString();
    }

    public void ForceNextSpawn()
    {
        // Cancels the pending timed spawn so the forced spawn replaces it; with none pending there
        // is nothing to spawn.
        if (Invoker.Remove(Spawn))
            Spawn(countDownToSpawnZID);
    }

    internal void StopSpawn()
    {
        Invoker.Remove(Spawn);
    }
}
