/*
 * Spawns a level's zombies one at a time from tagged spawn points on a self-rescheduling timer.
 * Start gathers the points and the level's spawn list and totals its counts, and Begin starts the
 * chain. Each step takes the next zombie type from the list, spawns it at the current point, moves
 * to the next point and schedules the next step with a delay based on distance, move speed, kill
 * time and difficulty. The chain stops when the list runs out or the match ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZSpawner : MonoBehaviour
{
    static ZSpawner ins;

    private bool beginSpawn;
    private int spawnIdx;
    private int totalZ;
    private int spawnCount;
    private List<Transform> listZomSpawnPoints;
    private System.Action<CydaFen.ZombieID, GameObject> spawnZCB;

    private LevelSpawnData spawnData;

    public static ZSpawner Ins { get { return ins; } }

    private void Start()
    {
        ins = GetComponent<ZSpawner>();
        GameObject[] spawnsGOs = GameObject.FindGameObjectsWithTag(CydaFen.Const.Tag_SpawnPoint);
        listZomSpawnPoints = new List<Transform>();
        foreach (GameObject go in spawnsGOs)
        {
            listZomSpawnPoints.Add(go.transform);
        }

        int levelIdx = GlobalController.Ins.GetPlayingLevel();
        spawnData = Config.GetLevelSpawnData(levelIdx, true);
        totalZ = 0;
        foreach (LevelSpawnData.Spawn spawn in spawnData.listSpawn)
        {
            totalZ += spawn.count;
        }
    }

    public void Begin(float after)
    {
        Invoker.invoke(SpawnZombie, after);
    }

    private void SpawnZombie(object obj = null)
    {
        if(InGameController.Ins == null || InGameController.Ins.IsEndMatch)
        {
            return;
        }

        // Takes one unit from the first entry that still has count left, so the list is used up in
        // order and changed as it goes; None ends the chain without scheduling another step.
        CydaFen.ZombieID zID = GetSpawnZombie(spawnData);

        if (zID == CydaFen.ZombieID.None)
        {
            Debug.Log("end spawn");
            return;
        }


        // Needs at least one tagged spawn point. The distance is measured from the point this step
        // will spawn at, before spawnIdx advances.
        Vector3 curSpawnPos = listZomSpawnPoints[spawnIdx].transform.position;
        Vector3 playerPos = InGameController.Ins.GetPlayerTrans().position;
        float disPlayerToSpawn = (curSpawnPos - playerPos).magnitude;

        float timeToMove = disPlayerToSpawn / Config.GetZombieCfg(zID).GetMoveSpeed();
        float timeZombShoudAlive = InGameController.Ins.GetTimeToKill(zID);
        // Example: distance 20 at speed 4 gives 5 to move, and a kill time of 8 leaves 3. Any kill
        // time under 6 here is clamped to 1, so this delay is never below 1.
        float timeWaitTobringAnotherZom = Mathf.Max(timeZombShoudAlive - timeToMove, 1);

        float moreWait = (timeWaitTobringAnotherZom) * (1 - GlobalController.Ins.GetCurrentDifficulty());
        // With difficulty 0.5, the base of 3 gains 1.5 for a wait of 4.5. Difficulty 1 adds
        // nothing, and difficulty 0 doubles the wait.
        float waitTime = timeWaitTobringAnotherZom + moreWait;

        SpawnZombie(zID);
        // Schedules the next step, so the chain goes on until the list is empty or the match has
        // ended.
        Invoker.invoke(SpawnZombie, waitTime, zID);
    }


    private CydaFen.ZombieID GetSpawnZombie(LevelSpawnData spawnData)
    {
        foreach(LevelSpawnData.Spawn spawn in spawnData.listSpawn)
        {
            if (spawn.count > 0)
            {
                spawn.count--;
                return spawn.id;
            }
        }

        return CydaFen.ZombieID.None;
    }


    private void SpawnZombie(CydaFen.ZombieID zombieID)
    {
        Object zomObj = ResLoader.Ins.Load<Object>("Zombies/" + zombieID.ToString());
        GameObject zomObjInstance = Object.Instantiate(zomObj) as GameObject;
        zomObjInstance.transform.position = listZomSpawnPoints[spawnIdx].transform.position;

        spawnCount++;
        spawnIdx++;
        // Passes the next point through Utils.GetWrapIndex with the point count, so later spawns
        // move on through the list.
        spawnIdx = Utils.GetWrapIndex(spawnIdx, listZomSpawnPoints.Count);
        if (spawnZCB != null)
        {
            spawnZCB(zombieID, zomObjInstance);
        }
    }

    public void SetSpawnZombieCB(System.Action<CydaFen.ZombieID, GameObject> cb)
    {
        spawnZCB = cb;
    }

    public int GetTotalZ()
    {
        return totalZ;
    }

    public int GetRemainZ()
    {
        return totalZ - spawnCount;
    }

    public void ForceSpawnZ()
    {
        // Spawns now and restarts the timed chain from here, dropping the pending step.
        Invoker.Remove(SpawnZombie);
        SpawnZombie(null);
    }
}
