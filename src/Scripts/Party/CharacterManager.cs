/*
 * Spawns a random NPC prefab every spawnRate seconds at a random point within 50 units of this
 * object, tracking at most ten; each NPC's onDied event drops it from the list, freeing a slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    float nextSpawn = 0;
    [SerializeField] List<NPC> prefabs = new List<NPC>();
    List<NPC> list=new List<NPC>();
    [SerializeField] float spawnRate = 15;
    private void Update()
    {
        if (list.Count >=10)
            return;
        if (Time.time < nextSpawn)
            return;
        nextSpawn = Time.time + spawnRate;

        // Ordering by fresh GUIDs shuffles the prefabs before taking the first; an empty prefab
        // list makes First throw.
        var spawned = Instantiate(prefabs.OrderBy(x => Guid.NewGuid()).First());
        list.Add(spawned);

        spawned.onDied += () => Remove(spawned);


        spawned.transform.position = transform.position + new Vector3(UnityEngine.Random.Range(-50f, 50f), 0, UnityEngine.Random.Range(-50f, 50f));
    }
    private void Remove(NPC npc)
    {
        Debug.Log("removing NPC!");
        list.Remove(npc);
    }
}
