/*
 * Instantiates a copy of the given DummyPrefab and returns it.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
    public DummyPrefab SpawnEnemy(DummyPrefab prefab)
    {
        return Instantiate(prefab);
    }
}
