/*
 * With chance p on each ChangeLane call, fires the ShuaiDao animator trigger and reparents the
 * hippo under a transform named 0_Running.
 */
using UnityEngine;

public class Hippo : Obstacle
{
	protected override void ChangeLane()
	{
		if (UnityEngine.Random.value < p)
		{
			Animator animator = GetComponentInChildren<Animator>();
			animator.SetTrigger("ShuaiDao");

			Transform t = parentRunning.parentRunning.transform.Find ("0_Running");
			if (null == t)
			{
				// Fallback search: the first other child of the scene root that holds a 0_Running
				// child wins. If none does, the parent stays unchanged.
				Transform root = myTrans.root;
				for (int i = 0; i < root.childCount; i++)
				{
					Transform child = root.GetChild(i);
					if (child == parentRunning.parentRunning.transform)
					{
						continue;
					}
					t = child.Find("0_Running");
					if (null != t)
					{
						break;
					}
				}
			}
			if (null != t)
			{
				myTrans.parent = t;
			}
			
			// Removes one jump permission: canJump.y if it is 1, otherwise canJumpAnimal, which
			// GuiderMgr's step 3 requires.
			if (1 == canJump.y)
			{
				canJump.y = 0;
			}
			else
			{
				canJumpAnimal = false;
			}
		}
	}
}
