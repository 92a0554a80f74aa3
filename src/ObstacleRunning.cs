using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A group rolling round RunPlane's axis, relative to its parent, by (currentSpeed - speed) *
/// wFactor degrees a second. A sub-mover's speed holds the ground speed at its creation plus its
/// own; it rolls back within its group by its own speed alone, so an animal closes on the cat at
/// currentSpeed - its own speed, whatever the ground's speed does later.
/// </summary>
public class ObstacleRunning : MonoBehaviour
{
	public float speed;
	// Angle, in degrees, of the group's end ahead of the cat.
	public float obstacleLength;
	public bool CanDestroyMe;
	public bool isSub;
	public ObstacleRunning parentRunning;
	public bool isForest;
	public int index;
	public float myLength;
	public Transform lastObj;

	float w;
	// Starts true: a segment already behind when built is pooled by ObstacleMgr itself.
	bool wasBehind = true;

	public void ChangeSpeed()
	{
		w = speed * RunPlane.Me.wFactor;
		// The group already rolls at the current speed.
		if(isSub)
			w -= RunPlane.Me.currentSpeed * RunPlane.Me.wFactor;
	}

	void Update()
	{
		// Checked before rolling, once each time the last piece goes behind and below.
		if(isForest && lastObj) {
			bool behind = lastObj.position.z < -1f && lastObj.position.y < -1f;
			if(behind && !wasBehind) {
				ObstacleMgr.Me.AddIdleForest(this);
			}
			wasBehind = behind;
		}
		float a = ((isSub ? 0f : RunPlane.Me.currentSpeed * RunPlane.Me.wFactor) - w) * Time.deltaTime;
		transform.Rotate(-a, 0f, 0f);
		obstacleLength -= a;
	}

	/// <summary>
	/// Started after one of its obstacles is gone: an empty mover goes and tells its group; a
	/// group goes once none of its movers holds anything.
	/// </summary>
	public IEnumerator DestroyMe()
	{
		// The obstacle is destroyed at the end of its frame.
		yield return null;
		if(!CanDestroyMe)
			yield break;
		for(int i = 0; i < transform.childCount; i++) {
			if(isSub || transform.GetChild(i).childCount > 0)
				yield break;
		}
		Destroy(gameObject);
		if(isSub && parentRunning && parentRunning.gameObject.activeInHierarchy) {
			parentRunning.StartCoroutine(parentRunning.DestroyMe());
		}
	}

	public IEnumerator DestroyMeByStep()
	{
		List<Transform> childs = new List<Transform>();
		for(int i = 0; i < transform.childCount; i++) {
			childs.Add(transform.GetChild(i));
		}
		for(int i = 0; i < childs.Count; i++) {
			if(childs[i]) {
				Destroy(childs[i].gameObject);
			}
			yield return null;
		}
		Destroy(gameObject);
	}
}
