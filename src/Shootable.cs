/*
 * Health for players and targets. Damage lowers health and records the time, and Update
 * regenerates it after three quiet seconds. At zero health a Player respawns at a random child of
 * Spawns, and anything else is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shootable : MonoBehaviour
{
    public float health = 100f;
    public GameObject player;
    Text textUI;
    List<Transform> spawns;
    float lastDmg;
    void Start()
    {
      spawns = new List<Transform>();
      foreach(Transform t in GameObject.Find("Spawns").transform)
      {
        spawns.Add(t);
      }
    }
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
      Debug.Log("HERE");
      if(hit.gameObject.tag == "Hazard")
      {
        // Scaled by frame time, so touching a Hazard costs about 25 health per second.
        float dmg = 25f * Time.deltaTime;
        Damage(dmg);
      }
    }

    void Update()
    {
        if(Time.time - lastDmg > 3.0f && health < 100f)
        {
            // Regains 25 per second up to the cap of 100; for example, 60 health reaches 100 after
            // 1.6 seconds.
            health += 25f * Time.deltaTime;
            if(health > 100f)
                health = 100f;
        }
    }

    // This function can be called by other scripts to damage this object.
    public void Damage(float dmg)
    {
      lastDmg = Time.time;
        // reduce health by the damage amount
        health -= dmg;

        // check if health has fallen to zero.
        if (health <= 0f)
        {
            if(gameObject.tag == "Player")
              Respawn();
            else
        	    Destroy(gameObject);
        }
    }

    public float GetHealth()
    {
        return health;
    }
    public void Respawn()
    {
      Debug.Log("RESPAWNING");
      // The integer Random.Range excludes the max, so any index from 0 to Count-1 can be picked.
      int index = Random.Range(0,spawns.Count);
      Vector3 spawn = spawns[index].position;
      gameObject.transform.position = spawn;
      health = 100f;
      Instantiate(player, spawn, Quaternion.identity);
      Destroy(gameObject);
    }
}
