/*
 * Keeps the level's interactive objects, taken from the active direct children of this transform
 * and split into bottles and other objects. It answers selection queries and applies area effects
 * to them. Players get the idle object best aligned with their facing, and NPCs get a random free
 * object that favours nearby ones. Splash damage and attacks message every idle object they reach.
 * Lists are built in Awake and again on OnReset, wall positions are read once in Awake, and
 * grabbing a non-bottle object refreshes the pathfinding grid and crashes idle bottles standing on
 * it.
 */
using UnityEngine;
using System.Collections.Generic;


public class ObjectsManager : MonoBehaviour
{
	public struct WallData
	{
        public float leftX;
        public float rightX;
        public float topZ;
        public bool leftSolid;
        public bool rightSolid;
        public bool topSolid;
		public float bottomZ;
	}
	
	protected List<SAB2_Object> levelObjects;
	protected List<SAB2_Object> levelBottles;
	
	protected ObstacleGridComponent obstacleGridComponent;
	protected AS2_GameManager gameManager;
	
	/// <summary>
	/// This is filled once in Awake; the property returns a copy of the struct, so callers cannot
	/// change the stored values.
	/// </summary>
	protected WallData wallDatas;
	
	public ObjectsManager.WallData WallDatas { get { return wallDatas; } }
	
	

	public List<SAB2_Object> GetActiveObjects()
	{
		// Works on a copy of levelObjects, so callers can change the returned list without
		// touching the manager's own.
		List<SAB2_Object> results = new List<SAB2_Object>(levelObjects);
		
		foreach( SAB2_Object obj in results )
		{
            bool shouldKeep = true;
			
			if( !shouldKeep )
				results.Remove(obj);
		}
		
		return results;
	}

    /// <summary>
    /// The choice is made by angle, not by distance: among idle objects within maxDistance, the one
    /// whose direction is closest to the character's forward and under maxAngle wins. With
    /// includeBottles set, any qualifying bottle is returned before ordinary objects are looked at.
    /// For example, bottles at 30 and 10 degrees inside range with maxAngle 45 return the 10-degree
    /// one.
    /// </summary>
    public SAB2_Object GetCloserActiveObjectInRange(float maxDistance, float maxAngle, Character character, bool includeBottles)
    {
        SAB2_Object closerObj = null;

        if (includeBottles)
        {
            float maxAngleDiff = maxAngle;
            foreach (SAB2_Object bottle in levelBottles)
            {
                bool isIdle = bottle.objectState == SAB2_Object.ObjectStates.idle;
                if (!isIdle)
                    continue;

                //  verifica se é o mais próximo
                Vector3 objForward = bottle.transform.position - character.transform.position;
                // Zeroing y measures distance and angle on the floor plane, so height differences
                // between character and object are ignored.
                objForward.y = 0.0f;
                float angleDiff = Vector3.Angle(character.transform.forward, objForward);
                float distance = objForward.magnitude;

                if (distance < maxDistance && angleDiff < maxAngleDiff)
                {
                    closerObj = bottle;
                    // The limit narrows to the best angle found so far, so a later candidate wins
                    // only when strictly better aligned; a tie keeps the earlier one.
                    maxAngleDiff = angleDiff;
                }
            }

            if (closerObj != null)
                return closerObj;
        }

        float maxObjAngleDiff = maxAngle;
        foreach (SAB2_Object obj in levelObjects)
        {
            bool isIdle = obj.objectState == SAB2_Object.ObjectStates.idle;
            if (!isIdle)
                continue;

            //  verifica se é o mais próximo
            Vector3 objForward = obj.transform.position - character.transform.position;
            objForward.y = 0.0f;
            float angleDiff = Vector3.Angle(character.transform.forward, objForward);
            float distance = objForward.magnitude;

            if (distance < maxDistance && angleDiff < maxObjAngleDiff)
            {
                closerObj = obj;
                maxObjAngleDiff = angleDiff;
            }
        }

        return closerObj;
    }
	
