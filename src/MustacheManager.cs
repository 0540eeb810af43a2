/*
 * Singleton that pre-builds a fixed number of inactive mustaches from one prefab and lends them
 * out, first free first. Each carries a MustacheReleaser, whose OnMustacheReleased message makes
 * the manager wait until the end of the frame. The manager then frees the mustache by reference,
 * detaches it and deactivates it. With a count of zero or less, or no prefab, there is no pool,
 * and both lending and releasing do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALTETEC.Core;

[AddComponentMenu("SaloonBrawl_2/Pools/MustacheManager")]
public class MustacheManager : MonoBehaviour {

    protected static MustacheManager instance = null;
    public static MustacheManager Instance {
        get {
            return MustacheManager.instance;
        }
    }

    public GameObject MustachePrefab;
    public int numMustaches;
    protected MustachePool pool;

    protected ObjectsManager objectsManager;

    public void Awake() {
        // A second MustacheManager fails this assertion before it could replace the stored
        // instance.
        Asserts.Assert(null == MustacheManager.instance);

        MustacheManager.instance = this;

        // Needs a scene object tagged ObjectsManager carrying an ObjectsManager component.
        objectsManager = GameObject.FindGameObjectWithTag("ObjectsManager").GetComponent<ObjectsManager>();

        InitializePool();
    }

    protected void InitializePool() {
        if (numMustaches <= 0 || !IsPrefabAvailable()) {
            pool = null;
        } else {
            pool = new MustachePool(numMustaches);
        }

        // The null test in the loop condition skips instantiation when no pool was built.
        for(int i=0; pool != null && i<numMustaches; i++) {
            pool.Add(InstantiateMustache());
        }
    }

    protected bool IsPrefabAvailable() {
        return null != MustachePrefab;
    }

    protected GameObject InstantiateMustache() {
        GameObject go = (GameObject) GameObject.Instantiate(MustachePrefab, Vector3.zero, Quaternion.identity);
        go.AddComponent<MustacheReleaser>();
        go.SetActiveRecursively(false);

        return go;
    }

	public GameObject GetUnusedMustache() {
        if (pool == null) { 
            return null;
        }

        // Returns null as well when every mustache is lent out.
        return pool.GetFree();
    }

    
    protected void OnMustacheReleased(GameObject mustache) {
        // Reached through SendMessage from MustacheReleaser; freeing is deferred to the end of the
        // frame rather than done inside the message call.
        StartCoroutine(ReleaseMustacheOnNextFrame(mustache));
    }

    protected IEnumerator ReleaseMustacheOnNextFrame(GameObject mustache) {
        yield return new WaitForEndOfFrame();
        ReleaseMustache(mustache);
    }

    protected void ReleaseMustache(GameObject mustache) {
        if (pool == null) {
            return;
        }

        // A mustache not found in the pool changes no flag but is still detached and deactivated
        // below.
        pool.SetFree(mustache);
        mustache.transform.parent = null;
        mustache.SetActiveRecursively(false);
    }

    protected class MustachePool {
        public List<MustachePoolObject> pool;

        public MustachePool(int poolDim) {
            pool = new List<MustachePoolObject>(poolDim);
        }

        public void Add(GameObject go) {
            pool.Add(new MustachePoolObject(go));
        }

        public GameObject GetFree() {

            // Marks the first free entry taken before returning it, so it is not handed out twice
            // until freed.
            foreach(MustachePoolObject msPoolObj in pool) {
                if (msPoolObj.isFree) {
                    msPoolObj.isFree = false;
                    return msPoolObj.Object;
                }
            }

            return null;

        }

        public void SetFree(GameObject freedObj) {

            foreach(MustachePoolObject msPoolObj in pool) {
                if (msPoolObj.Object == freedObj) {
                    msPoolObj.isFree = true;
                    return;
                }
            }

        }
    }

    protected class MustachePoolObject {
        protected GameObject gameObject;
        public GameObject Object {
            get { return gameObject;}
        }
        public bool isFree;

        public MustachePoolObject(GameObject go) {
            gameObject = go;
            isFree = true;
        }
    }

}
