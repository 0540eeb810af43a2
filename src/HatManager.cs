/*
 * Singleton that pre-builds inactive hats for four character classes, keeping one pool per class
 * in a dictionary. Each hat gets a Hat component tagged with its class. When a hat lands or its
 * wearer's blinking ends, it sends HatOnGround, which frees the hat in that class's pool and
 * deactivates it. Zombie hat prefabs depend on the loaded level name and a random roll made per
 * hat, so one zombie pool can hold a mix of hat models.
 */
using UnityEngine;
using System.Collections.Generic;
using DALTETEC.Core;

[AddComponentMenu("SaloonBrawl_2/Pools/HatManager")]
public class HatManager : MonoBehaviour {

    protected static HatManager instance = null;
    public static HatManager Instance {
        get {
            return HatManager.instance;
        }
    }

    public GameObject HatPrefabRunner;
	public GameObject HatPrefabDoctor;
	public GameObject HatPrefabFarmer_1;
	public GameObject HatPrefabFarmer_2;
	public GameObject HatPrefabCemetery_1;
	public GameObject HatPrefabCemetery_2;
	public GameObject HatPrefabGeneric_1;
    public GameObject HatPrefabGeneric_2;
    public GameObject HatPrefabChristmas;
    public GameObject HatPrefabElfic;
	public GameObject HatPrefabTeleporter;
	public GameObject HatPrefabPlayer;
	public GameObject HatPrefabCowboy;
	public GameObject HatPrefabBandit;
	public GameObject HatPrefabInmate;
	public GameObject HatPrefabMexican;
	public GameObject HatPrefabBigMexican;
	public GameObject HatPrefabIndian;
	public GameObject HatPrefabSudist;
	public GameObject HatPrefabNordist;
	public GameObject HatPrefabGirl;
	public GameObject HatPrefabBossJailer;
	public GameObject HatPrefabBossIndian;
	public GameObject HatPrefabBossFinal;


	public int NumHatsRunner;
	public int NumHatsPlayer;
	public int NumHatsZombie;
	public int NumHatsTeleporter;

	/// <summary>
	/// After Awake, holds a key for each of the four classes; the value is null when that class's
	/// pool was not built.
	/// </summary>
	protected Dictionary < Character.CharacterClasses, HatPool > poolsDictionary;
	
	public void Awake() {

        // A second HatManager fails this assertion before it could replace the stored instance.
        Asserts.Assert(null == HatManager.instance);

        HatManager.instance = this;

		poolsDictionary = new Dictionary < Character.CharacterClasses, HatPool>();
		InitializePool(NumHatsRunner, 		Character.CharacterClasses.Runner);
		InitializePool(NumHatsPlayer, 		Character.CharacterClasses.Player);
		InitializePool(NumHatsZombie, 		Character.CharacterClasses.Zombie);
		InitializePool(NumHatsTeleporter, 	Character.CharacterClasses.Teleporter);
	}

	protected void InitializePool(int numHats, Character.CharacterClasses characterType) {
		
		HatPool pool = CreatePool(numHats, characterType);

		if (pool != null) {
			for(int i=0; i<numHats; i++) {
				pool.AddHat(InstatiateHat(characterType));
			}
		}

		// The class is stored even with a null pool, so later lookups succeed and the null is
		// handled in GetUnusedHat.
		poolsDictionary.Add(characterType, pool);
	}

	protected HatPool CreatePool(int numHats, Character.CharacterClasses characterType) {
		HatPool pool;

		// The prefab check does its own lookup, which for zombies makes a random roll separate
		// from the rolls used for each instantiated hat.
		if (numHats <= 0 || !IsHatPrefabAvailable(characterType)) {
			pool = null;
		} else {
			pool = new HatPool(numHats);
		}

		return pool;
	}

	protected bool IsHatPrefabAvailable(Character.CharacterClasses characterType) {
		return null != CharacterTypeToHatPrefab(characterType);
	}

    protected GameObject InstatiateHat(Character.CharacterClasses characterType) {
        GameObject go = (GameObject) GameObject.Instantiate(
			CharacterTypeToHatPrefab(characterType), Vector3.zero, Quaternion.identity);
        // Storing the class on the Hat lets HatOnGround find this pool again without a search.
        go.AddComponent<Hat>();
        go.GetComponent<Hat>().characterType = characterType;
        go.SetActiveRecursively(false);
		// Shadows are turned off on the hat's root renderer only.
		go.renderer.castShadows = false;
		go.renderer.receiveShadows = false;

        return go;
    }

