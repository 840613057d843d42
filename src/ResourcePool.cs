/*
 * Reuses objects instantiated from Resources prefabs, grouped by path. Spawn returns the first
 * object for the path that is not in use. Otherwise it instantiates a new one from a prefab loaded
 * and cached once per path, and marks it in use. Despawn puts an object under the pool's transform
 * and clears its flag. The pool neither destroys nor deactivates objects, so callers handle
 * activation. Instance is set in Awake and cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcePool : MonoBehaviour
{
    private Dictionary<string, List<SpawnableObject> > pool;
    private Dictionary<string, GameObject> m_CachedObjects = new Dictionary<string, GameObject>();

    private static ResourcePool instance;

    public GameObject Spawn(string path)
    {
        List<SpawnableObject> spawnList = null;

        if(pool == null)
        {
            pool = new Dictionary<string , List<SpawnableObject> >();
        }

        if(!pool.ContainsKey(path))
        {
            pool.Add(path, new List<SpawnableObject>());

            return CreateNewSpawnObject(path, pool[path]);
        }

        spawnList = pool[path];
    
        for(int i = 0; i < spawnList.Count; i++)
        {
            // Unity's null check skips entries whose object has been destroyed elsewhere.
            if(spawnList[i].gameObject && !spawnList[i].inUse)
            {
                spawnList[i].inUse = true;

                return spawnList[i].gameObject;
            }
        }
        
        return CreateNewSpawnObject(path, spawnList);
    }

    public void Despawn(GameObject gameObject)
    {
        if(gameObject == null)
        {
            return;
        }

        if(pool == null)
        {
            return;
        }

        // Reparents even objects the pool does not know, and without keeping their world position.
        gameObject.transform.SetParent(this.transform, false);
        // Searches every path's list, since the caller passes only the object.
        foreach (KeyValuePair<string, List<SpawnableObject> > entry in pool)
        {
            List<SpawnableObject> spawnList = entry.Value; 

            for(int i = 0; i < spawnList.Count; i++)
            {

                if(spawnList[i].gameObject == gameObject)
                {
                    spawnList[i].inUse = false;
                    return;
                }
            }
        }
    }

    private GameObject CreateNewSpawnObject(string path, List<SpawnableObject> spawnList)
    {
        SpawnableObject newSpawnObject = new SpawnableObject();

        newSpawnObject.inUse = true;
        newSpawnObject.gameObject = Load(path);
        // Names the instance after its path.
        newSpawnObject.gameObject.name = path;

        spawnList.Add(newSpawnObject);

        return newSpawnObject.gameObject;
    }


    private GameObject Load(string path)
    {
        if (!m_CachedObjects.ContainsKey(path))
        {
            GameObject result = Resources.Load(path) as GameObject;

            // The prefab is cached, so later spawns for the path only instantiate.
            m_CachedObjects.Add(path, result);
            
            return Instantiate(result);
        }
        else
        {
            return Instantiate(m_CachedObjects[path]);
        }
    }

    public static ResourcePool Instance { get => instance; }
    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
