/*
 * Builds a fixed table of move parameters keyed by move type and hands out copies of its entries.
 * Awake fills the protected dictionary once, when Unity wakes the component, by changing one local
 * MoveData value and adding it after each group of assignments. Because MoveData is a struct, each
 * Add stores a snapshot, and any field a group doesn't set keeps the value from the group before
 * it. GetMoveData is the only read path, so callers must wait until Awake has run and ask only for
 * registered move types. The nested enums and structs describe moves, hits and forced movement for
 * the rest of the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovelistManager : MonoBehaviour {

  /// <summary>
  /// Reaction played by whoever is struck; each MoveData picks one through hitAnimType. Only
  /// LeftRight has an explicit value, 0, so the rest follow in order and Heavy is 5.
  /// </summary>
  public enum HitAnimationTypes {
    LeftRight = 0,
    Back,
    Grab,
    BossChainHit,
    None,
    Heavy,
  }

  /// <summary>
  /// Bundles one hit event: attacker, victim, direction, the attacker's move parameters and weapon,
  /// and the contact point. As a struct it is copied when passed by value, so a receiver's changes
  /// don't reach the sender.
  /// </summary>
  public struct HitData {
    public Character hitByWho;
    public Character whoWasHit;
    public Vector3 hitDirection;
    public MoveData moveData;
    public WeaponsManager.WeaponTypes weaponType;
    public Vector3 hitPos;
  }

  /// <summary>
  /// Outcome of an attack attempt, numbered from 0: Hit is 0, Miss 1, Blocked 2.
  /// </summary>
  public enum HitTypes {
    Hit = 0,
    Miss,
    Blocked
  }

  /// <summary>
  /// Keys of the move table. Every member except BigWeapon gets an entry in Awake, so
  /// GetMoveData(BigWeapon) throws. The numeric order doesn't match the order of registration:
  /// NPCBossBomb is 3 but is added after NPCPunchAttack.
  /// </summary>
  public enum MoveTypes {
    StandardWeapon = 0,
    BigWeapon,
    Climb,
    NPCBossBomb,
    attackOne,
    attackTwo,
    attackThree,
    specialMoveOne,
    specialMoveTwo,
    evade,
    block,
    grab,
    splatOnGround,

    throwAnNPC,
    throwSmallObject,
    throwBigObject,

    NPCPunchAttack,
    NPCSplash,
    NPCGrabItem,
    NPCThrowBigObject,
    NPCThrowSmallObject,
    NPCGrabAttack,

    BossChainAttack,
    BossTornadoAttack,
    BossAxeAttack,
    BossDanceAttack,
    BossSlamAttack,
    BossRamAttack,
    RadialSplash,
    TimeOut,
  }

  /// <summary>
  /// Tuning for one move. Only the values are stored here; how range, angle, forces and lock times
  /// are applied is decided by the callers of GetMoveData. The three animation names are
  /// string.Empty for moves registered without animations, and null for the first two entries,
  /// which never set them.
  /// </summary>
  public struct MoveData {
    public float damage;
    public float range;
    public float angle;
    public float advanceForce;
    public float chargeAdvanceForce;
    public float attackStartRange;
    public float hitPushForce;
    public float blockPushForce;
    public float whiffLockTime;
    public float hitLockTime;
    public float blockedLockTime;

    /// <summary>
    /// Awake uses this field as the dictionary key when adding, so the stored moveType always
    /// equals the key it is found under.
    /// </summary>
    public MoveTypes moveType;
    public HitAnimationTypes hitAnimType;
    public CameraShakeManager.ShakeType shakeType;

    public bool canHitMultipleTargets;
    public bool unblockable;

    public string chargeAnim;
    public string attackAnim;
    public string returnAnim;
  }

  /// <summary>
  /// Pairs a move's data with an imposed direction and velocity; nothing in this class fills or
  /// reads it.
  /// </summary>
  public struct Movement {
    public MoveData moveData;
    public Vector3 forcedDirection;
    public Vector3 forcedVelocity;
  }

  /// <summary>
  /// Filled only in Awake, one entry per registered move type. Dictionary.Add throws on a repeated
  /// key, so each move type can be added only once. Being protected, it is reachable from
  /// subclasses.
  /// </summary>
  protected Dictionary<MoveTypes, MoveData> movelist = new Dictionary<MoveTypes, MoveData>();

  /// <summary>
  /// Indexer lookup that returns a copy of the stored struct, so editing the result leaves the
  /// table unchanged. An unregistered key such as BigWeapon, or any call before Awake has filled
  /// the table, throws KeyNotFoundException.
  /// </summary>
  public MoveData GetMoveData(MoveTypes moveType) {
    return movelist[moveType];
  }

  // Use this for initialization
  void Awake () {
    // One local value is reused for every entry: each block overwrites some fields, then Add
    // copies the whole struct into the table. Fields a block skips carry over from the block
    // before, so the order of blocks matters, and moving or deleting a block changes the stored
    // values of the blocks after it.
    MoveData moveData;
    // Starts from a zeroed struct, so every field the first block skips is 0, false or null.
    moveData = new MoveData();
    moveData.damage = 20;
    moveData.hitPushForce = 10;
    moveData.blockPushForce = 0;

    moveData.moveType = MoveTypes.StandardWeapon;
    moveData.hitAnimType = HitAnimationTypes.LeftRight;
    moveData.canHitMultipleTargets = false;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerPunchedEnemy;

    // StandardWeapon is stored with range, angle, advance forces and lock times all 0 and all
    // three animation names null, since this block never sets them.
    movelist.Add(moveData.moveType, moveData);

    // Climb keeps StandardWeapon's zero range and angle and null animation names. The
    // attackStartRange of 0.5 set here isn't reset until NPCPunchAttack, so every entry from
    // attackOne through throwSmallObject also stores 0.5.
    moveData.damage = 0;
    moveData.attackStartRange = 0.5f;
    moveData.hitPushForce = 0;
    moveData.blockPushForce = 0;
    
    moveData.moveType = MoveTypes.Climb;
    moveData.hitAnimType = HitAnimationTypes.None;
    moveData.canHitMultipleTargets = false;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerPunchedEnemy;

    movelist.Add(moveData.moveType, moveData);

    // attackOne reaches furthest of the player attacks, range 3.7 with angle 180, yet deals 0
    // damage and 0 push; all three lock times are 0.1.
    moveData.damage = 0;
    moveData.range = 3.7f;
    moveData.angle = 180;
    moveData.advanceForce = 0;
    moveData.chargeAdvanceForce = 0;
    moveData.hitPushForce = 0;
    moveData.blockPushForce = 0;
    moveData.whiffLockTime = 0.1f;
    moveData.hitLockTime = 0.1f;
    moveData.blockedLockTime = 0.1f;
    
    moveData.moveType = MoveTypes.attackOne;
    moveData.attackAnim = "AttackOne";
    moveData.chargeAnim = "AttackOneCharge";
    moveData.returnAnim = "AttackOneReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerPunchedEnemy;

    movelist.Add(moveData.moveType, moveData);

    // Damage climbs 0, 30, 50 across attackOne, attackTwo and attackThree, while blockedLockTime
    // grows from 0.1 to 0.2 to 0.225.
    moveData.damage = 30;
    moveData.range = 1.4f;
    moveData.angle = 50.5f;
    moveData.advanceForce = 0.45f;
    moveData.chargeAdvanceForce = 0;
    moveData.hitPushForce = 0;
    moveData.blockPushForce = 0.05f;
    moveData.whiffLockTime = 0.06f;
    moveData.hitLockTime = 0.1f;
    moveData.blockedLockTime = 0.2f;

    moveData.moveType = MoveTypes.attackTwo;
    moveData.attackAnim = "AttackTwo";
    moveData.chargeAnim = "AttackTwoCharge";
    moveData.returnAnim = "AttackTwoReturn";
    moveData.hitAnimType = HitAnimationTypes.LeftRight;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerPunchedEnemy;

    movelist.Add(moveData.moveType, moveData);


    moveData.damage = 50;
    moveData.range = 1.5f;
    moveData.angle = 55;
    moveData.advanceForce = 0.62f;
    moveData.chargeAdvanceForce = 0;
    moveData.hitPushForce = 0.62f;
    moveData.blockPushForce = 0.1f;
    moveData.whiffLockTime = 0.06f;
    moveData.hitLockTime = 0.12f;
    moveData.blockedLockTime = 0.225f;

    moveData.moveType = MoveTypes.attackThree;
    moveData.attackAnim = "AttackThree";
    moveData.chargeAnim = "AttackThreeCharge";
    moveData.returnAnim = "AttackThreeReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerPunchedEnemyStrong;

    movelist.Add(moveData.moveType, moveData);


    // First entry marked unblockable. Its 80 damage is second only to TimeOut's 100 in the whole
    // table.
    moveData.damage = 80;
    moveData.range = 2.15f;
    moveData.angle = 95;
    moveData.advanceForce = 0.78f;
    moveData.chargeAdvanceForce = 0;
    moveData.hitPushForce = 0.75f;
    moveData.blockPushForce = 0.1f;
    moveData.whiffLockTime = 0.06f;
    moveData.hitLockTime = 0.12f;
    moveData.blockedLockTime = 0.225f;   

    moveData.moveType = MoveTypes.specialMoveOne;
    moveData.attackAnim = "SpecialMoveOne";
    moveData.chargeAnim = "SpecialMoveOneCharge";
    moveData.returnAnim = "SpecialMoveOneReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerPunchedEnemy;

    movelist.Add(moveData.moveType, moveData);

    // Angle 360, the largest value in the table, shared only with BossDanceAttack; advanceForce is
    // 0 here.
    moveData.damage = 60;
    moveData.range = 2.6f;
    moveData.angle = 360;
    moveData.advanceForce = 0;
    moveData.chargeAdvanceForce = 0;
    moveData.hitPushForce = 0.72f;
    moveData.blockPushForce = 0.1f;
    moveData.whiffLockTime = 0.06f;
    moveData.hitLockTime = 0.12f;
    moveData.blockedLockTime = 0.225f;  

    moveData.moveType = MoveTypes.specialMoveTwo;
    moveData.attackAnim = "SpecialMoveTwo";
    moveData.chargeAnim = "SpecialMoveTwoCharge";
    moveData.returnAnim = "SpecialMoveTwoReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerPunchedEnemyStrong;

    movelist.Add(moveData.moveType, moveData);


    // This block sets neither hitPushForce nor shakeType, so evade is stored with specialMoveTwo's
    // 0.72 push and PlayerPunchedEnemyStrong shake. Its animation names are the Left variants, and
    // no other evade entry exists.
    moveData.damage = 20;
    moveData.range = 1.4f;
    moveData.angle = 50;
    moveData.advanceForce = 0.4f;
    moveData.blockPushForce = 0;
    moveData.chargeAdvanceForce = 0;
    moveData.whiffLockTime = 0.06f;
    moveData.hitLockTime = 0.17f;
    moveData.blockedLockTime = 0.19f;

    moveData.moveType = MoveTypes.evade;
    moveData.attackAnim = "EvadeLeft";
    moveData.chargeAnim = "EvadeLeftCharge";
    moveData.returnAnim = "EvadeLeftReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;

    movelist.Add(moveData.moveType, moveData);


    // All numbers set here and all animation names are cleared, but hitPushForce 0.72 and
    // shakeType PlayerPunchedEnemyStrong still carry over from specialMoveTwo through evade into
    // block.
    moveData.damage = 0;
    moveData.range = 0;
    moveData.angle = 0;
    moveData.advanceForce = 0;
    moveData.chargeAdvanceForce = 0;
    moveData.blockPushForce = 0;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;   

    moveData.moveType = MoveTypes.block;
    moveData.attackAnim = string.Empty;
    moveData.chargeAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.None;
    moveData.canHitMultipleTargets = false;
    moveData.unblockable = false;

    movelist.Add(moveData.moveType, moveData);


    // Range, angle and advanceForce are the only nonzero numbers set here; hitPushForce is still
    // 0.72 from the earlier blocks. Grab is unblockable and uses the Grab hit animation.
    moveData.damage = 0;
    moveData.range = 1.5f;
    moveData.angle = 100;
    moveData.advanceForce = 0.28f;
    moveData.chargeAdvanceForce = 0;
    moveData.blockPushForce = 0;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.grab;
    moveData.attackAnim = string.Empty;
    moveData.chargeAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.Grab;
    moveData.canHitMultipleTargets = false;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerPunchedEnemy;
    moveData.unblockable = true;

    movelist.Add(moveData.moveType, moveData);


    // shakeType isn't set, so throwAnNPC keeps PlayerPunchedEnemy from grab; attackStartRange is
    // still 0.5 from Climb.
    moveData.damage = 20;
    moveData.range = 1f;
    moveData.angle = 100;
    moveData.advanceForce = 0.28f;
    moveData.hitPushForce = 0.66f;
    moveData.chargeAdvanceForce = 0;
    moveData.blockPushForce = 0;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.throwAnNPC;
    moveData.attackAnim = string.Empty;
    moveData.chargeAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;

    movelist.Add(moveData.moveType, moveData);


    // Heavy hit reaction and HitByBigObject shake, against LeftRight and HitBySmallOBject for
    // throwSmallObject below. Angle is 0 here and for the other thrown-object entries.
    moveData.damage = 65;
    moveData.range = 1f;
    moveData.angle = 0;
    moveData.advanceForce = 0;
    moveData.chargeAdvanceForce = 0;
    moveData.hitPushForce = 0.66f;
    moveData.blockPushForce = 0.5f;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;  

    moveData.moveType = MoveTypes.throwBigObject;
    moveData.attackAnim = string.Empty;
    moveData.chargeAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.HitByBigObject;

    movelist.Add(moveData.moveType, moveData);

    // Unlike throwBigObject, this entry can be blocked and gives no hit push.
    moveData.damage = 50;
    moveData.range = 1f;
    moveData.angle = 0;
    moveData.advanceForce = 0;
    moveData.chargeAdvanceForce = 0;
    moveData.hitPushForce = 0;
    moveData.blockPushForce = 0.1f;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;  

    moveData.moveType = MoveTypes.throwSmallObject;
    moveData.attackAnim = string.Empty;
    moveData.chargeAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.LeftRight;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;
    moveData.shakeType = CameraShakeManager.ShakeType.HitBySmallOBject;

    movelist.Add(moveData.moveType, moveData);



    // First NPC move and the first to give chargeAdvanceForce a nonzero value, 0.36.
    // attackStartRange 1.5 replaces the 0.5 carried since Climb.
    moveData.damage = 10;
    moveData.range = 1.45f;
    moveData.attackStartRange = 1.5f;
    moveData.angle = 45;
    moveData.advanceForce = 0.9f;
    moveData.chargeAdvanceForce = 0.36f;
    moveData.blockPushForce = 0.3f;
    moveData.hitPushForce = 0.35f;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0.13f;
    moveData.blockedLockTime = 0.19f;

    moveData.moveType = MoveTypes.NPCPunchAttack;
    moveData.chargeAnim = "NPCPunchCharge";
    moveData.attackAnim = "NPCPunchAttack";
    moveData.returnAnim = "NPCPunchReturn";
    moveData.hitAnimType = HitAnimationTypes.LeftRight;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerIsHitByPunch;

    movelist.Add(moveData.moveType, moveData);


    // Range 0.45 is the smallest positive range in the table; chargeAdvanceForce goes back to 0
    // here.
    moveData.damage = 10;
    moveData.range = 0.45f;
    moveData.attackStartRange = 1f;
    moveData.angle = 90;
    moveData.advanceForce = 0.01f;
    moveData.chargeAdvanceForce = 0;
    moveData.blockPushForce = 0;
    moveData.hitPushForce = 0;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.NPCBossBomb;
    moveData.chargeAnim = "BombCharge";
    moveData.attackAnim = "BombAttack";
    moveData.returnAnim = "BombReturn";
    moveData.hitAnimType = HitAnimationTypes.LeftRight;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerIsHitByPunch;

    movelist.Add(moveData.moveType, moveData);

    // attackStartRange and chargeAdvanceForce aren't set, so NPCSplash keeps 1 and 0 from
    // NPCBossBomb.
    moveData.damage = 20;
    moveData.range = 1f;
    moveData.angle = 45;
    moveData.advanceForce = 0;
    moveData.blockPushForce = 0;
    moveData.hitPushForce = 0.65f;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.NPCSplash;
    moveData.chargeAnim = string.Empty;
    moveData.attackAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerIsHitByPunch;

    movelist.Add(moveData.moveType, moveData);



    // Shares the Grab hit animation with grab but is stored with no damage and no push;
    // attackStartRange 1.3 sits just above its 1.25 range.
    moveData.damage = 0;
    moveData.range = 1.25f;
    moveData.attackStartRange = 1.3f;
    moveData.angle = 45;
    moveData.advanceForce = 0.85f;
    moveData.chargeAdvanceForce = 0.25f;
    moveData.blockPushForce = 0;
    moveData.hitPushForce = 0;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.NPCGrabAttack;
    moveData.chargeAnim = string.Empty;
    moveData.attackAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.Grab;
    moveData.canHitMultipleTargets = false;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerIsHitByPunch;

    movelist.Add(moveData.moveType, moveData);



    // Same forces as NPCGrabAttack; shakeType isn't set here and stays PlayerIsHitByPunch. Range
    // and attackStartRange are both 1.7.
    moveData.damage = 0;
    moveData.range = 1.7f;
    moveData.attackStartRange = 1.7f;
    moveData.angle = 45;
    moveData.advanceForce = 0.85f;
    moveData.chargeAdvanceForce = 0.25f;
    moveData.blockPushForce = 0;
    moveData.hitPushForce = 0;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.NPCGrabItem;
    moveData.chargeAnim = string.Empty;
    moveData.attackAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.Grab;
    moveData.canHitMultipleTargets = false;
    moveData.unblockable = true;

    movelist.Add(moveData.moveType, moveData);


    // Unlike the player's throwBigObject, this entry is blockable and deals 20 rather than 65.
    moveData.damage = 20;
    moveData.range = 1.7f;
    moveData.attackStartRange = 2;
    moveData.angle = 0;
    moveData.advanceForce = 0;
    moveData.chargeAdvanceForce = 0;
    moveData.hitPushForce = 0.66f;
    moveData.blockPushForce = 0.5f;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;  

    moveData.moveType = MoveTypes.NPCThrowBigObject;
    moveData.attackAnim = string.Empty;
    moveData.chargeAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;
    moveData.shakeType = CameraShakeManager.ShakeType.HitByBigObject;

    movelist.Add(moveData.moveType, moveData);

    // Its attackStartRange 2 and hitPushForce 0 also pass on to splatOnGround, which sets neither.
    moveData.damage = 20;
    moveData.range = 1.65f;
    moveData.attackStartRange = 2;
    moveData.angle = 0;
    moveData.advanceForce = 0;
    moveData.chargeAdvanceForce = 0;
    moveData.hitPushForce = 0;
    moveData.blockPushForce = 0.1f;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;  

    moveData.moveType = MoveTypes.NPCThrowSmallObject;
    moveData.attackAnim = string.Empty;
    moveData.chargeAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.LeftRight;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerIsHitByPunch;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;

    movelist.Add(moveData.moveType, moveData);


    // Range and angle 0 and no animations; attackStartRange 2 and hitPushForce 0 come from
    // NPCThrowSmallObject. Unblockable and limited to a single target.
    moveData.damage = 35;
    moveData.range = 0;
    moveData.angle = 0;
    moveData.advanceForce = 0;
    moveData.chargeAdvanceForce = 0;
    moveData.blockPushForce = 0;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;  

    moveData.moveType = MoveTypes.splatOnGround;
    moveData.attackAnim = string.Empty;
    moveData.chargeAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.None;
    moveData.canHitMultipleTargets = false;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerIsHitByPunch;

    movelist.Add(moveData.moveType, moveData);

    // hitPushForce 3.7 is the largest push in the table. The lock times 0.3, 0.17 and 0.6 are
    // repeated by the tornado and ram entries.
    moveData.damage = 20;
    moveData.range = 2.85f;
    moveData.attackStartRange = 2.5f;
    moveData.angle = 45;
    moveData.advanceForce = 0.5f;
    moveData.chargeAdvanceForce = 0;
    moveData.blockPushForce = 0.3f;
    moveData.hitPushForce = 3.7f;
    moveData.whiffLockTime = 0.3f;
    moveData.hitLockTime = 0.17f;
    moveData.blockedLockTime = 0.6f;

    moveData.moveType = MoveTypes.BossChainAttack;
    moveData.chargeAnim = "BossChainCharge";
    moveData.attackAnim = "BossChain";
    moveData.returnAnim = "BossChainReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.ObjectCrashedBig;

    movelist.Add(moveData.moveType, moveData);

    // attackStartRange 2.6 is above this move's 1.9 range; its attack animation name ends in
    // ToLoop, as the ram's does.
    moveData.damage = 20;
    moveData.range = 1.9f;
    moveData.attackStartRange = 2.6f;
    moveData.angle = 180;
    moveData.advanceForce = 2.4f;
    moveData.chargeAdvanceForce = 0;
    moveData.blockPushForce = 0.3f;
    moveData.hitPushForce = 0;
    moveData.whiffLockTime = 0.3f;
    moveData.hitLockTime = 0.17f;
    moveData.blockedLockTime = 0.6f;

    moveData.moveType = MoveTypes.BossTornadoAttack;
    moveData.chargeAnim = "BossTornadoCharge";
    moveData.attackAnim = "BossTornadoToLoop";
    moveData.returnAnim = "BossTornadoReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.ObjectCrashedBig;

    movelist.Add(moveData.moveType, moveData);

    // advanceForce 6.3 is the largest in the table and range 3.9 the longest. Ram is added before
    // Axe, Dance and Slam, although it comes last of them in the enum.
    moveData.damage = 20;
    moveData.range = 3.9f;
    moveData.attackStartRange = 2.7f;
    moveData.angle = 180;
    moveData.advanceForce = 6.3f;
    moveData.chargeAdvanceForce = 0;
    moveData.blockPushForce = 0.3f;
    moveData.hitPushForce = 0;
    moveData.whiffLockTime = 0.3f;
    moveData.hitLockTime = 0.17f;
    moveData.blockedLockTime = 0.6f;

    moveData.moveType = MoveTypes.BossRamAttack;
    moveData.chargeAnim = "BossRamCharge";
    moveData.attackAnim = "BossRamToLoop";
    moveData.returnAnim = "BossRamReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.ObjectCrashedBig;

    movelist.Add(moveData.moveType, moveData);

    // The only boss move left blockable; it pushes 0.7 on a block and has a nonzero charge advance
    // of 0.15.
    moveData.damage = 20;
    moveData.range = 1.7f;
    moveData.attackStartRange = 2.2f;
    moveData.angle = 45;
    moveData.advanceForce = 1.4f;
    moveData.chargeAdvanceForce = 0.15f;
    moveData.blockPushForce = 0.7f;
    moveData.hitPushForce = 1;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0.17f;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.BossAxeAttack;
    moveData.chargeAnim = "BossAxeCharge";
    moveData.attackAnim = "BossAxe";
    moveData.returnAnim = "BossAxeReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = false;
    moveData.shakeType = CameraShakeManager.ShakeType.ObjectCrashedBig;

    movelist.Add(moveData.moveType, moveData);

    // Range 0 with attackStartRange 5 and angle 360; every force and lock time is 0, leaving 20
    // damage as its only effect value.
    moveData.damage = 20;
    moveData.range = 0f;
    moveData.attackStartRange = 5f;
    moveData.angle = 360;
    moveData.advanceForce = 0f;
    moveData.chargeAdvanceForce = 0;
    moveData.blockPushForce = 0f;
    moveData.hitPushForce = 0;
    moveData.whiffLockTime = 0f;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.BossDanceAttack;
    moveData.chargeAnim = "BossDanceCharge";
    moveData.attackAnim = "BossDanceLoop";
    moveData.returnAnim = "BossDanceReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.ObjectCrashedBig;

    movelist.Add(moveData.moveType, moveData);

    // chargeAdvanceForce -0.5 is the only negative force in the table. The two blocks after this
    // one set neither it nor attackStartRange, so RadialSplash and TimeOut are also stored with
    // -0.5 and 2.7.
    moveData.damage = 20;
    moveData.range = 2.85f;
    moveData.attackStartRange = 2.7f;
    moveData.angle = 45;
    moveData.advanceForce = 1.6f;
    moveData.chargeAdvanceForce = -0.5f;
    moveData.blockPushForce = 0;
    moveData.hitPushForce = 3;
    moveData.whiffLockTime = 0.3f;
    moveData.hitLockTime = 0.17f;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.BossSlamAttack;
    moveData.chargeAnim = "BossSlamCharge";
    moveData.attackAnim = "BossSlam";
    moveData.returnAnim = "BossSlamReturn";
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.ObjectCrashedBig;

    movelist.Add(moveData.moveType, moveData);

    // No animation names; besides the fields set here, RadialSplash keeps BossSlam's
    // attackStartRange 2.7 and chargeAdvanceForce -0.5.
    moveData.damage = 20;
    moveData.range = 1f;
    moveData.angle = 45;
    moveData.advanceForce = 0;
    moveData.blockPushForce = 0;
    moveData.hitPushForce = 1.7f;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.RadialSplash;
    moveData.chargeAnim = string.Empty;
    moveData.attackAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = true;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerIsHitByPunch;

    movelist.Add(moveData.moveType, moveData);


    // Highest damage in the table, 100, limited to one target and unblockable, with the same
    // carried-over values as RadialSplash.
    moveData.damage = 100;
    moveData.range = 1f;
    moveData.angle = 45;
    moveData.advanceForce = 0;
    moveData.blockPushForce = 0;
    moveData.hitPushForce = 1.7f;
    moveData.whiffLockTime = 0;
    moveData.hitLockTime = 0;
    moveData.blockedLockTime = 0;

    moveData.moveType = MoveTypes.TimeOut;
    moveData.chargeAnim = string.Empty;
    moveData.attackAnim = string.Empty;
    moveData.returnAnim = string.Empty;
    moveData.hitAnimType = HitAnimationTypes.Heavy;
    moveData.canHitMultipleTargets = false;
    moveData.unblockable = true;
    moveData.shakeType = CameraShakeManager.ShakeType.PlayerPunchedEnemy;

    movelist.Add(moveData.moveType, moveData);
  }

	/// <summary>
	/// Start and Update are empty; the table is complete once Awake returns.
	/// </summary>
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
