/*
 * Singleton that builds four pools of inactive hair objects in Awake, one per prefab, and lends
 * them out either by character class or by a random pick. Every pooled object carries a
 * HairReleaser. When its owner finishes dying, that releaser sends OnHairReleased back here. The
 * manager then waits until the end of the frame. It finds the owning pool by name, marks the
 * object free, detaches it and deactivates it. Each entry's isFree flag is the only record of
 * whether it is lent out, so Awake must have run before Instance or any getter is used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALTETEC.Core;

[AddComponentMenu("SaloonBrawl_2/Pools/HairManager")]
public class HairManager : MonoBehaviour {

    /// <summary>
    /// Set only in Awake, so Instance reads null until this component has woken.
    /// </summary>
    protected static HairManager instance = null;
    public static HairManager Instance {
        get {
            return HairManager.instance;
        }
    }

    public GameObject HairPrefab;
    public GameObject HairPrefabRunner;
    public GameObject HairPrefabExploder;
    public GameObject HairPrefabHairs;
    public int poolDimension;
    public int poolRunnerDimension;
    public int poolExploderDimension;
    public int poolHairsDimension;
    protected HairPool pool;
    protected HairPool poolRunner;
    protected HairPool poolExploder;
    protected HairPool poolHairs;

    protected ObjectsManager objectsManager;

    public void Awake() {

        // A second HairManager fails this assertion before it could replace the stored instance.
        Asserts.Assert(null == HairManager.instance);

        HairManager.instance = this;

        // Needs a scene object tagged ObjectsManager carrying an ObjectsManager component.
        objectsManager = GameObject.FindGameObjectWithTag("ObjectsManager").GetComponent<ObjectsManager>();

        InitializePool();
        InitializePoolRunner();
        InitializePoolExploder();
        InitializePoolHairs();
    }

    protected void InitializePool() {
        // A size of zero or less, or a missing prefab, leaves this pool null; getters choosing it
        // then return null.
        if (poolDimension <= 0 || !IsPrefabAvailable()) {
            pool = null;
        } else {
            pool = new HairPool(poolDimension);
        }

        // The null test in the loop condition skips instantiation when the pool was not built.
        for(int i=0; pool != null && i<poolDimension; i++) {
            pool.Add(InstantiateHair(HairPrefab));
        }
    }

    protected void InitializePoolRunner() {
        if (poolRunnerDimension <= 0 || !IsPrefabRunnerAvailable()) {
            poolRunner = null;
        } else {
            poolRunner = new HairPool(poolRunnerDimension);
        }

        for(int i=0; poolRunner != null && i<poolRunnerDimension; i++) {
            poolRunner.Add(InstantiateHair(HairPrefabRunner));
        }
    }

    protected void InitializePoolExploder() {
        if (poolExploderDimension <= 0 || !IsPrefabExploderAvailable()) {
            poolExploder = null;
        } else {
            poolExploder = new HairPool(poolExploderDimension);
        }

        for(int i=0; poolExploder != null && i<poolExploderDimension; i++) {
            poolExploder.Add(InstantiateHair(HairPrefabExploder));
        }
    }

    protected void InitializePoolHairs() {
        if (poolHairsDimension <= 0 || !IsPrefabHairsAvailable()) {
            poolHairs = null;
        } else {
            poolHairs = new HairPool(poolHairsDimension);
        }

        for(int i=0; poolHairs != null && i<poolHairsDimension; i++) {
            poolHairs.Add(InstantiateHair(HairPrefabHairs));
        }
    }

    protected bool IsPrefabAvailable() {
        return null != HairPrefab;
    }

    protected bool IsPrefabRunnerAvailable() {
        return null != HairPrefabRunner;
    }

    protected bool IsPrefabExploderAvailable() {
        return null != HairPrefabExploder;
    }

    protected bool IsPrefabHairsAvailable() {
        return null != HairPrefabHairs;
    }

    protected GameObject InstantiateHair(GameObject prefab) {
        // Each copy starts inactive at the origin and gets a HairReleaser so it can hand itself
        // back when its wearer is gone.
        GameObject go = (GameObject) GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        go.AddComponent<HairReleaser>();
        go.SetActiveRecursively(false);

        return go;
    }

	public GameObject GetNoHatHead() {
        HairPool hairPool = pool;
        // One roll picks the pool: 20 takes the plain pool, 75 the runner pool, 95 poolHairs, so
        // about 30%, 60% and 10%.
        float proba = UnityEngine.Random.Range(0f, 100f);
        if (proba < 30f) {
            hairPool = pool;
        } else if (proba < 90f) {
            hairPool = poolRunner;
        } else {
            hairPool = poolHairs;
        }

        // No other pool is tried when the chosen one was not built.
        if (hairPool == null) { 
            return null;
        }

        // GetFree also returns null when every object in that pool is lent out.
        return hairPool.GetFree();

    }

    public GameObject GetOnlyHead() {
        HairPool hairPool = poolRunner;

        if (hairPool == null) { 
            return null;
        }
        return hairPool.GetFree();
    }

    /// <summary>
    /// Zombie and Runner share the runner pool and Exploder has its own. Teleporter takes runner or
    /// plain evenly, since 500 of the 1000 values 0 to 999 are even. Any other class keeps the
    /// plain pool.
    /// </summary>
    public GameObject GetUnusedHair(Character.CharacterClasses characterClass) {
        HairPool hairPool = pool;
        switch (characterClass) {
            case Character.CharacterClasses.Zombie: hairPool = poolRunner; break;
            case Character.CharacterClasses.Runner: hairPool = poolRunner; break;
            case Character.CharacterClasses.Exploder: hairPool = poolExploder; break;
            case Character.CharacterClasses.Teleporter: 
                if (Random.Range(0,1000) % 2 == 0)
                    hairPool = poolRunner; 
                else
                    hairPool = pool;
                break;
        }
        if (hairPool == null) { 
            return null;
        }

        return hairPool.GetFree();
    }

    
    /// <summary>
    /// Reached through SendMessage from HairReleaser. The coroutine defers freeing and deactivation
    /// to the end of the current frame instead of doing it inside the message call.
    /// </summary>
    protected void OnHairReleased(GameObject hair) {
        StartCoroutine(ReleaseHairOnNextFrame(hair));
    }

    protected IEnumerator ReleaseHairOnNextFrame(GameObject hair) {
        yield return new WaitForEndOfFrame();
        ReleaseHair(hair);
    }

    protected void ReleaseHair(GameObject hair) {
        // A pool claims the hair when the hair's name contains the name of that pool's first
        // object. Runner, exploder and hairs are tested in that order, and the plain pool is the
        // fallback.
        HairPool hairPool = pool;
        if (poolRunner != null && poolRunner.IsCorrectPool(hair)) {
            hairPool = poolRunner;
        } else if (poolExploder != null && poolExploder.IsCorrectPool(hair)) {
            hairPool = poolExploder;
        } else if (poolHairs != null && poolHairs.IsCorrectPool(hair)) {
            hairPool = poolHairs;
        }

        // Only reached when no other pool matched and the plain pool was not built.
        if (hairPool == null) {
            return;
        }

        // Matching is by reference, so a hair that is not in this pool changes no flag.
        hairPool.SetFree(hair);
        // Detaches the hair from the character it was attached to, so deactivating it below
        // affects only the hair.
        hair.transform.parent = null;

        LogPoolStatus(hairPool);

        hair.SetActiveRecursively(false);
    }

    protected void LogPoolStatus(HairPool thePool) {
        int total = thePool.pool.Count;
        int freeCount = 0;
        int usedCount = 0;
        for (int i=0; i<thePool.pool.Count; i++) {
            if (thePool.pool[i].isFree) {
                freeCount++;
            } else {
                usedCount++;
            }
        }
    }

    /// <summary>
    /// Fixed list of pre-built objects; an object handed out stays unavailable until SetFree is
    /// called with that same object.
    /// </summary>
    protected class HairPool {
        public List<HairPoolObject> pool;

        public HairPool(int poolDim) {
            pool = new List<HairPoolObject>(poolDim);
        }

        public void Add(GameObject go) {
            pool.Add(new HairPoolObject(go));
        }

        public GameObject GetFree() {

            // Scans in insertion order and marks the first free entry taken before returning it,
            // so the same object is not returned again until it is freed.
            foreach(HairPoolObject hairPoolObj in pool) {
                if (hairPoolObj.isFree) {
                    hairPoolObj.isFree = false;
                    return hairPoolObj.Object;
                }
            }

            return null;

        }

        public void SetFree(GameObject freedObj) {

            foreach(HairPoolObject hairPoolObj in pool) {
                if (hairPoolObj.Object == freedObj) {
                    hairPoolObj.isFree = true;
                    return;
                }
            }

        }

        public bool IsCorrectPool(GameObject freedObj) {
            // Index 0 exists because pools are only created with a positive size and then filled
            // to that size.
            return freedObj.name.Contains(pool[0].Object.name);
        }
    }

    protected class HairPoolObject {
        protected GameObject gameObject;
        public GameObject Object {
            get { return gameObject;}
        }
        public bool isFree;

        public HairPoolObject(GameObject go) {
            gameObject = go;
            isFree = true;
        }
    }

}
