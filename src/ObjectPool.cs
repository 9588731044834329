using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour {
    public GameObject prefab;
    public Transform poolParent;
    public List<GameObject> pool;

    public bool expandable;
    public bool renameWithNumber;

    void Awake() {
        // Initialize pool object holder if none
        if (poolParent == null) {
            poolParent = new GameObject("Pool - " + prefab.name).transform;
        }
        // Fill pool with empty prefab clones
        for (int i = 0; i < pool.Count; i++) {
            pool[i] = Instantiate(prefab);
            pool[i].transform.parent = poolParent;

            if (renameWithNumber) {
                pool[i].name = prefab.name + i;
            }

            pool[i].SetActive(false);
        }
    }

    public GameObject Activate(Vector3 pos = new Vector3(), float timeToDestroy=-1) {
        for (int i = 0; i < pool.Count; i++) {

            if (pool[i] == null) {
                Debug.LogWarning("Pool object [" + i + "] is missing! Probably destroyed by accident.");
                continue;
            }

            // Activate first inactive clone in pool
            if (!pool[i].activeSelf) {
                pool[i].SetActive(true);
                // Set position for prefab
                if (pos != new Vector3()) {
                    pool[i].transform.position = pos;
                }
                // Deactivate after a time (if not 0)
                if (timeToDestroy != -1) {
                    StartCoroutine(Deactivate(pool[i], timeToDestroy));
                }
                return pool[i];
            }
            // Expand the pool if all clones are not available and it's expandable
            else if (expandable && i + 1 == pool.Count) {
                i++;
                pool.Add(Instantiate(prefab));
                pool[i].transform.parent = poolParent;

                if (renameWithNumber) {
                    pool[i].name = prefab.name + i;
                }

                pool[i].SetActive(false);

                pool[i].SetActive(true);
                // Set position for prefab
                if (pos != new Vector3()) {
                    pool[i].transform.position = pos;
                }
                // Deactivate after a time (if not 0)
                if (timeToDestroy != -1) {
                    StartCoroutine(Deactivate(pool[i], timeToDestroy));
                }
                return pool[i];
            }
        }
        return null;
    }
    IEnumerator Deactivate(GameObject clone, float t) {
        yield return new WaitForSeconds(t);
        clone.SetActive(false);
    }
}
