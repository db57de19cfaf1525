/*
 * Runs one scrolling block of the level: a grid of cells boxSize wide whose obstacles,
 * collectibles and powerups are spawned from ObjectPool, parented to the block and tracked in
 * cubeObjList. Update moves the block, and once the block has passed below the screen it calls
 * CubeReload. CubeReload recycles every child and has CubeManager move the block on top and fill
 * it again. Powerup types come from a weighted draw that depends on the fuel and heart state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CubeHolder : MonoBehaviour {
	private const int GAME_ENDED_SLOWMO_TIMER = 73;
	public int cubeID;
	public int cubeLevel;
	private Vector2 cubeOrigin;
	/// <summary>
	/// Width of one grid cell, a fifth of screenSize.x; the block reaches five cells to each side
	/// of its position, as AddPrefab and Update assume.
	/// </summary>
	private float boxSize;
	public List<GameObject> cubeObjList;
	private ObjectParameters objParameters;
	private bool cubeActivated;
	private Rigidbody2D cubeBody;
	public bool isCubeActive;
	public bool isCubeInScreen;
	private float currSpeed;
	public Text cubeInfoText;
	void Awake () {
		boxSize = MonoSingleton<GameManager>.instance.screenSize.x*2/10;
		transform.localPosition = new Vector3(transform.localPosition.x+boxSize/2,transform.localPosition.y,transform.localPosition.z);	
		cubeObjList = new List<GameObject>();
		cubeBody = GetComponent<Rigidbody2D>();
		cubeObjList = new List<GameObject>();

		MonoSingleton<CubeManager>.instance.SetNextLevelCubeThreshold();
		MonoSingleton<CubeManager>.instance.SetCubeElements(GetComponent<CubeHolder>());
		SetTestMode();
	}

	public void AddPrefab(int poolID,float minY,float maxY,float minX,float maxX,bool isOppositeEnabled = false) {
		// Random.Range with int arguments excludes its maximum, so the +1 makes the truncated maxY
		// and maxX reachable: minY 2.7 and maxY 4.2 give a row of 2, 3 or 4.
		int minValueY = (int)minY;
		int maxValueY = (int)maxY;
		int minValueX = (int)minX;
		int maxValueX = (int)maxX;

		float y = Random.Range(minValueY,maxValueY+1);
		float x =  Random.Range(minValueX,maxValueX+1);
		AddPrefab (poolID,y,x,isOppositeEnabled);

	}
	public void AddPrefab(int poolID,float y,float x,bool isOppositeEnabled = false) {
		if(ObjectPool.instance.startupPools[poolID] != null) {
			// Lower-left corner of the grid, five cells below and left of the block; with
			// localPosition (0.5, 0) and boxSize 1 it is (-4.5, -5), and cell (3, 2) lands at
			// (-1.5, -3).
			cubeOrigin = new Vector2(transform.localPosition.x-boxSize*5,transform.localPosition.y-boxSize*5);

			Vector2 prefabPos = Vector2.zero;
			// Mirroring truncates column x to an int and maps it through oppositeXPosDic; column
			// 4.5 keeps its place.
			if(isOppositeEnabled && x != 4.5f) {
				prefabPos =  new Vector2(cubeOrigin.x+boxSize*MonoSingleton<CubeManager>.instance.oppositeXPosDic[(int)x],cubeOrigin.y+boxSize*y);
			}
			else {
				prefabPos = new Vector2(cubeOrigin.x+boxSize*x,cubeOrigin.y+boxSize*y);
			}
			if(isOppositeEnabled && MonoSingleton<CubeManager>.instance.oppositeColPrefabDic.ContainsKey(poolID))
				poolID = MonoSingleton<CubeManager>.instance.oppositeColPrefabDic[poolID];
			GameObject tempObj = ObjectPool.instance.startupPools[poolID].prefab.Spawn(prefabPos,ObjectPool.instance.startupPools[poolID].prefab.transform.rotation);
			tempObj.transform.parent = transform;
			cubeObjList.Add(tempObj);
		
            if (tempObj.GetComponent<ObjectParameters>()!= null)
            {
                // The object was just appended, so IndexOf gives its list position, which
                // DetachPrefab relies on.
                tempObj.GetComponent<ObjectParameters>().indexInCubeHolder = cubeObjList.IndexOf(tempObj);
            }

			if(tempObj.GetComponent<Obstacle>()!= null) {
				tempObj.GetComponent<Obstacle>().parentCubeHolder = GetComponent<CubeHolder>();
			}
		}
	}

	public void RemovePrefab(GameObject tempObj) {
        if (tempObj.GetComponent<ObjectParameters>() != null)
            tempObj.GetComponent<ObjectParameters>().Reload();

        if (tempObj.GetComponent<Obstacle>() != null)
            tempObj.GetComponent<Obstacle>().EmptyReload();

        if (tempObj.GetComponent<Collectible>() != null)
            tempObj.GetComponent<Collectible>().EmptyReload();
		
		if(tempObj.GetComponent<Powerup>() != null) 
			tempObj.GetComponent<Powerup>().EmptyReload();

        // Group prefabs hold their items as direct children, so those are reset too; deeper
        // descendants are not visited.
        if (tempObj.tag == GameParameters.PREFAB_COLLECTIBLE)
        {
            foreach (Transform child in tempObj.transform)
            {
                if (child.GetComponent<ObjectParameters>() != null)
                    child.GetComponent<ObjectParameters>().Reload();
                if (child.GetComponent<Collectible>() != null)
                    child.GetComponent<Collectible>().EmptyReload();
            }
        }
		if(tempObj.tag == GameParameters.PREFAB_POWERUP) {
			foreach(Transform child in tempObj.transform) {
				if(child.GetComponent<ObjectParameters>() != null)
					child.GetComponent<ObjectParameters>().Reload();
				if(child.GetComponent<Powerup>() != null)
				  	child.GetComponent<Powerup>().EmptyReload();
			}
		} 

        tempObj.Recycle();
		cubeObjList.Remove(tempObj);

	}
	public void RemoveAll() {
		// Works on a copy because RemovePrefab removes each object from cubeObjList, and changing
		// a list inside a foreach over it throws InvalidOperationException.
		List<GameObject> tempList = new List<GameObject>();
		for(int i=0;i<cubeObjList.Count;i++) {
			tempList.Add(cubeObjList[i]);
		}
		foreach(GameObject temp in tempList) {
			RemovePrefab(temp);
		}

        tempList.Clear();
    }

	/// <summary>
	/// Drops the entry without recycling it and lowers every later stored index by one, so
	/// detaching index 2 of five turns indices 3 and 4 into 2 and 3. Each remaining object must
	/// carry ObjectParameters.
	/// </summary>
	public void DetachPrefab(int index) {
		cubeObjList.RemoveAt(index);
		foreach(GameObject obj in cubeObjList) {
			if(obj.GetComponent<ObjectParameters>().indexInCubeHolder > index) {
				obj.GetComponent<ObjectParameters>().indexInCubeHolder--;
			}
		}
	}

	public void CubeReload() {
        // Emptying first lets the refilled list start again at index 0.
        RemoveAll();
		MonoSingleton<CubeManager>.instance.PositionCubeOnTop(gameObject);
		MonoSingleton<CubeManager>.instance.SetNextLevelCubeThreshold();
		MonoSingleton<CubeManager>.instance.SetCubeElements(GetComponent<CubeHolder>());
		SetTestMode();
	}

	public void ArrangePowerupsAndCollectibles() {
		List<Powerup> powerUpList = new List<Powerup>();
		foreach(GameObject obj in cubeObjList) {
			
				if(obj.GetComponent<Powerup>() != null) {
					powerUpList.Add(obj.GetComponent<Powerup>());
				}
			   if(obj.tag == GameParameters.PREFAB_POWERUP) {
				foreach(Transform child in obj.transform) {
					if(child.GetComponent<Powerup>() != null) {
						powerUpList.Add(child.GetComponent<Powerup>());
					}
				}
			   }
		}
		if(powerUpList.Count >0) {
			foreach(Powerup powerup in powerUpList) {
				powerup.SetPowerup(PowerupProbability());	
			}
			powerUpList.Clear();
		}
	}

	/// <summary>
	/// Weights come from one of four tables keyed on FuelManager.isLow and noHearts, given as
	/// Fuel/Heart/other: both fine 45/7/48, both low 70/15/15, fuel low only 80/7/13, no hearts
	/// only 42/18/40. The other share is split evenly among Bottle, Magnet and Slowmo, since
	/// Random.Range(0,3) yields 0 to 2 and no default is reached.
	/// </summary>
	private Powerup.PowerUpTypes PowerupProbability() {
        // Reseeds from the clock on every call, which also affects every other user of
        // UnityEngine.Random. The generator's own next draw is mixed in, so calls within one clock
        // tick still draw differently.
        Random.seed = (int)System.DateTime.Now.Ticks + Random.Range(int.MinValue, int.MaxValue);

		// A decider exactly on an open boundary, such as 0.52 with fuel and hearts fine, matches
		// no case and reaches the final Fuel return.
		float decider = Random.Range(0f,1f);

		if(!MonoSingleton<FuelManager>.instance.isLow  && !MonoSingleton<GameManager>.instance.GoldUIHolder.noHearts) { 
			if(decider <= 0.45f)
				return Powerup.PowerUpTypes.Fuel;
			else if(decider > 0.45f && decider <0.52f)
				return Powerup.PowerUpTypes.Heart;
			else if(decider > 0.52f) {
				int indexP = Random.Range(0,3);
				switch(indexP) {
				case 0: return Powerup.PowerUpTypes.Bottle;
				case 1: return Powerup.PowerUpTypes.Magnet;
				case 2: return Powerup.PowerUpTypes.Slowmo;
				default : return Powerup.PowerUpTypes.Fuel;
				}
			}
		}
		else if(MonoSingleton<FuelManager>.instance.isLow && MonoSingleton<GameManager>.instance.GoldUIHolder.noHearts) {
			if(decider <= 0.7f) return Powerup.PowerUpTypes.Fuel;
			else if(decider > 0.7f && decider <0.85f) return Powerup.PowerUpTypes.Heart;
			else if(decider > 0.85f) {
				int indexP = Random.Range(0,3);
				switch(indexP) {
				case 0: return Powerup.PowerUpTypes.Bottle;
				case 1: return Powerup.PowerUpTypes.Magnet;
				case 2: return Powerup.PowerUpTypes.Slowmo;
				default : return Powerup.PowerUpTypes.Fuel;
				}
			}
		} else if(MonoSingleton<FuelManager>.instance.isLow && !MonoSingleton<GameManager>.instance.GoldUIHolder.noHearts) {

			if(decider <= 0.8f) return Powerup.PowerUpTypes.Fuel;
			else if(decider > 0.8f && decider <0.87f) return Powerup.PowerUpTypes.Heart;
			else if(decider > 0.87f) {
				int indexP = Random.Range(0,3);
				switch(indexP) {
				case 0: return Powerup.PowerUpTypes.Bottle;
				case 1: return Powerup.PowerUpTypes.Magnet;
				case 2: return Powerup.PowerUpTypes.Slowmo;
				default : return Powerup.PowerUpTypes.Fuel;
				}
			}
		} else if(!MonoSingleton<FuelManager>.instance.isLow && MonoSingleton<GameManager>.instance.GoldUIHolder.noHearts) {
			if(decider <= 0.42f) return Powerup.PowerUpTypes.Fuel;
			else if(decider > 0.42f && decider <0.6f) return Powerup.PowerUpTypes.Heart;
			else if(decider > 0.6f) {
				int indexP = Random.Range(0,3);
				switch(indexP) {
				case 0: return Powerup.PowerUpTypes.Bottle;
				case 1: return Powerup.PowerUpTypes.Magnet;
				case 2: return Powerup.PowerUpTypes.Slowmo;
				default : return Powerup.PowerUpTypes.Fuel;
				}
			}
		}
		return Powerup.PowerUpTypes.Fuel;
	}

	// Update is called once per frame
	void Update () {
		if(isCubeActive) {
			// The lower edge, position.y less five cells plus one unit, is compared with
			// screenSize.y; with boxSize 1 and screenSize.y 5 the block counts as on screen once
			// position.y is below 9.
			if(transform.position.y - boxSize*5 + 1 > MonoSingleton<GameManager>.instance.screenSize.y && isCubeInScreen) {
				isCubeInScreen = false;
			}
			if(transform.position.y - boxSize*5 + 1 < MonoSingleton<GameManager>.instance.screenSize.y && !isCubeInScreen) {
				isCubeInScreen = true;
				// Level 0 blocks are not counted; the flag limits counting to once per entry.
				if(cubeLevel != 0)
					MonoSingleton<CubeManager>.instance.CountThemLevels();
			}
			// Once the upper edge, less one unit, is below -screenSize.y, the block has left the
			// screen and is reused.
			if(transform.position.y +boxSize*5 -1<-MonoSingleton<GameManager>.instance.screenSize.y && isCubeInScreen) {
				isCubeInScreen = false;
				CubeReload();
			}
		}
		if(MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.Game) {
            transform.position = new Vector3(transform.position.x, transform.position.y + MonoSingleton<GameManager>.instance.gameSpeed * GameParameters.SPEED_SCALING * Time.deltaTime, transform.position.z);
        }
		// In Limbo, GameEnded and Continue the block keeps drifting at lastSpeed; in any other
		// non-Game state it stays still.
		if(MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.Limbo ||
		   MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.GameEnded ||
		   MonoSingleton<GameManager>.instance.currGameState == GameManager.GameStates.Continue) {
            transform.position = new Vector3(transform.position.x, transform.position.y + MonoSingleton<GameManager>.instance.lastSpeed * GameParameters.SPEED_SCALING * Time.deltaTime, transform.position.z);
        }
	}

	private void SetTestMode() {
		if(cubeInfoText != null) 
		cubeInfoText.text = "Level: "+MonoSingleton<CubeManager>.instance.nextLevel.ToString()+" Cube Level: "+cubeLevel.ToString()+" ,CubeID: "+cubeID.ToString();
	}
}