	protected GameObject CharacterTypeToHatPrefab(Character.CharacterClasses type) {

		bool IsChristmas = false;
		// One roll per call, shared by all branches below; with IsChristmas false as set, level_2
		// gives Farmer_1 for 70 and Farmer_2 for 30.
		float proba = UnityEngine.Random.Range(0f, 100f);

		switch (type) {
			
			case Character.CharacterClasses.Zombie:
				GameObject zombieHatPrefab = HatPrefabDoctor;
				// A level name not listed below keeps the doctor hat.
				switch (Application.loadedLevelName) {
					case "level_1": 
                        if (IsChristmas) {
                            if (proba > 50f) {
                                zombieHatPrefab = HatPrefabChristmas;
                            } else {
                                zombieHatPrefab = HatPrefabDoctor;
                            }
                        } else {
                            zombieHatPrefab = HatPrefabDoctor; 
                        }
						break;
					case "level_2": 
                        if (IsChristmas) {
                            if (proba > 50f) {
                                zombieHatPrefab = HatPrefabChristmas;
                            } else if (proba > 25f) {
                                zombieHatPrefab = HatPrefabFarmer_1;
                            } else {
                                zombieHatPrefab = HatPrefabFarmer_2;
                            }
                        } else {
                            if (proba > 50f) {
                                zombieHatPrefab = HatPrefabFarmer_1;
                            } else {
                                zombieHatPrefab = HatPrefabFarmer_2;
                            }
                        }
						break;
					case "level_3": 
                        if (IsChristmas) {
                            if (proba > 50f) {
                                zombieHatPrefab = HatPrefabChristmas;
                            } else if (proba > 25f) {
                                zombieHatPrefab = HatPrefabGeneric_1;
                            } else {
                                zombieHatPrefab = HatPrefabGeneric_2;
                            }
                        } else {
                            if (proba > 50f) {
                                zombieHatPrefab = HatPrefabGeneric_1;
                            } else {
                                zombieHatPrefab = HatPrefabGeneric_2;
                            }
                        }
						break;
					case "level_4": 
                        if (IsChristmas) {
                            if (proba > 50f) {
                                zombieHatPrefab = HatPrefabChristmas;
                            } else if (proba > 25f) {
                                zombieHatPrefab = HatPrefabCemetery_1;
                            } else {
                                zombieHatPrefab = HatPrefabCemetery_2;
                            }
                        } else {
                            // Same split as level_2 and level_3: above 50 takes the first model,
                            // otherwise the second.
                            if (proba > 50f) {
                                zombieHatPrefab = HatPrefabCemetery_1;
                            } else {
                                zombieHatPrefab = HatPrefabCemetery_2;
                            }
                        }
						break;
					case "level_5": 
						// random between ELfic and Chrismas
                        if (proba > 40f) {
                            zombieHatPrefab = HatPrefabChristmas;
                        } else {
                            zombieHatPrefab = HatPrefabElfic;
                        }
						break;
                    case "level_6": 
                        // With no zombie prefab, the zombie pool stays null on this level and
                        // zombie hat requests return null.
                        zombieHatPrefab = null;
                        break;
				}
				return zombieHatPrefab;
				
			case Character.CharacterClasses.Runner:
				return HatPrefabRunner;
				
			case Character.CharacterClasses.Player:
				return HatPrefabPlayer;
				
			case Character.CharacterClasses.Teleporter:
				return HatPrefabTeleporter;
				
			default:
				// Any other class has no hat prefab.
				return null;
		}
	}

	/// <summary>
	/// Returns null for a class never registered in Awake, for a class whose pool is null, and when
	/// all of that pool's hats are lent out.
	/// </summary>
	public GameObject GetUnusedHat(Character.CharacterClasses type) {
		HatPool pool;
		if (poolsDictionary.TryGetValue(type, out pool)) {
			return GetUnusedHat(pool);
		}
		return null;
	}

	protected GameObject GetUnusedHat(HatPool pool) {
		if (pool == null) {
			return null;
		}
		return pool.GetFreeHat();
	}

	protected void HatOnGround(GameObject hat) {
		// The pool comes from the class stored on the Hat. A hat whose class has no pool is still
		// deactivated below.
		Character.CharacterClasses type = hat.GetComponent<Hat>().characterType;

		HatPool pool;
		if (poolsDictionary.TryGetValue(type, out pool)) {
			pool.SetFreeHat(hat);
		}
        hat.SetActiveRecursively(false);
	}

	/// <summary>
	/// A hat stays unavailable from GetFreeHat until SetFreeHat is called with that same object.
	/// </summary>
	protected class HatPool {
		public List<HatPoolObject> pool;
		
		public HatPool(int poolDim) {
			pool = new List<HatPoolObject>(poolDim);
		}
		
		public void AddHat(GameObject go) {
			pool.Add(new HatPoolObject(go));
		}

		public GameObject GetFreeHat() {
			
			// Returns the first free hat in insertion order and marks it taken before returning
			// it.
			foreach(HatPoolObject hatPoolObj in pool) {
				if (hatPoolObj.isFree) {
					hatPoolObj.isFree = false;
					return hatPoolObj.Object;
				}
			}
			
			return null;
			
		}
		
		public void SetFreeHat(GameObject freedHat) {
			
			foreach(HatPoolObject hatPoolObj in pool) {
				// Matching is by reference; a hat not in this pool changes no flag.
				if (hatPoolObj.Object == freedHat) {
					hatPoolObj.isFree = true;
					return;
				}
			}
			
		}
	}

	protected class HatPoolObject {
		protected GameObject gameObject;
		public GameObject Object {
			get { return gameObject;}
		}
		public bool isFree;

		public HatPoolObject(GameObject go) {
			gameObject = go;
			isFree = true;
		}
	}
}
