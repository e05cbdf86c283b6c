/*
 * Spawns a monster aimed at the shrine after 6 s, then again after each random delay drawn from
 * SpawnTimeRange.
 */
using UnityEngine;

public class MonsterSpawner : MonoBehaviour
{
    public float Radius;
    public Vector2 SpawnTimeRange;
    public Monster MonsterPrefab;

    private float timeUntilSpawnNextMonster = 6.0f;

	// Update is called once per frame
	void Update ()
    {
        timeUntilSpawnNextMonster -= Time.deltaTime;
        if (timeUntilSpawnNextMonster < 0)
        {
            SpawnMonster();
            timeUntilSpawnNextMonster = Random.Range(SpawnTimeRange.x, SpawnTimeRange.y);
        }
	}

    private void SpawnMonster()
    {
        // Random.onUnitSphere is 3D and the cast drops z, so the point lies up to Radius away in a
        // random direction.
        Vector2 dir = Random.onUnitSphere;
        Vector2 pos = (Vector2)transform.position + dir * Radius;
        Monster monster = Instantiate(MonsterPrefab);
        monster.transform.position = pos;
        monster.target = FindObjectOfType<MikoshiMovement>().transform;
    }
}
