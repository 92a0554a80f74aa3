/*
 * Animates a guide sprite that shows one of three moves, either as a tap (clickMode) or as a swipe
 * with a stretching arrow, then performs that move on CatControl.Instance. OnEnable resets the
 * guide and starts MyUpdate for step 1. Each later step starts only when Next is called, which
 * moves step 1→2→3→1 and starts MyUpdate again. Steps 1 and 2 slide the guide sideways and then
 * call Turn. Step 3 waits until the animal field holds a jumpable animal and then calls IsJump.
 */
using UnityEngine;
using System.Collections;

public class GuiderMgr : MonoBehaviour
{
	/// <summary>
	/// Awake sets this, so it refers to the most recently awakened instance.
	/// </summary>
	private static GuiderMgr me;
	public static GuiderMgr Me { get { return me; } }

	public Sprite[] sprites;
	public Obstacle animal;
	public AnimationCurve slideCurve;
	public Transform arrow;
	public SpriteRenderer arrowRenderer;
	private SpriteRenderer sr;
	private Transform myTrans;
	private Vector3 pos;
	/// <summary>
	/// Current step, from 1 to 3. Next wraps any value past 3 back to 1.
	/// </summary>
	private int step = 1;

	private void Awake()
	{
		me = this;
		myTrans = transform;
		sr = GetComponent<SpriteRenderer>();
		// The position set in the scene, restored on every OnEnable.
		pos = myTrans.localPosition;
	}
	
	private void OnEnable()
	{
		sr.color = Color.white;
		step = 1;
		myTrans.localPosition = pos;
		StartCoroutine(MyUpdate());
	}
	
	IEnumerator MyUpdate()
	{
		yield return new WaitForSeconds(0.5f);
		WaitForSeconds wfs = new WaitForSeconds(0.2f);
		float margin = 0;

		switch (step)
		{
			case 1:
				margin = -0.8f;
				break;
			case 2:
				margin = 1.2f;
				break;
			case 3:
				margin = 0.2f;
				break;
		}
		
		if (step == 3)
		{
			// The field is cleared every frame below, so only an Obstacle assigned from outside
			// during the yielded frame is tested. It must be an Animal with canJumpAnimal set.
			animal = null;
			while (true)
			{
				if (null != animal && ObstacleType.Animal == animal.type && animal.canJumpAnimal)
					break;
				animal = null;
				yield return null;
			}
			CatControl.Instance.IsJump(animal.GetComponent<Rigidbody>());
			if (CatControl.Instance.clickMode)
			{
				arrow.gameObject.SetActive(false);
				myTrans.localPosition = new Vector3(margin, 0, 2);
				sr.sprite = sprites[1];
				yield return wfs;
				sr.sprite = sprites[0];
			}
			else
			{
				arrow.gameObject.SetActive(true);
				arrow.localPosition = new Vector3(0.6f, -1.7f, 2);
				arrow.localEulerAngles = new Vector3(0, 0, 90);
				arrowRenderer.color = Color.white;
				sr.sprite = sprites[1];
				
				// Swipe demo for the jump: over 0.2 seconds the guide rises from y -1 to 0 at x
				// 0.8, while the arrow, turned 90 degrees, grows in x by the curve's rate.
				Vector3 v3 = new Vector3(0.8f, -1, 2);
				Vector3 _v3 = v3 + new Vector3(0, 1, 0);
				float myTime = 0;
				float useTime = 0.2f;
				while (myTime < useTime)
				{
					myTime += Time.deltaTime;
					float rate = slideCurve.Evaluate (myTime / useTime);
					myTrans.localPosition = Vector3.Lerp (v3, _v3, rate);
					arrow.localScale = new Vector3 (rate, 0.5f, 1f);
					yield return null;
				}
				sr.sprite = sprites[0];
				StartCoroutine(ArrowHideAni());
			}
		}
		
		else
		{
			if (CatControl.Instance.clickMode)
			{
				arrow.gameObject.SetActive(false);
				myTrans.localPosition = new Vector3(margin, 0, 2);
				yield return wfs;
				sr.sprite = sprites[1];
				yield return wfs;
				sr.sprite = sprites[0];
			}
			else
			{
				myTrans.localPosition = new Vector3(0.2f, 0, 2);
				arrow.gameObject.SetActive(true);
				arrowRenderer.color = Color.white;
				arrow.localPosition = myTrans.localPosition;
				// Step 1 (margin -0.8) turns the arrow 180 degrees and places it at (0.95, 0.25,
				// 2). Step 2 (margin 1.2) leaves it unturned at (-0.9, 0.2, 2). Both offsets are
				// taken from the guide's start x of 0.2.
				if (margin < 0)
				{
					arrow.localEulerAngles = new Vector3(0, 0, 180);
					arrow.localPosition += new Vector3(0.75f, 0.25f, 0f);
				}
				else
				{
					arrow.localEulerAngles = Vector3.zero;
					arrow.localPosition += new Vector3(-1.1f, 0.2f, 0f);
				}
				
				sr.sprite = sprites[1];
				
				Vector3 v3 = myTrans.localPosition;
				Vector3 _v3 = new Vector3(margin, v3.y, v3.z);
				float myTime = 0;
				float useTime = 0.2f;
				while (myTime < useTime)
				{
					myTime += Time.deltaTime;
					float rate = slideCurve.Evaluate (myTime / useTime);
					myTrans.localPosition = Vector3.Lerp (v3, _v3, rate);
					arrow.localScale = new Vector3 (rate, 0.5f, 1f);
					yield return null;
				}
				sr.sprite = sprites[0];
				StartCoroutine(ArrowHideAni());
			}
			// Passes true only for step 1, the one step whose margin is negative.
			CatControl.Instance.Turn(margin < 0);
		}
	}
	
	/// <summary>
	/// Fades the arrow's alpha from 1 to 0 over 0.5 seconds, after each swipe demo.
	/// </summary>
	IEnumerator ArrowHideAni()
	{
		float myTime = 0;
		float useTime = 0.5f;
		while (myTime < useTime)
		{
			myTime += Time.deltaTime;
			arrowRenderer.color = new Color (1, 1, 1, 1 - myTime / useTime);
			yield return null;
		}
	}
	
	public void Next()
	{
		step++;
		if (step > 3)
		{
			step = 1;
		}
		StartCoroutine(MyUpdate());
	}
	
	private void OnDisable()
	{
		arrow.gameObject.SetActive(false);
	}
}
