using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public static EnemySpawner Instance;

    [SerializeField] Transform enemyPrefab;

    float rate = 3;
    float lastSpawn;

    void Awake()
    {
        // The most recent Awake becomes the instance; duplicates are not checked.
        Instance = this;
    }

    public void Spawn()
    {
        // Random spot within ±50 units on X and Z, matching the 100x100 gizmo box.
        Instantiate(enemyPrefab, transform.position + new Vector3(Random.Range(-50f, 50f), 0, Random.Range(-50f, 50f)), Quaternion.identity);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(100, 10, 100));
    }
}
