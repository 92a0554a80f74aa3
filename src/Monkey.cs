/*
 * Overrides the sideways check of an Obstacle. The monkey probes the next lane with two rays, and
 * if no obstacle of equal or higher level is there, it hops over in a 0.3-second arc.
 */
using UnityEngine;
using System.Collections;

public class Monkey : Obstacle
{
	private Animator ani;
	
	protected override void CheckObstacle (bool isLeft)
	{
		int coefficient = isLeft ? -1 : 1;
		
		// forward
		// r, c is just for drawing a ray to the center of character instead of leg
		Vector3 c = myTrans.position + myTrans.up * this.col.center.y;
		// The rays start at collider-center height at the front and back of the box, so both ends
		// of the body are probed. Each ray reaches one trackWidth on layer mask 256.
		Vector3 r = myTrans.forward * this.col.size.z * 0.5f;
		Ray r1 = new Ray(c + r, coefficient * myTrans.right);
		Ray r2 = new Ray (c - r, coefficient * myTrans.right);
		
		RaycastHit hit, hit2;
		bool hitA = Physics.Raycast(r1, out hit, RunPlane.Me.trackWidth, 256);
		bool hitB = Physics.Raycast (r2, out hit2, RunPlane.Me.trackWidth, 256);
		
		if (!hitA && !hitB)
		{
			CheckLevel(isLeft);
		}
		else if (hitA && hitB)
		{
			CheckLevel(isLeft, hit, hit2);
		}
		else if (!hitA)
		{
			CheckLevel(isLeft, hit2);
		}
		else
		{
			CheckLevel(isLeft, hit);
		}
	}
	
	private void Awake()
	{
		this.ani = this.transform.GetChild (0).GetComponent<Animator> ();
	}
	
	/// <summary>
	/// Any hit whose Obstacle has a level at or above this one cancels the move. Each hit must come
	/// from a rigidbody carrying an Obstacle.
	/// </summary>
	private void CheckLevel(bool isLeft, params RaycastHit[] hits)
	{
		for (int i = 0; i < hits.Length; i++)
		{
			Rigidbody r = hits[i].rigidbody;
			Obstacle o = r.GetComponent<Obstacle>();
			if (o.level >= this.level)
				return;
		}
		
		this.isTurn = true;
		Vector3 pos1 = myTrans.localPosition;
		if (isLeft)
		{
			runwayIndex--;
			pos1 -= Vector3.right * RunPlane.Me.trackWidth;
		}
		else
		{
			runwayIndex++;
			pos1 += Vector3.right * RunPlane.Me.trackWidth;
		}
		
		this.ani.SetInteger("State", 1);
		
		StartCoroutine(JumpMove(pos1));
	}
	
	private IEnumerator JumpMove(Vector3 pos1)
	{
		float useTime = 0.0f;
		r.material.mainTexture = ResourceMgr.Me.textures[2];
		Vector3 pos2 = myTrans.localPosition;
		
		while (useTime < 0.3f)
		{
			useTime += Time.deltaTime;
			float rate = useTime / 0.3f;
			// rate2 peaks at 1 halfway through, so rate 0.5 lifts by 0.5+5 = 5.5 while the ends
			// lift by 0.5. The final assignment snaps to pos1 with no lift.
			float rate2 = 1 - Mathf.Abs(rate - 0.5f) * 2;
			myTrans.localPosition = Vector3.Lerp (pos2, pos1, rate) + new Vector3(0, 0.5f + rate2*5, 0);
			
			yield return null;
		}
		
		this.ani.SetInteger("State", 0);
		myTrans.localPosition = pos1;
		this.isTurn = false;
	}
}
