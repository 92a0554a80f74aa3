/*
 * Controls a runner that moves between five lanes (runwayIndex -2..2) and can leap onto animal
 * obstacles to ride them. Update reads input in one of two ways: taps in clickMode, or touch
 * swipes that MoveJudge sorts by direction. Both lead to the Turn or Jump coroutines, and the
 * isTurn and isJump flags let only one of these motions run at a time. Jump puts the body under
 * the caught animal's seat; Reset, RemoveAnimal and CatTumble undo that state. Start must run
 * first, because it caches the transform, child body, rigidbody and collider that every other
 * method uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CatControl : MonoBehaviour {
	/// <summary>
	/// Assigned in Start, so Instance returns null until then.
	/// </summary>
	private static CatControl me;

	public static CatControl Instance{
		get{
			return me;
		}
	}

	/// <summary>
	/// Replaced in Start with half the screen width; in clickMode a tap left of it moves one lane
	/// left.
	/// </summary>
	private float halfScreen=540;

	public AnimationCurve jumpCurve;
	public AnimationCurve flyCurve;

	public Transform camAniTrans;

	/// <summary>
	/// Indexed by the number StartJump parses, and each prefab's name is the key into
	/// DBMgr.obstacleInfoDic.
	/// </summary>
	public Transform[] animals;

	private Transform myTrans;
	private Transform myBody;
	private Rigidbody rig;

	/// <summary>
	/// Lane offset from the centre lane, where negative is left; multiplied by RunPlane.trackWidth
	/// to get a lane position.
	/// </summary>
	public int runwayIndex=0;
	private int halfRunwayNumber;
	private BoxCollider col;

	/// <summary>
	/// Centre-lane pose captured in Start; lane positions are built as defaultPos plus runwayIndex
	/// times trackWidth to the right.
	/// </summary>
	private Vector3 defaultPos=Vector3.zero;
	private Quaternion defaultRot=Quaternion.identity;

	/// <summary>
	/// The animal being ridden, or null when on foot; Turn leans using its axes when it is set.
	/// </summary>
	public GameObject animal;

	public Animator animator;

	public SkinnedMeshRenderer[] skinnedRenderers;

	[HideInInspector]
	public bool clickMode;
	
	private Vector2 startPos;
	private Vector2 endPos;

	[HideInInspector]
	public Obstacle canJumpObstacle;

	public GameObject Rocket;

	[HideInInspector]
	public bool isJump=false;
	/// <summary>
	/// True while CamAni loops; setting it false ends that loop.
	/// </summary>
	bool isAni=false;
	[HideInInspector]
	public bool isTurn=false;

	void Start(){
		me=this;

		myTrans=transform;
		myBody=myTrans.GetChild (0);
		rig=GetComponent<Rigidbody>();
		col=GetComponent<BoxCollider> ();

		halfScreen=Screen.width*.5f;
		halfRunwayNumber=2;

		defaultPos=myTrans.position;
		defaultRot=myTrans.rotation;
		Input.multiTouchEnabled=false;

	}

	/// <summary>
	/// Stored as 1 or 0 under "ClickMode".
	/// </summary>
	public void SaveClickMode(bool mode){
		clickMode=mode;
		int num=clickMode?1:0;
		PlayerPrefs.SetInt("ClickMode",num);
	}

	void Update () {
		if(Time.timeScale==0)
			return;

		if(CatInfoMgr.Me.IsOver)
			return;
		if(EventSystem.current.IsPointerOverGameObject())
			return;
		if(clickMode){
			if(Input.GetMouseButtonDown(0)){
				PointerEventData pointerData = new PointerEventData(EventSystem.current){
					position = Input.mousePosition
				};
				List<RaycastResult> results = new List<RaycastResult>();
				EventSystem.current.RaycastAll(pointerData, results);
				// A tap that lands on any Button is left to the UI, so pressing a button never
				// also steers.
				for(int i=0;i<results.Count;i++){
					if(results[i].gameObject.GetComponent<Button>()){
						return;
					}
				}

				// IsJump returns true when the tap was consumed (a jump started, a motion is in
				// progress, or the add-catch page opened), so a lane change happens only when it
				// returns false.
				if(!IsJump(Input.mousePosition)){
					if(Input.mousePosition.x<halfScreen){
						if(runwayIndex>-halfRunwayNumber){
							StartCoroutine (Turn (.2f,true));
						}
					}else{
						if(runwayIndex<halfRunwayNumber){
							StartCoroutine (Turn (.2f,false));
						}
					}
				}

			}
			
		}else{
			if(isTurn||isJump){
				return;
			}
			// Only the first touch counts; Began records the start point and each Moved phase
			// measures the drag from it.
			if(Input.touchCount>0){
				
				var touch=Input.GetTouch(0);
				if(touch.phase==TouchPhase.Began){
					startPos=touch.position;
				}
				if(touch.phase==TouchPhase.Moved){
					endPos=touch.position;
					Vector2 change=endPos-startPos;
					MoveJudge(change);
				}
			}
		}
	}
	
	void MoveJudge(Vector2 change){
		// The threshold is 20 pixels squared. For example, a drag of (-20,0) gives 400, which is
		// ignored, while (-30,5) gives 925, which counts as horizontal and turns left. Resetting
		// startPos lets a long drag trigger another move after 20 more pixels.
		if(change.sqrMagnitude>400){
			startPos=endPos;
			if(Mathf.Abs(change.x)>Mathf.Abs(change.y)){
				if(change.x<0)
				{ 
					
					if(runwayIndex>-halfRunwayNumber){
						StartCoroutine (Turn (.2f,true));
					}
				}else 
				{
					if(runwayIndex<halfRunwayNumber){
						StartCoroutine (Turn (.2f,false));
					}
				}
			}else{
				// An upward swipe tries a jump; a downward swipe falls back to a lane change
				// chosen by the sign of x.
				if(change.y>0){
					if(canJumpObstacle){
						if(CatInfoMgr.Me.CatchNum<=0){
							if(Time.timeScale==0)
								return;
							// The timeScale check stops the add-catch page being opened a second
							// time while the game is already paused.
							Time.timeScale=0;
							PageInGame.Me.itemRoot.gameObject.SetActive(false);
							UiMgr.Me.ShowPage(PageTypes.AddCatch,PageShiftType.AddExclusive);
						}else{
							IsJump(canJumpObstacle.GetComponent<Rigidbody>());
						}

					}
				}else {
					if(change.x<0)
					{ 
						if(runwayIndex>-halfRunwayNumber){
							StartCoroutine (Turn (.2f,true));
						}
					}else 
					{
						if(runwayIndex<halfRunwayNumber){
							StartCoroutine (Turn (.2f,false));
						}
					}
				}

			}
		}
	}

	/// <summary>
	/// Refuses while turning, jumping, flying, or while the target is turning; canJumpObstacle is
	/// dereferenced, so it must be set before this is called.
	/// </summary>
	public void IsJump(Rigidbody _rig){
		if(isJump||isTurn||(canJumpObstacle.isTurn))
			return;
		if(CatInfoMgr.Me.flagFly)
			return;
		StartCoroutine (Jump(_rig));
	}

	/// <summary>
	/// Casts up to 100 units against layer mask 1&lt;&lt;8. Only an Animal obstacle with
	/// canJumpAnimal set, canJump equal to Vector2.one and not turning is jumped at; an animal that
	/// is turning falls through and returns false.
	/// </summary>
	bool IsJump(Vector3 pos){
		if(isJump||isTurn){
			return true;
		}
		if(CatInfoMgr.Me.flagFly)
			return false;
		Ray ray=Camera.main.ScreenPointToRay(pos);
		RaycastHit hit;
		if(Physics.Raycast(ray,out hit,100,1<<8)){
			Obstacle ob=hit.transform.gameObject.GetComponent<Obstacle>();
			if(!ob.canJumpAnimal){
				return false;
			}
			if(ob.type==ObstacleType.Animal){
				if(ob.canJump==Vector2.one){
					if(!ob.isTurn){
						if(CatInfoMgr.Me.CatchNum<=0){
							if(Time.timeScale==0)
								return true;
							Time.timeScale=0;
							PageInGame.Me.itemRoot.gameObject.SetActive(false);
							UiMgr.Me.ShowPage(PageTypes.AddCatch,PageShiftType.AddExclusive);
						}else{
							StartCoroutine(Jump (hit.rigidbody));
						}
						return true;
					}
				}else{
					return false;
				}
			}else{
				return false;
			}
		}
		return false;
	}

	IEnumerator Jump(Rigidbody _rig){
		isJump=true;
		animator.SetInteger("state",1);
		// Catches are spent and the cooldown started only outside both tutorials.
		if(!GuiderMgr.Me.gameObject.activeInHierarchy
		   &&!PageNewbieGuide.Me){
			PageCatchNum.Me.WaitCD();
			CatInfoMgr.Me.CatchNum--;
		}

		// The collider is disabled so the flight does not register hits; the switch counts the
		// catch for missions by animal name, and unknown names are not counted.
		col.enabled=false;
		Obstacle ob=_rig.GetComponent<Obstacle>();
		switch(ob._name){
		case "Dog":
			MissionMgr.Me.catchCt[MissionMgr.AnimalDog]++;
			break; 
		case "YangTuo":
			MissionMgr.Me.catchCt[MissionMgr.AnimalAlpaca]++;
			break;
		case "Monkey":
			MissionMgr.Me.catchCt[MissionMgr.AnimalMonkey]++;
			break;
		case"Pig":
			MissionMgr.Me.catchCt[MissionMgr.AnimalPig]++;
			break;
		case "Niu":
			MissionMgr.Me.catchCt[MissionMgr.AnimalBull]++;
			break;
		case "Tiger":
			MissionMgr.Me.catchCt[MissionMgr.AnimalTiger]++;
			break;
		case "Panda":
			MissionMgr.Me.catchCt[MissionMgr.AnimalPanda]++;
			break;
		case"HouSaiLei":
			MissionMgr.Me.catchCt[MissionMgr.AnimalMonkeyGranade]++;
			break;
		case "DiShu":
			MissionMgr.Me.catchCt[MissionMgr.AnimalMouse]++;
			break;
		case"Rabbit":
			MissionMgr.Me.catchCt[MissionMgr.AnimalRabbit]++;
			break;
		case "Hippo":
			MissionMgr.Me.catchCt[MissionMgr.AnimalHippo]++;
			break;
		}

		// The body is returned to the cat before the old animal is destroyed, because it sits
		// under that animal's seat and would be destroyed with it.
		if(animal){
			myBody.parent=myTrans;
			myBody.localPosition=Vector3.zero;
			myBody.localRotation=Quaternion.identity;
			Destroy(animal);
		}
		// The animal's own coroutines and Rigidbody are removed so only the cat moves it from now
		// on.
		ob.StopAllCoroutines();
		animal=ob.gameObject;
		animal.layer=10;
		Destroy(_rig);

		ObstacleInfo _obstacleInfo=DBMgr.Me.obstacleInfoDic[ob._name];
		// _v is the speed difference scaled by wFactor, and _angle is measured between the two
		// positions in RunPlane's local space. Flight time is angle divided by _v, clamped to 0..2
		// s, and 720/useTime gives two full flips. For example, angle 10 and _v 20 give 0.5 s at
		// 1440 degrees per second; a zero angle skips the loop.
		float _v=Mathf.Abs((_obstacleInfo.speed*0.01f-RunPlane.Me.currentSpeed)*RunPlane.Me.wFactor);
		float _angle=Vector3.Angle(RunPlane.Me.transform.InverseTransformPoint(myTrans.position),RunPlane.Me.transform.InverseTransformPoint(ob.transform.position));

		float myTime=0;
		float useTime=Mathf.Clamp(_angle/_v,0,2);
		float speed=720f/useTime;

		// Raises the pivot to the collider centre and shifts the body down by the same amount, so
		// the flip spins around the body's middle without a visible jump.
		Vector3 offset=col.center;
		myTrans.position+=myTrans.up*offset.y;
		myBody.localPosition-=offset;
		Vector3 v3=myTrans.position;

		// The camera pulls back during the flight; afterwards it returns to the saved values if
		// speed lines are playing, or otherwise to fixed tutorial or normal settings.
		float lastAngle=GameMgr.Me.cam.angleY;
		float lastDis=GameMgr.Me.cam.distance;
		GameMgr.Me.cam.angleY=-40;
		GameMgr.Me.cam.distance=7;

		while (myTime<useTime) {
			myTime+=Time.deltaTime;
			myTrans.Rotate(speed*Time.deltaTime,0,0);
			float rate=myTime/useTime;
			// Moves straight toward the seat while jumpCurve adds height scaled by 2.5.
			myTrans.position=Vector3.Lerp(v3,ob.catPos.position,rate)+new Vector3(0,jumpCurve.Evaluate(rate)*2.5f,0);
		
			yield return null;
		}
		myBody.localPosition=Vector3.zero;
		if(GameMgr.Me.cam.spdLine.isPlaying){
			GameMgr.Me.cam.angleY=lastAngle;
			GameMgr.Me.cam.distance=lastDis;
		}else{
			if(GuiderMgr.Me.gameObject.activeInHierarchy){
				GameMgr.Me.cam.angleY=-30;
			}else{
				GameMgr.Me.cam.angleY=-15;
			}
			GameMgr.Me.cam.distance=2.7f;
		}
		
		// Snaps the animal into the cat's current lane facing 180 degrees about Y, then makes it a
		// child of the cat, so lane changes in Turn carry the animal and rider together.
		Vector3 pos=defaultPos+runwayIndex*RunPlane.Me.trackWidth*Vector3.right;
		ob.transform.position=pos;
		ob.transform.rotation=defaultRot;
		ob.transform.Rotate(0,180,0);
		myTrans.position=ob.catPos.position;
		myTrans.rotation=ob.catPos.rotation;
		ob.transform.parent=myTrans;
		myBody.parent=ob.catPos;
		if(ob.parentRunning&&ob.parentRunning.gameObject.activeInHierarchy){
			ob.parentRunning.StartCoroutine(ob.parentRunning.DestroyMe());
		}

		// Health restarts from the caught animal's collision count.
		CatInfoMgr.Me.collisionNum=_obstacleInfo.collisionNum;
		CatInfoMgr.Me.collisionNumSum=CatInfoMgr.Me.collisionNum;

		SoundMgr.Me.PlayCatchAnimal(ob._name);


		CatInfoMgr.Me.level=ob.level;
		
		// The Obstacle component is destroyed only after its name, level and data have been read.
		Destroy(ob.zhunXing.gameObject);
		Destroy(ob);

		//相机的晃动动画
		StartCoroutine(CamAni());
	
		// During a tutorial the catch advances the guide; otherwise the health bar is refreshed.
		if(GuiderMgr.Me.gameObject.activeInHierarchy){
			GuiderMgr.Me.Next();
		}else if(PageNewbieGuide.Me){
			PageNewbieGuide.Me.stepCatchAnimal=true;
		}else{
			PageInGame.Me.SetBlood(CatInfoMgr.Me.collisionNum,CatInfoMgr.Me.collisionNumSum);
		}
		isJump=false;
	}

	/// <summary>
	/// Spins the body through one backflip in 1 s around a temporary pivot at the collider centre,
	/// lifting it up to 4 units by jumpCurve. It stops early if the pivot has been destroyed.
	/// </summary>
	public IEnumerator TransitionCatAni(){
		Transform obj=new GameObject().transform;
		obj.SetParent(myBody.parent,false);
		obj.localPosition+=col.center;
		myBody.parent=obj;
		float myTime=0;
		float useTime=1f;
		float speed=360f/useTime;
		while(myTime<useTime){
			if(!obj)
				yield break;
			myTime+=Time.deltaTime;
			obj.Rotate(speed*Time.deltaTime,0,0);
			float rate=myTime/useTime;
			obj.localPosition=new Vector3(0,jumpCurve.Evaluate(rate)*4,0)+col.center;
			yield return null;
		}
		myBody.parent=obj.parent;
		myBody.localPosition=Vector3.zero;
		myBody.localRotation=Quaternion.identity;
		Destroy(obj.gameObject);
	}

	/// <summary>
	/// Reads OwnedAnimals as fields split by '|'; the second field is an index into animals, and
	/// empty or "0" means no animal. For example, "x|3" spawns animals[3] and sets the level to 4.
	/// </summary>
	void StartJump(){
		if(GuiderMgr.Me.gameObject.activeInHierarchy)
			return;
		string _data=CatInfoMgr.Me.OwnedAnimals;
		if(_data==string.Empty){
			return;
		}
		string[] temp=_data.Split('|');
		_data=temp[1];
		if(_data==string.Empty||_data=="0")
			return;
		int type=int.Parse(_data);
		Transform obj=Instantiate(animals[type]);
		animal=obj.gameObject;
		animal.layer=10;
		Destroy(obj.GetComponent<Obstacle>());
		Destroy(obj.GetComponent<Rigidbody>());
		obj.position=defaultPos;
		obj.rotation=defaultRot;
		obj.Rotate(0,180,0);
		Transform stP=obj.GetComponent<CatPosStore>().catPos;
		myTrans.position=stP.position;
		myTrans.rotation=stP.rotation;

		obj.parent=myTrans;
		myBody.parent=stP;
		col.enabled=false;

		// The lookup uses the prefab's name, not the name of the spawned clone.
		CatInfoMgr.Me.collisionNum=DBMgr.Me.obstacleInfoDic[animals[type].name].collisionNum;
		CatInfoMgr.Me.collisionNumSum=CatInfoMgr.Me.collisionNum;
		PageInGame.Me.SetBlood(CatInfoMgr.Me.collisionNum,CatInfoMgr.Me.collisionNumSum);

		CatInfoMgr.Me.level=type+1;
		//相机的晃动动画
		StartCoroutine(CamAni());

	}

	/// <summary>
	/// Bobs camAniTrans between 0 and 1 unit up with a period of 2/3 s until isAni is cleared; the
	/// guard prevents two loops from running at once.
	/// </summary>
	IEnumerator CamAni(){
		if(isAni)
			yield break;
		isAni=true;
		while(isAni){
			camAniTrans.localPosition=Vector3.Lerp(Vector3.zero,Vector3.up,Mathf.PingPong(Time.time*3,1));
			yield return null;
		}
		camAniTrans.localPosition=Vector3.zero;
	}

	//移动回调
	public void Turn(bool isLeft){
		// Unlike the input paths, this does not check the lane bounds, so callers must keep
		// runwayIndex within -2..2.
		StartCoroutine(Turn(.2f,isLeft));
	}

	/// <summary>
	/// runwayIndex changes at the start of the motion. Rotation leans halfway toward the side and
	/// back, while position moves linearly over the whole time. With time .2, at 0.05 s the lean is
	/// half of q1 and the position is 25% of the way across. The pose is snapped to its final value
	/// at the end.
	/// </summary>
	IEnumerator Turn(float time,bool isLeft){
		if(isTurn||isJump)
			yield break;
		isTurn=true;
		Vector3 pos2=myTrans.localPosition;
		Quaternion q2=myTrans.localRotation;

		Quaternion q1;
		Vector3 pos1;
		if(isLeft){
			runwayIndex--;

			Transform t=myTrans;
			if(animal){
				t=animal.transform;
			}
			// The lean is computed from the ridden animal's axes when there is one.
			q1=Quaternion.FromToRotation(t.forward,Vector3.Slerp(t.forward,-t.right,0.5f))*q2;
			pos1=pos2-Vector3.right*RunPlane.Me.trackWidth;
		}else{
			runwayIndex++;
			Transform t=myTrans;
			if(animal){
				t=animal.transform;
			}
			q1=Quaternion.FromToRotation(t.forward,Vector3.Slerp(t.forward,t.right,0.5f))*q2;
			pos1=pos2+Vector3.right*RunPlane.Me.trackWidth;
		}
		float halfTime=time*0.5f;
		float useTime=0;
		while(true){
			useTime+=Time.deltaTime;
			if(useTime<halfTime){
				myTrans.localRotation=Quaternion.Slerp(q2,q1,useTime/halfTime);
				myTrans.localPosition=Vector3.Lerp(pos2,pos1,useTime/time);
			}else if(useTime<=time){
				myTrans.localRotation=Quaternion.Slerp(q1,q2,(useTime-halfTime)/halfTime);
				myTrans.localPosition=Vector3.Lerp(pos2,pos1,useTime/time);
			}else{
				break;
			}
			yield return null;
		}
		myTrans.localRotation=q2;
		myTrans.localPosition=pos1;
		if(GuiderMgr.Me.gameObject.activeInHierarchy){
			GuiderMgr.Me.Next();
		}
		if(PageNewbieGuide.Me){
			PageNewbieGuide.Me.Next();
		}
		isTurn=false;
	}

	public void CatTumble(){
		// Stopping all coroutines also ends CamAni, so isAni must be cleared and the camera put
		// back here, or the shake could never restart and the camera would stay offset.
		StopAllCoroutines();
		// Clearing the flags keeps RemoveAnimal from waiting on motions that were stopped.
		isTurn=false;
		isJump=false;
		isAni=false;
		camAniTrans.localPosition=Vector3.zero;
		if(animal)
			animal.layer=9;
		// The cat becomes a free physics body on layer 9. The random impulse is applied off-centre
		// so the cat spins, with x in -5..5 and equal y and z in 2.5..7.5.
		myTrans.gameObject.layer=9;
		rig.useGravity=true;
		rig.isKinematic=false;
		Vector3 pos=myTrans.position+Random.onUnitSphere;
		float x=Random.Range(-1f,1f);
		float y=Random.Range(.5f,1.5f);
		Vector3 jiao=new Vector3(x,y,y)*5;
		rig.AddForceAtPosition(jiao,pos,ForceMode.Impulse);
		StartCoroutine(Tumble());
	}

	IEnumerator Tumble(){
		// Game over follows one scaled second after the tumble.
		yield return new WaitForSeconds(1);
		GameMgr.Me.GameOver();
	}

	/// <summary>
	/// Stops every coroutine first, then restores the on-foot pose in the centre lane; StartJump at
	/// the end may remount the owned animal.
	/// </summary>
	public void Reset(){
		SoundMgr.Me.PlayCatYell();
		Rocket.SetActive(false);
		StopAllCoroutines();
		GameMgr.Me.cam.spdLine.Stop();
		isTurn=false;
		isJump=false;
		canJumpObstacle=null;
		if(animal){
			myBody.parent=myTrans;
			myBody.localPosition=Vector3.zero;
			myBody.localRotation=Quaternion.identity;
			Destroy(animal);
		}
		animator.SetInteger("state",0);
		col.enabled=true;
		CatInfoMgr.Me.level=1;
		isAni=false;
		camAniTrans.localPosition=Vector3.zero;
		myTrans.gameObject.layer=10;
		rig.useGravity=false;
		rig.isKinematic=true;
		myBody.localPosition=Vector3.zero;
		myTrans.position=defaultPos;
		myTrans.rotation=defaultRot;
		runwayIndex=0;
		StartJump();
	}

	public IEnumerator RemoveAnimal(){
		// Waits for any turn or jump to finish so it does not tear down a motion in progress.
		while(isTurn||isJump){
			yield return null;
		}
		
		myBody.parent=myTrans;
		myBody.localPosition=Vector3.zero;
		myBody.localRotation=Quaternion.identity;
		myTrans.position=defaultPos+runwayIndex*RunPlane.Me.trackWidth*Vector3.right;
		myTrans.rotation=defaultRot;
		Destroy(animal);
		animal=null;
		animator.SetInteger("state",0);
		col.enabled=true;
		CatInfoMgr.Me.level=1;
		// Clearing isAni ends CamAni and its bobbing.
		isAni=false;
	}

	void OnTriggerEnter(Collider other){
		// Lane, jump and drop marker triggers are ignored; any other trigger is treated as an
		// obstacle through its attached Rigidbody.
		if(other.tag=="ChangeLane"||other.tag=="CanJump"||other.tag=="CanDrop"){
			return;

		}
		Obstacle ob=other.attachedRigidbody.GetComponent<Obstacle>();
		CatInfoMgr.Me.CollisionObstacle(ob);
	}

	void OnCollisionEnter(Collision collision){
		// Collisions are reported only for bodies that have a Rigidbody.
		if(collision.rigidbody){
			Obstacle ob=collision.rigidbody.GetComponent<Obstacle>();
			CatInfoMgr.Me.CollisionObstacle(ob);
		}
	}

}