	public SAB2_Object GetCloserBottle(float maxDistance, Character character)
	{
		SAB2_Object closerObj = null;
		// Vector3.Angle never exceeds 180, so this limit lets any idle bottle inside maxDistance
		// qualify first, and after that the best-aligned bottle is kept.
		float maxAngleDiff = 360.0f;
		foreach( SAB2_Object bottle in levelBottles )
		{
			if( bottle.objectState == SAB2_Object.ObjectStates.idle )
			{
				//  verifica se é o mais próximo
				Vector3 objForward = bottle.transform.position - character.transform.position;
				objForward.y = 0.0f;
				float angleDiff = Vector3.Angle(character.transform.forward, objForward);
				float distance = objForward.magnitude;
				if( distance < maxDistance && angleDiff < maxAngleDiff )
				{
					closerObj = bottle;
					maxAngleDiff = angleDiff;
				}
			}
		}
		
		return closerObj;
	}
	
	/// <summary>
	/// An object counts as free when it is idle and has no AimedBy set. Free objects and bottles
	/// within 6.5 horizontal units go into the close list and the rest into the far list. A random
	/// close one is picked, a far one only when none is close, and null is returned when nothing is
	/// free.
	/// </summary>
	public SAB2_Object GetCloserObjectForNPC(Character npc)
	{
		SAB2_Object chosenObject = null;
		
		//  pega posição do personagem
		Vector3 npcPos = npc.transform.position;
		
		List<SAB2_Object> closeObjectsList = new List<SAB2_Object>();
		List<SAB2_Object> farObjectsList = new List<SAB2_Object>();
		
		foreach( SAB2_Object obj in levelObjects )
		{
			bool isFree = obj.objectState == SAB2_Object.ObjectStates.idle && obj.AimedBy == null;

			if( !isFree )
				continue;

			Vector3 objPos = obj.transform.position;
			
			Vector3 difPos = npcPos - objPos;
			difPos.y = 0.0f;
			
			float distance = difPos.magnitude;
			if( distance < 6.5f )
				closeObjectsList.Add(obj);
			else
				farObjectsList.Add(obj);
		}
		
		foreach( SAB2_Object botle in levelBottles )
		{
			if( botle.objectState == SAB2_Object.ObjectStates.idle && botle.AimedBy == null)
			{
				Vector3 objPos = botle.transform.position;
				
				Vector3 difPos = npcPos - objPos;
				difPos.y = 0.0f;
				
				float distance = difPos.magnitude;
				if( distance < 6.5f )
					closeObjectsList.Add(botle);
				else
					farObjectsList.Add(botle);
			}
		}
		
		if( closeObjectsList.Count > 0 )
		{
			int index = Random.Range(0,1000) % closeObjectsList.Count;
			chosenObject = closeObjectsList[index];
		}
		else if( farObjectsList.Count > 0 )
		{
			int index = Random.Range(0,1000) % farObjectsList.Count;
			chosenObject = farObjectsList[index];
		}
		else
		{
			chosenObject = null;
		}
		
		if( chosenObject != null )
		{
			//  seta o personagem que está aguardando o objeto
			chosenObject.SendMessage("OnAimedBy", npc);
		}
		
		return chosenObject;
	}
	
	
	private void OnReset()
	{
		SetupLists();
	}
	
	/// <summary>
	/// Only tables, barrels and crates can carry bottles; any idle bottle within 0.9 horizontal
	/// units of such an object receives OnCrashed.
	/// </summary>
	private void CheckBottlesOnTables( SAB2_Object obj )
	{
		if( obj.objectType == SAB2_Object.ObjectTypes.table
			|| obj.objectType == SAB2_Object.ObjectTypes.barrel
			|| obj.objectType == SAB2_Object.ObjectTypes.crate )
		{
			foreach( SAB2_Object bottle in levelBottles )
			{
				if( bottle.objectState == SAB2_Object.ObjectStates.idle )
				{
					Vector3 diffPos = bottle.transform.position - obj.transform.position;
					diffPos.y = 0.0f;
					if( diffPos.magnitude < 0.9f ) 
					{
						//  se essa garrafa está em cima da m esa, derruba ela
						bottle.gameObject.SendMessage("OnCrashed");
					}
				}
			}
		}
	}
	
	private void OnObjectHasBeenGrabbed(SAB2_Object obj)
	{
        if (obj.objectType != SAB2_Object.ObjectTypes.bottle)
		{
			// Bottles are ignored here; for any other object the pathfinding grid is rasterized
			// again before the bottles on top of it are checked.
			obstacleGridComponent.Rasterize();
			CheckBottlesOnTables(obj);
		}
	}
	
