/*
 * Drives one runway object (coin, animal, bomb and the like) each frame: gold spins, objects are
 * destroyed and reported to their ObstacleRunning once they leave a height band, gold flies to the
 * cat under a magnet, and UFO-grabbed objects shrink toward the UFO. For jumpable animals in the
 * cat's lane it shows a pulsing aim marker and registers itself as the cat's jump target and the
 * guider's animal, clearing both when conditions lapse. Trigger zones start a raycast-checked lane
 * change, arm a dropping bomb, or blast it. Collisions knock animals of equal or lower level
 * aside, and FixedUpdate then pushes those back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Obstacle : MonoBehaviour 
{
    public ObstacleType type;
    public int level = 1;
	public int runwayIndex;
	public bool isBack;
	public ObstacleRunning parentRunning;
    /// <summary>
    /// Chance in 0..1 that ChangeLane tries a lane change at all.
    /// </summary>
    public float p = 0.5f;
	public Transform catPos;
    public bool canTurn = true;
    public bool canJumpAnimal;
    /// <summary>
    /// x is set each frame by Update when the cat is lined up and catching is allowed; y becomes 1
    /// on entering a "CanJump" trigger; the marker shows only when both are 1.
    /// </summary>
    public Vector2 canJump = Vector2.zero;
    public string _name = string.Empty;
    public Transform zhunXing;


    /// <summary>
    /// Set to 2 in Start, so ChangeLane keeps runwayIndex within -2..2.
    /// </summary>
    protected int halfRunwayNumber;
	protected Transform myTrans;
    [HideInInspector]
    public Renderer r;
    protected BoxCollider col;
    public bool FlagLive = true;
    /// <summary>
    /// Becomes true once the object has been above y = -1, which arms the y &lt; -20 and y &gt; 30
    /// removal checks.
    /// </summary>
    public bool canDestroy;
    Rigidbody rig;

    public bool FlagMagnetEffected;
    public UfoControl UfoOwner;

    /// <summary>
    /// True while Turn runs; blocks a second Turn and hides the aim marker.
    /// </summary>
    public bool isTurn;
    /// <summary>
    /// Ensures a bomb blasts only once even if several triggers are entered.
    /// </summary>
    bool isBlast;

    void Start()
	{
		myTrans = transform;

        //猫的目标位置
        CatPosStore cps = GetComponent<CatPosStore>();
        if (cps)
        {
            catPos = cps.catPos;
        }

        //準星
        zhunXing = myTrans.Find("ZhunXing");

        //渲染器
        r = myTrans.GetComponentInChildren<Renderer>();

        col = myTrans.GetComponent<BoxCollider>();
        rig = myTrans.GetComponent<Rigidbody>();

        halfRunwayNumber = 2;
	}

    /// <summary>
    /// Refuses the grab if this is the cat's jump target while the cat is mid-jump; otherwise
    /// clears that target. It unparents the object and destroys its rigidbody so physics stops
    /// moving it and the later rig checks fail; Update then pulls it to the UFO.
    /// </summary>
    public void GachaByUfo(UfoControl who)
    {
        if (CatControl.Instance.canJumpObstacle == this)
        {
            if (CatControl.Instance.isJump)
            {
                return;
            }
            else
            {
                CatControl.Instance.canJumpObstacle = null;
            }
        }        
        UfoOwner = who;
        myTrans.SetParent(null);
        Destroy(rig);
    }

    void Update()
    {
        //金币旋转
        if(type == ObstacleType.Gold && _name != "Fish_Jump")
        {
            myTrans.Rotate(0, 5, 0);
        }

        if (!canDestroy)
        {
            if (myTrans.position.y > -1)
            {
                canDestroy = true;
            }
        }

        // Below y = -200 it is always removed; with canDestroy set, also below -20 or above 30.
        if((canDestroy && (myTrans.position.y < -20)) || (myTrans.position.y < -200) || (canDestroy && myTrans.position.y > 30))
        {
            Destroy(gameObject);

            //物件数量减一
            if(parentRunning && parentRunning.gameObject.activeInHierarchy)
            {
                // The coroutine runs on the parent because this object is being destroyed, and
                // Unity cannot start coroutines on an inactive object.
                parentRunning.StartCoroutine(parentRunning.DestroyMe());
            }
        }

        //被磁铁吸
		if(type == ObstacleType.Gold && !CatInfoMgr.Me.IsOver)
		{
            Vector3 v = CatControl.Instance.transform.position;
            // The cat's position is flattened to y = 0, so the coin's height adds to the 3D
            // distance m.
            v.y = 0;
            Vector3 d = myTrans.position - v;
            float m = Vector3.Magnitude(d);
            //10范围
            if (CatInfoMgr.Me.FlagMagnite && !FlagMagnetEffected && FlagLive && m < 10)
            {
                FlagMagnetEffected = true;
            }

            // Once set, the flag stays on, so the pull continues even after the magnet ends.
            if (FlagMagnetEffected && FlagLive)
            {
                myTrans.parent = null;
                // Moves 10% of the remaining distance per frame, e.g. 10 units away moves 1, then
                // 0.9; unparenting stops the runway segment carrying it.
                myTrans.position -= d.normalized * m * 0.1f;
            }
		}
        else if(CatInfoMgr.Me.IsOver && !myTrans.parent && !UfoOwner && rig)
        {
            //掉落
            rig.AddForce(Vector3.up * 10);
        }
		
        //UFO抓取特效
        if(UfoOwner != null && !FlagMagnetEffected)
        {
            Vector3 v = UfoOwner.transform.localPosition;
            Vector3 d = myTrans.position - v;
            float m = Vector3.Magnitude(d);
            // Scale is min(m, 3) / 3 floored at 0.5: m = 6 gives 1, m = 2.4 gives 0.8, m = 1.2
            // gives 0.5.
            float s = m;
            if (s > 3)
            {
                s = 3;
            }
            s /= 3;
            if (s < 0.5f)
            {
                s = 0.5f;
            }
            myTrans.localScale = new Vector3(s, s, s);
            // Same 10% approach as the magnet; the object is destroyed once within 0.1 of the UFO.
            if (m > 0.1f)
            {
                myTrans.position -= d.normalized * m * 0.1f;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        // The rest handles only jumpable animals that still have a marker and have not been
        // knocked back.
        if (type != ObstacleType.Animal)
        {
            return;
        }

        //was solider or dog
        if (!canJumpAnimal)
        {
            return;
        }

        //没有准星
        if(!zhunXing)
        {
            return;
        }

        //已经错了
        if(isBack)
        {
            if (CatControl.Instance.canJumpObstacle == this)
            {
                CatControl.Instance.canJumpObstacle = null;
            }
            return;
        }

        bool isReady;
        if (_name == "Niu")
        {
            //jump高度较高
            isReady = runwayIndex == CatControl.Instance.runwayIndex || runwayIndex + 1 == CatControl.Instance.runwayIndex;
        }
        else
        {
            //jump高度较低
            isReady = runwayIndex == CatControl.Instance.runwayIndex;
        }

        //可以跳
        if(isReady)
        {
            if (PageCatchNum.Me.canCatch || GuiderMgr.Me.gameObject.activeInHierarchy)
            {
                canJump.x = 1;
            }
            else
            {
                canJump.x = 0;
            }
        }
        else
        {
            canJump.x = 0;
        }

        //激活了准星
        if (canJump == Vector2.one && !isTurn)
        {
            if (!zhunXing.gameObject.activeInHierarchy)
            {
                zhunXing.gameObject.SetActive(true);
            }

            //面向摄像机
            zhunXing.forward = Camera.main.transform.forward;
            // Scale pulses between 1 and 2, one full cycle every 0.4 seconds.
            zhunXing.localScale = Vector3.one * (1 + Mathf.PingPong(Time.time * 5, 1));


            //在前面
            if (myTrans.position.z > CatControl.Instance.transform.position.z)
            {
                if(!GuiderMgr.Me.animal)
                {
                    GuiderMgr.Me.animal = this;
                }

                if(!CatControl.Instance.canJumpObstacle)
                {
                    CatControl.Instance.canJumpObstacle = this;
                }
            }
            else
            {
                //清除警告不能躲避了
                if (GuiderMgr.Me.animal == this)
                {
                    GuiderMgr.Me.animal = null;
                }

                if(CatControl.Instance.canJumpObstacle == this)
                {
                    CatControl.Instance.canJumpObstacle = null;
                }
            }
        }
        else
        {
            //清除准星和警告不能躲避
            if (zhunXing.gameObject.activeInHierarchy)
            {
                zhunXing.gameObject.SetActive(false);
            }

            if (GuiderMgr.Me.animal == this)
            {
                GuiderMgr.Me.animal = null;
            }

            if(CatControl.Instance.canJumpObstacle == this)
            {
                CatControl.Instance.canJumpObstacle = null;
            }
        }
    }

    //累计向后力
    void FixedUpdate()
    {
        // Animals marked isBack by AddForce are pushed backward every physics step.
        if(isBack && rig)
        {
            rig.AddForce(-Vector3.forward * 5);
        }
    }

	protected virtual void ChangeLane()
	{
		if(Random.value < p)
		{
			// Range with int bounds excludes the maximum, so side is 0 (left) or 1 (right), each
			// refused at the lane limit.
			int side = Random.Range(0,2);
			switch(side)
			{
			case 0:
				if(runwayIndex > -halfRunwayNumber)
				{
					CheckObstacle(true);
				}
				break;
			case 1:
				if(runwayIndex < halfRunwayNumber)
				{
					CheckObstacle(false);
				}
				break;
			}
		}
	}

    /// <summary>
    /// Casts two sideways rays of one track width, from the front and back faces of the box
    /// collider at its centre height, against layer mask 256; the turn starts only if both are
    /// clear.
    /// </summary>
    protected virtual void CheckObstacle(bool isLeft)
    {
        int dircion = isLeft ? -1 : 1;

        Vector3 c = myTrans.position + myTrans.up * col.center.y; //获取碰撞器的高度
        Vector3 d = myTrans.forward * col.size.z * 0.5f;
        Ray front = new Ray(c + d, dircion * myTrans.right);
        Ray back = new Ray(c - d, dircion * myTrans.right);

        bool isFrontHit = Physics.Raycast(front, RunPlane.Me.trackWidth, 256);
        bool isBackHit = Physics.Raycast(back, RunPlane.Me.trackWidth, 256);

        if (!isFrontHit && !isBackHit)
        {
            StartCoroutine(Turn(ConfigMgr.obstacleTurnTime, isLeft, 1));
        }
    }

    /// <summary>
    /// runwayIndex changes at once so lane checks see the target lane during the move. Position
    /// lerps linearly over the whole time while yaw turns at 90/time degrees per second for the
    /// first half and back for the second, e.g. time 0.4 gives 225°/s and a 45° peak; the end state
    /// is snapped to absorb frame overshoot.
    /// </summary>
    protected IEnumerator Turn(float time, bool isLeft, int num)
    {
        if(isTurn)
            yield break;

        isTurn = true;

        #region 切换动物的材质
        // Named animals get a replacement texture from ResourceMgr at the index for their name.
        switch (_name)
        {
            case "Dog":
                r.material.mainTexture = ResourceMgr.Me.textures[0];
                break;
            case "YangTuo":
                r.material.mainTexture = ResourceMgr.Me.textures[1];
                break;
            case "Monkey":
                r.material.mainTexture = ResourceMgr.Me.textures[2];
                break;
            case "Pig":
                r.material.mainTexture = ResourceMgr.Me.textures[3];
                break;
            case "Tiger":
                r.material.mainTexture = ResourceMgr.Me.textures[4];
                break;
        }
        #endregion
        Vector3 pos2 = myTrans.localPosition;
        Quaternion q2 = myTrans.localRotation;

        float speed = 90 / time;
        Vector3 pos1;
        if (isLeft)
        {
            runwayIndex -= num;
            pos1 = pos2 - Vector3.right * RunPlane.Me.trackWidth * num;
        }
        else
        {
            runwayIndex += num;
            speed = -speed;
            pos1 = pos2 + Vector3.right * RunPlane.Me.trackWidth * num;
        }
        

        float halfTime = time * 0.5f;
        float useTime = 0;
        while (true)
        {
            useTime += Time.deltaTime;

            if(useTime < halfTime)
            {
                myTrans.Rotate(0, speed * Time.deltaTime, 0);
                myTrans.localPosition = Vector3.Lerp(pos2, pos1, useTime / time);
            }
            else
            {
                if(useTime > time)
                {
                    break;
                }
                myTrans.Rotate(0, -speed * Time.deltaTime, 0);
                myTrans.localPosition = Vector3.Lerp(pos2, pos1, useTime / time);
            }

            yield return null;
        }

        myTrans.localRotation = q2;
        myTrans.localPosition = pos1;

        isTurn = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "ChangeLane")
        {
            if(canTurn)
            {
                ChangeLane();
            }
        }
        else if(other.tag == "CanJump")
        {
            canJump.y = 1;
        }
        else if(other.tag == "CanDrop")
        {
            // A dropping bomb becomes visible: gravity on, all child renderers and its projector
            // enabled.
            if (_name == "ZhaDan")
            {
                rig.useGravity = true;
                Renderer[] rs = GetComponentsInChildren<Renderer>();
                for (int i = 0; i < rs.Length; i++)
                {
                    rs[i].enabled = true;
                }
                GetComponentInChildren<Projector>().enabled = true;
                SoundMgr.Me.PlayBombDown();
            }
        }
        else if (_name == "ZhaDan" && !isBlast)
        {
            isBlast = true;
            rig.isKinematic = true;
            Destroy(gameObject, 0.5f);
            AddForce(other.attachedRigidbody);

            GameObject temp = Instantiate(ResourceMgr.Me.efx[1]);
            temp.transform.SetParent(myTrans, false);

            SoundMgr.Me.PlayBombBlast();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Contact with the player is left out of the knock-back.
        if(collision.gameObject.tag != "Player")
        {
            AddForce(collision.rigidbody);
        }
    }

    /// <summary>
    /// Knocks aside only animals whose level is at most this object's. They go left or right by x
    /// offset beyond ±0.5, else at random, with impulse (±5, 10, 0). They are then marked isBack
    /// and their collider disabled, which drops their marker and target claims and hands them to
    /// FixedUpdate's push.
    /// </summary>
    void AddForce(Rigidbody rigb)
    {
        if (!rigb)
        {
            return;
        }

        Obstacle o = rigb.GetComponent<Obstacle>();
        if (!o || o.type != ObstacleType.Animal)
        {
            return;
        }

        if (o.level <= level)
        {
            if (o.transform.position.x < myTrans.position.x - 0.5f)
            {
                rigb.AddForce(new Vector3(-1, 2, 0) * 5, ForceMode.Impulse);
            }
            else if (o.transform.position.x > myTrans.position.x + 0.5f)
            {
                rigb.AddForce(new Vector3(1, 2, 0) * 5, ForceMode.Impulse);
            }
            else if (Random.value < 0.5f)
            {
                rigb.AddForce(new Vector3(-1, 2, 0) * 5, ForceMode.Impulse);
            }
            else
            {
                rigb.AddForce(new Vector3(1, 2, 0) * 5, ForceMode.Impulse);
            }

            o.isBack = true;
            o.GetComponent<Collider>().enabled = false;
        }
    }
}
