/*
 * Spawns obstacle groups and forest scenery along a rotating run plane, each from its own
 * per-frame coroutine started on GameMgr. Placement is angular: every new group object is rotated
 * about x by the accumulated obstacleLength of the previous ObstacleRunning. Generation continues
 * while that length stays below a config threshold. A busy flag lets only one group generate at a
 * time, and GenerateObstacle or GenerateForset clears it after spawning one item per frame. The
 * restart methods stop a loop, hide the old root and tear it down child by child, reset the
 * chaining state and start a fresh loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleMgr
{
	/// <summary>
	/// Lazily created by the Me getter; there is no other construction path.
	/// </summary>
	private static ObstacleMgr me;
	private Transform _obstacle;
	private Transform _forest;

	public bool isCraze;
	public bool isUfo;
	public bool isBomb;
	public int bombStep;
	
	/// <summary>
	/// Per-course pool sizes used by GetRndIndex, indexed 0 easy, 1 normal, 2 hard.
	/// </summary>
	private int[] courseNumList = {ConfigMgr.easyNum,ConfigMgr.normalNum,ConfigMgr.hardNum};
	
	/// <summary>
	/// One shuffled bag of indices per course, drained from the end by GetRndIndex.
	/// </summary>
	private List<List<int>> rndQueue = new List<List<int>>();
	/// <summary>
	/// Keyed by obstacle speed value and rebuilt for every group by CreateSubRunning;
	/// GenerateObstacle looks obstacles up here by their info.speed.
	/// </summary>
	private Dictionary<float,ObstacleRunning> subRunningDic = new Dictionary<float, ObstacleRunning>();
	
	public static ObstacleMgr Me {
		get {
			if(me == null) {
				me = new ObstacleMgr();
			}
			return me;
		}
	}
	
	private float intervalAngle = 0f;
	private ObstacleRunning lastObstacleRunning;
	private Coroutine routine;
	private Coroutine forRoutine;
	private bool isRunning = false;
	
	public void Init()
	{
		// Multiplying a distance by wFactor turns it into a rotation angle about the x axis, the
		// unit every obstacleLength is kept in.
		intervalAngle = ConfigMgr.interval * RunPlane.Me.wFactor;
		forestIntervalAngle = ConfigMgr.forestInterval * RunPlane.Me.wFactor;
		forests = ResourceMgr.Me.forests;
		this.myForests = this.forests;
		crazeForests = ResourceMgr.Me.crazeForests;
		this.ufoForest = ResourceMgr.Me.ufoForests;
		this.bombForests = ResourceMgr.Me.bombForests;
		// StartCoroutine runs each loop up to its first yield at once, so the _Obstacle and
		// _Forest roots exist when Init returns.
		routine = GameMgr.Me.StartCoroutine(CreateObs());
		forRoutine = GameMgr.Me.StartCoroutine(CreateFor());
	}
	
	System.Collections.IEnumerator CreateObs()
	{
		if(!_obstacle) {
			_obstacle = new GameObject("_Obstacle").transform;
		}
		while(true) {
			CreateObstacle();
			yield return null;
		}
	}
	
	System.Collections.IEnumerator CreateFor()
	{
		if(!_forest) {
			_forest = new GameObject("_Forest").transform;
		}
		while(true) {
			CreateForset();
			yield return null;
		}
	}
	
	public void RestartObstacle()
	{
		GameMgr.Me.StopCoroutine(routine);
		
		// Deactivating the root also stops coroutines on its children, so a half-finished
		// GenerateObstacle never clears isRunning; the flag is reset below for that reason.
		_obstacle.gameObject.SetActive(false);
		
		GameMgr.Me.StartCoroutine(DestroyObstacle(_obstacle));
		
		// Nulling the root makes the next CreateObs build a new one, while the old one is
		// destroyed in the background.
		_obstacle = null;
		
		// With no previous group, the next group starts at angle zero and passes the length check
		// at once.
		lastObstacleRunning = null;
		
		isRunning = false;		
		
		routine = GameMgr.Me.StartCoroutine(CreateObs());
	}

	/// <summary>
	/// Children are copied into a list before any destruction starts, then each child's
	/// DestroyMeByStep is awaited in turn, and the root is destroyed last.
	/// </summary>
	System.Collections.IEnumerator DestroyObstacle(Transform trans)
	{
		List<Transform> childs = new List<Transform>();
		int count = trans.childCount;
		for(int i = 0; i < count; i++) {
			childs.Add(trans.GetChild(i));
		}
		for(int i = 0; i < count; i++) {
			ObstacleRunning or = childs[i].GetComponent<ObstacleRunning>();
			yield return GameMgr.Me.StartCoroutine(or.DestroyMeByStep());
		}
		Object.Destroy(trans.gameObject);
	}
	
	/// <summary>
	/// Draws without replacement: an empty bag is refilled with 0..n-1, each inserted at a random
	/// position, then the last entry is popped. With n = 3 the bag might be [2,0,1], giving 1, 0, 2
	/// before a refill. Only one list is added per call, so course must not exceed rndQueue.Count.
	/// </summary>
	public int GetRndIndex(int course)
	{
		if(course >= rndQueue.Count) {
			rndQueue.Add(new List<int>());
		}
		if(rndQueue[course].Count == 0) {
			Debug.Log("Regene rnd course:"+course);
			for(int i = 0; i < courseNumList[course]; i++) {
				rndQueue[course].Insert(Random.Range(0,rndQueue[course].Count + 1), i);
			}
		}
		int count = rndQueue[course].Count;
		int index = rndQueue[course][count - 1];
		rndQueue[course].RemoveAt(count - 1);
		return index;
	}
	
	private void CreateObstacle()
	{
		// A new group is only started when nothing is chained yet or the chain angle is still
		// below ConfigMgr.obstacleLength.
		if(!lastObstacleRunning || lastObstacleRunning.obstacleLength < ConfigMgr.obstacleLength) {
			if(isRunning)
				return;
			isRunning = true;
			List<List<LevelInfo>> levelInfos = null;
			int course = 0;
			int rndIndex = 0;
			// Mode priority is craze, then ufo, then bomb, then the guide, and distance-based
			// difficulty otherwise. Every empty-pool branch clears isRunning so the next frame
			// retries.
			if(isCraze || isUfo) {
				if(isCraze) {
					levelInfos = ResourceMgr.Me.crazeLevelInfos;
				} else {
					levelInfos = ResourceMgr.Me.ufoLevelInfos;
				}
				if(levelInfos.Count == 0) {
					isRunning = false;
					return;
				}
				rndIndex = Random.Range(0,levelInfos.Count);
			}
			else if(isBomb) {
				
				// bombStep rises once per bomb group: 1 picks easy, 2 normal, and 3 or more hard.
				bombStep++;
				switch(bombStep)
				{
				case 1:
					levelInfos = ResourceMgr.Me.easyBombLevelInfos;
					break;
				case 2:
					levelInfos = ResourceMgr.Me.normalBombLevelInfos;
					break;
				default:
					levelInfos = ResourceMgr.Me.hardBombLevelInfos;
					break;
				}
				
				if(levelInfos.Count == 0) {
					isRunning = false;
					return;
				}
				rndIndex = Random.Range(0,levelInfos.Count);
			}
			else if(GuiderMgr.Me.gameObject.activeInHierarchy || PageNewbieGuide.Me) {
				levelInfos = ResourceMgr.Me.guiderLevelInfos;
				if(levelInfos.Count == 0) {
					isRunning = false;
					return;
				}
				// The guide uses fixed entries: 2 for the newbie page, 1 in bomb mode, and 0
				// otherwise.
				if(PageNewbieGuide.Me) {
					rndIndex = 2;
				} else {
					if(CatInfoMgr.Me.isBombMode) {
						rndIndex = 1;
					} else {
						rndIndex = 0;
					}
				}
				// A course of -1 reaches GenerateObstacle's default case, so guide obstacles get p
				// = -1.
				course = -1;
			} else {
				float dis = RunPlane.Me.currentDis;
				if(dis < ConfigMgr.easyNormalDis) {
					levelInfos = ResourceMgr.Me.easyLevelInfos;
					if(levelInfos.Count == 0) {
						isRunning = false;
						return;
					}
					rndIndex = Random.Range(0,levelInfos.Count);
					course = 0;
				}
				else if(dis < ConfigMgr.normalHardDis) {
					levelInfos = ResourceMgr.Me.normalLevelInfos;
					if(levelInfos.Count == 0) {
						isRunning = false;
						return;
					}
					rndIndex = Random.Range(0,levelInfos.Count);
					course = 1;
				}
				else {
					levelInfos = ResourceMgr.Me.hardLevelInfos;
					if(levelInfos.Count == 0) {
						isRunning = false;
						return;
					}
					rndIndex = Random.Range(0,levelInfos.Count);
					course = 2;
				}
			}
			// The group is placed at the plane's position and rotated to where the previous chain
			// ended.
			GameObject go = new GameObject("Obstacle" + rndIndex);
			go.transform.position = RunPlane.Me.transform.position;
			go.transform.parent = _obstacle;
			if(lastObstacleRunning) {
				go.transform.localEulerAngles = new Vector3(lastObstacleRunning.obstacleLength,0f,0f);
			}
			ObstacleRunning or = go.AddComponent<ObstacleRunning>();
			
			or.speed = 0f;
			or.ChangeSpeed();
			// The new group inherits the accumulated angle and becomes lastObstacleRunning before
			// GenerateObstacle runs, because that coroutine extends lastObstacleRunning.
			if(lastObstacleRunning) {
				or.obstacleLength = lastObstacleRunning.obstacleLength;
			}
			lastObstacleRunning = or;
			
			CreateSubRunning(or);
			or.CanDestroyMe = true;

			// The coroutine runs on the group object itself, so it stops when the group is
			// deactivated.
			or.StartCoroutine(GenerateObstacle(or, levelInfos[rndIndex],course));
		}
	}
	
	
	/// <summary>
	/// Creates one child runner for each distinct speed in obstacleInfoDic, with speed op.speed *
	/// 0.01 plus the plane's current speed. For example, 50 at a current speed of 10 gives 10.5.
	/// </summary>
	void CreateSubRunning(ObstacleRunning parent)
	{
		subRunningDic.Clear();
		float speedBonus = RunPlane.Me.currentSpeed;
		foreach(ObstacleInfo op in DBMgr.Me.obstacleInfoDic.Values) {
			if(!subRunningDic.ContainsKey(op.speed)) {
				GameObject go = new GameObject();
				go.transform.parent = parent.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				ObstacleRunning or = go.AddComponent<ObstacleRunning>();
				or.isSub = true;
				or.parentRunning = parent;
				go.name = op.speed + "_Running";
				or.speed = (op.speed*0.01f + speedBonus);
		
				subRunningDic.Add(op.speed,or);
			
				or.ChangeSpeed();
			}
			
		}
	}

	/// <summary>
	/// Instantiates one prefab per frame. Lateral x is xOffset + pos.x * trackWidth, and height is
	/// radius + pos.y + yOffset. The point is then rotated about x by (pos.z + zOffset) * wFactor,
	/// so pos.z 10 with zOffset 0 and wFactor 0.5 lands 5 degrees around the plane.
	/// </summary>
	System.Collections.IEnumerator GenerateObstacle(ObstacleRunning parent, List<LevelInfo> levelInfos, int course)
	{
		for(int i = 0; i < levelInfos.Count; i++) {
			Vector3 pos = levelInfos[i].localPos;
			Transform trans = Object.Instantiate(ResourceMgr.Me.obstacles[levelInfos[i].index].transform);
			trans.parent = parent.transform;
			Vector3 _pos = new Vector3(ConfigMgr.xOffset + pos.x*RunPlane.Me.trackWidth,RunPlane.Me.radius+pos.y+ConfigMgr.yOffset,0f);
			
			float angle = (pos.z+ConfigMgr.zOffset) * RunPlane.Me.wFactor;
			Quaternion q = Quaternion.Euler(angle,0f,0f);
			_pos = q * _pos;
			trans.localPosition = _pos;
			trans.localRotation = q;

			// The last entry's z, without zOffset, is taken as the group's extent and added to the
			// chain angle.
			if(i == levelInfos.Count - 1) {
				angle = pos.z * RunPlane.Me.wFactor;
				lastObstacleRunning.obstacleLength += angle;
			}
			
			trans.gameObject.layer = 8;
			
			Obstacle ob = trans.GetComponent<Obstacle>();
			Rigidbody rig = trans.GetComponent<Rigidbody>();
			// Puts the centre of mass one unit below the pivot.
			rig.centerOfMass = new Vector3(0f,-1f,0f);
			
			string name = ResourceMgr.Me.obstacles[levelInfos[i].index].name;
			// Every prefab name must be a key in obstacleInfoDic, otherwise the dictionary lookup
			// throws.
			ObstacleInfo info = DBMgr.Me.obstacleInfoDic[name];
			// Reparents the obstacle under the sub runner whose speed matches its info.
			trans.parent = subRunningDic[info.speed].transform;
			
			ob.parentRunning = subRunningDic[info.speed];
			ob.level = info.level;
			ob.canTurn = info.canTurn == 1;
			ob.canJumpAnimal = info.canJump == 1;
			ob.type = (ObstacleType)info.type;
			if(ob.type != ObstacleType.Normal) {
				rig.useGravity = false;
			}
			
			// The floor of the lane coordinate is used, so -0.5 becomes -1.
			ob.runwayIndex = Mathf.FloorToInt(pos.x);
			ob._name = name;
			switch(course)
			{
			case 0:
				ob.p = ConfigMgr.easyTurnProbability;
				break;
			case 1:
				ob.p = ConfigMgr.normalTurnProbability;
				break;
			case 2:
				ob.p = ConfigMgr.hardTurnProbability;
				break;
			default:
				ob.p = course;
				break;
			}
			
			yield return null;
		}
		
		// Once every item is placed, the sub runners become destroyable and a fixed gap is added
		// before the next group, then the busy flag is freed.
		foreach(ObstacleRunning or in subRunningDic.Values) {
			or.CanDestroyMe = true;
		}
		
		lastObstacleRunning.obstacleLength += intervalAngle;
		isRunning = false;
	}
	
	/// <summary>
	/// Sets the layer on obj and, depth first, on every descendant.
	/// </summary>
	void SetLayer(GameObject obj, int layer)
	{
		obj.layer = layer;
		int childCount = obj.transform.childCount;
		if(childCount > 0) {
			for(int i = 0; i < childCount; i++)
				SetLayer(obj.transform.GetChild(i).gameObject,layer);
		}
	}
	
	
	//森林生成
	
	private GameObject[] forests;
	private GameObject[] crazeForests;
	private GameObject[] ufoForest;
	private GameObject[] bombForests;
	private GameObject[] myForests;
	public void RestartForest()
	{
		GameMgr.Me.StopCoroutine(forRoutine);
		
		_forest.gameObject.SetActive(false);
		
		GameMgr.Me.StartCoroutine(DestroyObstacle(_forest));
		
		// Parked forests belonged to the old root, so they are forgotten.
		idleForests.Clear();
		
		_forest = null;
		
		lastForestRunning = null;
		
		isForsetRunning = false;
		Vector3 texIndex = Vector3.zero;
		// Special modes pick a random forest and remember the current index in lastForest. The
		// normal branch restores that index once, then resets lastForest to -1.
		if(isCraze) {
			myForests = crazeForests;
			if(myForests.Length == 0) {
				isForsetRunning = false;
				return;
			}
			lastForest = forestIndex;
			forestIndex = Random.Range(0,myForests.Length);
			
			texIndex = ResourceMgr.Me.crazeForestsTexIndex[forestIndex];
		} else if(isBomb) {
			myForests = bombForests;
			if(myForests.Length == 0) {
				isForsetRunning = false;
				return;
			}
			lastForest = forestIndex;
			forestIndex = Random.Range(0,myForests.Length);
			
			texIndex = ResourceMgr.Me.bombForestsTexIndex[forestIndex];
		} else if(isUfo) {
			myForests = ufoForest;
			if(myForests.Length == 0) {
				isForsetRunning = false;
				return;
			}
			lastForest = forestIndex;
			forestIndex = Random.Range(0,myForests.Length);
			
			texIndex = ResourceMgr.Me.ufoForestsTexIndex[forestIndex];
		}else{
			myForests = forests;
			if(lastForest < 0) {
				// Rerolls until the index differs from the current one. With three forests and the
				// current index 1, the result is 0 or 2.
				if(myForests.Length > 1) {
					int outIndex = 0;
					do {
						outIndex = Random.Range(0,myForests.Length);
					}while(outIndex == forestIndex);
					forestIndex = outIndex;
				}else if(myForests.Length == 1){
					forestIndex = 0;
				}else
				{
					// With no forests it returns without restarting CreateFor, so no forest is
					// generated until the next restart.
					isForsetRunning = false;
					return;
				}
			} else {
				forestIndex = lastForest;
				lastForest = -1;
			}
			texIndex = ResourceMgr.Me.forestsTexIndex[forestIndex];
		}
		
		// texIndex.x and texIndex.y choose the ground textures for the two materials, and
		// texIndex.z == 1 enables colour change.
		ResourceMgr.Me.groundMaterial[0].mainTexture = ResourceMgr.Me.groundTexture[(int)texIndex.x];
		ResourceMgr.Me.groundMaterial[1].mainTexture = ResourceMgr.Me.groundTexture[(int)texIndex.y];
		
		RunPlane.Me.canChangeColor = (int)texIndex.z == 1;
		forRoutine = GameMgr.Me.StartCoroutine(CreateFor());
	}
	
	private float forestIntervalAngle = 0f;
	private int forestIndex = 0;
	private int lastForest = -1;
	private ObstacleRunning lastForestRunning;
	private bool isForsetRunning = false;
	/// <summary>
	/// Holds at most one parked forest object per forest index for reuse.
	/// </summary>
	private Dictionary<int,GameObject> idleForests = new Dictionary<int, GameObject>();
	void CreateForset()
	{
		if(!lastForestRunning || lastForestRunning.obstacleLength < ConfigMgr.forsetLength) {
			
			if(isForsetRunning)
				return;
			
			isForsetRunning = true;
		
			// A parked forest is reused by rotating it to the chain end and extending the chain by
			// its own myLength plus the interval. No coroutine is needed, so the flag is freed at
			// once.
			if(idleForests.ContainsKey(forestIndex)) {
				idleForests[forestIndex].transform.localEulerAngles = new Vector3(lastForestRunning.obstacleLength,0f,0f);
				ObstacleRunning or = idleForests[forestIndex].GetComponent<ObstacleRunning>();
				or.obstacleLength = lastForestRunning.obstacleLength;
				or.obstacleLength += or.myLength;
				or.obstacleLength += forestIntervalAngle;
				lastForestRunning = or;
				
				idleForests.Remove(forestIndex);
				isForsetRunning = false;
			} else {
				GameObject go = new GameObject("Forset" + forestIndex);
				go.transform.position = RunPlane.Me.transform.position;
				go.transform.parent = _forest;
				if(lastForestRunning) {
					go.transform.localEulerAngles = new Vector3(lastForestRunning.obstacleLength,0f,0f);
				}
				ObstacleRunning or = go.AddComponent<ObstacleRunning>();
				or.isForest = true;
				or.index = forestIndex;
				or.speed = 0f;
				or.ChangeSpeed();
				if(lastForestRunning) {
					or.obstacleLength = lastForestRunning.obstacleLength;
				}
				lastForestRunning = or;
				or.StartCoroutine(GenerateForset(or,myForests[forestIndex].transform));
			}
		}
	}
	/// <summary>
	/// 森林
	/// </summary>
	System.Collections.IEnumerator GenerateForset(ObstacleRunning parent, Transform forest)
	{
		List<MyTrans> list = new List<MyTrans>();
		AddChild(forest,list,forest);
		yield return null;
		
		list.Sort((MyTrans p1,MyTrans p2)=>{return p1.pos.z.CompareTo(p2.pos.z);});
		
		yield return null;
		
		float libaX = 3f;
		for(int i = 0; i < list.Count; i++) {
			Vector3 pos = list[i].pos;
			Transform trans = Object.Instantiate(list[i].trans);
			trans.parent = parent.transform;
			trans.localScale = list[i].scale;
			
			float myX = 0f;
			if(trans.gameObject.tag == "LiBa") {
				libaX = pos.x;
				// Fence items are pulled half a track width toward the centre from pos.x *
				// trackWidth.
				myX = pos.x > 0f ? pos.x * RunPlane.Me.trackWidth - RunPlane.Me.trackWidth * 0.5f : pos.x * RunPlane.Me.trackWidth + RunPlane.Me.trackWidth * 0.5f;
			} else if(trans.gameObject.tag == "CenterForest"){
				myX = pos.x;
			} else if(pos.x != 0f){
				// Other side items are shifted by |libaX| - 6 toward the centre. With libaX 8,
				// pos.x 10 becomes 8; before any fence item libaX is 3, so 10 becomes 13.
				myX = pos.x > 0f ? pos.x - Mathf.Abs(libaX) + 6f : pos.x + Mathf.Abs(libaX) - 6f;
			}
		
			Vector3 _pos = new Vector3(ConfigMgr.forestX + myX,RunPlane.Me.radius+pos.y,0f);
			
			float angle = (pos.z+ConfigMgr.forestZ) * RunPlane.Me.wFactor;
			Quaternion q = Quaternion.Euler(angle,0f,0f);
			_pos = q * _pos;
			trans.localPosition = _pos;
			trans.localRotation = q;
			// Applies the leaf's original world rotation on top of the placement rotation.
			trans.rotation *= list[i].q;
			
			// The farthest item sets myLength and lastObj. If it lands below -1 in both world y
			// and z, the forest is handed to AddIdleForest right away.
			if(i == list.Count - 1) {
				angle = pos.z * RunPlane.Me.wFactor;
				lastForestRunning.obstacleLength += angle;
				parent.myLength = angle;
				parent.lastObj = trans;
				
				if(trans.position.y < -1f) {
					if(trans.position.z < -1f) {
						AddIdleForest(parent);
					}
				}
			}
			yield return null;
		}
	
		lastForestRunning.obstacleLength += forestIntervalAngle;
		isForsetRunning = false;
	}
	
	/// <summary>
	/// A snapshot of one leaf: the source transform, its position relative to the forest root, its
	/// world rotation and its lossy scale.
	/// </summary>
	class MyTrans
	{
		public Transform trans;
		public Vector3 pos;
		public Quaternion q;
		public Vector3 scale;
	}
	
	/// <summary>
	/// The first forest offered for an index is parked. A later one for the same index is destroyed
	/// step by step, and if it is the parked object itself, it is unparked first.
	/// </summary>
	public void AddIdleForest(ObstacleRunning or)
	{
		if(idleForests.ContainsKey(or.index)) {
			if(or.gameObject == idleForests[or.index]) {
				idleForests.Remove(or.index);
			}
			or.StartCoroutine(or.DestroyMeByStep());
		} else {
			idleForests.Add(or.index,or.gameObject);
		}
	}
	/// <summary>
	/// Only leaves are collected; any node with children is descended into and is never
	/// instantiated itself.
	/// </summary>
	void AddChild(Transform trans, List<MyTrans> list, Transform root)
	{
		int count = trans.childCount;
		for(int i = 0; i < count; i++) {
			if(trans.GetChild(i).childCount > 0) {
				AddChild(trans.GetChild(i),list,root);
			} else {
				MyTrans mt = new MyTrans();
				Transform t = trans.GetChild(i);
				mt.trans = t;
				mt.pos = root.InverseTransformPoint(t.position);
				mt.q = t.rotation;
				mt.scale = t.lossyScale;
				list.Add(mt);
			}
		}
	}
}