	private void SetupLists()
	{
		levelObjects = new List<SAB2_Object>();
		levelBottles = new List<SAB2_Object>();
		foreach (Transform child in transform)
		{
            // Inactive children are left out of both lists. The name test is case-sensitive: a
            // child whose name contains Bottle goes to levelBottles, and every other active child
            // goes to levelObjects.
            if (!child.gameObject.active)
                continue;
            bool isBottle = child.name.Contains("Bottle");
            if (isBottle)
            {
                SAB2_Object obj = child.GetComponent<SAB2_Object>();
                levelBottles.Add(obj);
            }
            else
            {
                SAB2_Object obj = child.GetComponent<SAB2_Object>();
                levelObjects.Add(obj);
            } 
		}
	}
	
	private void OnNotifySplashDamage( Vector3 position )
	{
		// Only ordinary objects are affected, never bottles. Distance here is full 3D, and the
		// reach grows with each object's own Radius: with Radius 0.5, an idle object within 0.7
		// units receives OnCrashed.
		foreach( SAB2_Object obj in levelObjects )
		{
			bool isIdle = obj.objectState == SAB2_Object.ObjectStates.idle;

			if( !isIdle )
				continue;
				
			Vector3 diffPos = obj.transform.position - position;
			float distance = diffPos.magnitude;
			if( distance <= obj.Radius + 0.2f )
			{
				obj.gameObject.SendMessage("OnCrashed");
			}
		}
	}

    public void OnNotifySplashDamageRadial(Vector3 position, float radius)
    {
        // Works like OnNotifySplashDamage, but uses one radius given by the caller for every
        // object instead of each object's Radius plus 0.2.
        foreach (SAB2_Object obj in levelObjects)
        {
            bool isIdle = obj.objectState == SAB2_Object.ObjectStates.idle;

            if (!isIdle)
                continue;

            Vector3 diffPos = obj.transform.position - position;
            float distance = diffPos.magnitude;
            if (distance <= radius)
            {
                obj.gameObject.SendMessage("OnCrashed");
            }
        }
    }

	/// <summary>
	/// Each idle object inside the move's range and within its angle of forcedDirection receives
	/// OnNotifyHit with the movement. The result is true when at least one object was hit. Angle
	/// and distance use the full 3D offset here, unlike the selection queries.
	/// </summary>
	public bool CheckAttack( MovelistManager.Movement movement, Vector3 attackerPos )
	{
		bool hasHit = false;
		foreach( SAB2_Object obj in levelObjects )
		{
			bool isIdle = obj.objectState == SAB2_Object.ObjectStates.idle;

			if( !isIdle )
				continue;
			
			Vector3 diffPos = obj.transform.position - attackerPos;
			float angleDiff = Vector3.Angle( movement.forcedDirection, diffPos );
			float distance = diffPos.magnitude;
			
			if( distance < movement.moveData.range && angleDiff < movement.moveData.angle )
			{
				obj.SendMessage( "OnNotifyHit", movement );
				hasHit = true;
			}
		}
		return hasHit;
	}
	
	private void SetupWallsData()
	{
		wallDatas = new WallData();
		
		GameObject wall_left = GameObject.FindGameObjectWithTag("Wall_left");
		wallDatas.leftX = wall_left.transform.position.x;
		// A wall counts as solid when its object's name contains the lowercase word solid; the
		// bottom wall gets only a position.
		wallDatas.leftSolid = wall_left.name.Contains("solid");
		
		Debug.Log("left wal game manager " + wallDatas.leftX);
		
		GameObject wall_right = GameObject.FindGameObjectWithTag("Wall_right");
		wallDatas.rightX = wall_right.transform.position.x;
		wallDatas.rightSolid = wall_right.name.Contains("solid");
		
		GameObject wall_top = GameObject.FindGameObjectWithTag("Wall_top");
		wallDatas.topZ = wall_top.transform.position.z;
		wallDatas.topSolid = wall_top.name.Contains("solid");
		
		GameObject wall_bottom = GameObject.FindGameObjectWithTag("Wall_bottom");
		wallDatas.bottomZ = wall_bottom.transform.position.z;
	}
	
	
	private void Awake()
	{
		// The lists are built first; the grid and wall lookups that follow need objects with those
		// tags present in the scene.
		SetupLists();
		
		//  pega referencia para o grid de pathfinding
		obstacleGridComponent = GameObject.FindGameObjectWithTag("PathGrid").GetComponent<ObstacleGridComponent>();		
		
		//  pega referencias para as paredes
		SetupWallsData();
	}
	
	private void Start()
	{}
	
	private void Update() 
	{}
}
