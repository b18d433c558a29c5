/*
 * Each S key press spawns a DummyPrefab, names it by count and places it under parent.
 */
using UnityEngine;
public class Client : MonoBehaviour
{
    public DummyPrefab dummyPrefab;
    public DummyPrefab temp_spawn;
    public PrefabSpawner prefabSpawner;
    int spawnCount;
    public Transform parent;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {//spawn
            temp_spawn = prefabSpawner.SpawnEnemy(dummyPrefab);
            temp_spawn.name = spawnCount.ToString();
            temp_spawn.transform.parent = parent;
            // This is set after parenting, so the template's local position is applied relative to
            // parent.
            temp_spawn.transform.localPosition = dummyPrefab.transform.localPosition;
            spawnCount++;
        }
    }
}
