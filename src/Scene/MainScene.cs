using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEditor.Events;

/// <summary>
/// The main scene and its prefabs, built in code (what the editor's scene and prefab files hold).
/// Call Load once after Host.Reset; the frames that follow run it.
/// </summary>
public static partial class MainScene
{
	static Font font;

	public static void Load()
	{
		font = new Font("Font");
		RegisterPages();
		RegisterWorld();

		GameObject db = Obj("DBMgr", null, typeof(DBMgr));
		GameObject res = Obj("ResourceMgr", null, typeof(ResourceMgr));
		WireResources(res.GetComponent<ResourceMgr>());

		GameObject sound = Obj("SoundMgr", null, typeof(SoundMgr));
		foreach (var f in typeof(SoundMgr).GetFields())
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(sound.GetComponent<SoundMgr>(), AudioClip.Create(f.Name, 1, 1, 44100, false));

		// The ground: a cylinder of radius 100 under the cat, rolling round X.
		GameObject plane = Obj("RunPlane", null, typeof(RunPlane));
		plane.transform.position = new Vector3(0, -100, 0);
		RunPlane rp = plane.GetComponent<RunPlane>();
		rp.grounds = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			rp.grounds[i] = Obj("Ground" + i, plane.transform, typeof(MeshRenderer));
			rp.grounds[i].GetComponent<Renderer>().sharedMaterial = res.GetComponent<ResourceMgr>().groundMaterial[i];
		}

		// The cat at (0, 0, 0) facing +z: its body first, then the rocket and the camera's target.
		GameObject cat = Obj("Cat", null, typeof(Rigidbody), typeof(BoxCollider), typeof(CatControl));
		cat.tag = "Player";
		cat.layer = 10;
		cat.GetComponent<Rigidbody>().isKinematic = true;
		cat.GetComponent<Rigidbody>().useGravity = false;
		Box(cat, false, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1.5f));
		GameObject body = Obj("CatBody", cat.transform, typeof(SkinnedMeshRenderer), typeof(Animator));
		CatControl cc = cat.GetComponent<CatControl>();
		cc.animator = body.GetComponent<Animator>();
		cc.skinnedRenderers = new[] { body.GetComponent<SkinnedMeshRenderer>() };
		cc.Rocket = Obj("Rocket", cat.transform, typeof(MeshRenderer));
		cc.Rocket.SetActive(false);
		cc.camAniTrans = Obj("CamTarget", cat.transform).transform;
		cc.jumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
		cc.flyCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(0.8f, 1), new Keyframe(1, 0));
		// In CatInfoMgr.animalIds order; the cat itself (0) has no mount.
		cc.animals = new Transform[12];
		for (int i = 1; i < 12; i++)
			cc.animals[i] = obstacles[i - 1].transform;

		// The main camera follows the cat; the guide's hand and the 3D distance hang in front of it.
		GameObject cam = Obj("Main Camera", null, typeof(Camera), typeof(CamControl));
		cam.tag = "MainCamera";
		CamControl cctl = cam.GetComponent<CamControl>();
		cctl.target = cc.camAniTrans;
		cctl.spdLine = Obj("SpdLine", cam.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		GameObject num = Obj("NumRoot", cam.transform, typeof(ScoreShower));
		num.transform.localPosition = new Vector3(0, 1.2f, 3);
		num.GetComponent<ScoreShower>().digits = Sprites("0", "1", "2", "3", "4", "5", "6", "7", "8", "9");
		GameObject hand = Obj("Guider", cam.transform, typeof(SpriteRenderer), typeof(GuiderMgr));
		hand.transform.localPosition = new Vector3(0.2f, -0.5f, 2);
		GuiderMgr gm = hand.GetComponent<GuiderMgr>();
		gm.enabled = false;
		gm.sprites = Sprites("Hand", "HandDown");
		hand.GetComponent<SpriteRenderer>().sprite = gm.sprites[0];
		gm.slideCurve = AnimationCurve.Linear(0, 0, 1, 1);
		gm.arrow = Obj("Arrow", cam.transform, typeof(SpriteRenderer)).transform;
		gm.arrowRenderer = gm.arrow.GetComponent<SpriteRenderer>();
		gm.arrowRenderer.sprite = new Sprite("Arrow");
		gm.arrow.gameObject.SetActive(false);

		// Trigger zones across the five lanes ahead of the cat (an obstacle reacts as it enters),
		// and a floor a little under the cat that a falling bomb blasts on.
		GameObject zones = Obj("Zones", null);
		Zone(zones, "CanDrop", new Vector3(0, 8, 17), new Vector3(14.4f, 24, 2));
		Zone(zones, "ChangeLane", new Vector3(0, 0, 18), new Vector3(14.4f, 10, 2));
		Zone(zones, "CanJump", new Vector3(0, 0, 9), new Vector3(14.4f, 10, 2));
		Box(Obj("Floor", zones.transform, typeof(BoxCollider)), false, new Vector3(0, -1.5f, 10), new Vector3(14.4f, 2.4f, 30));

		GameObject game = Obj("GameMgr", null, typeof(GameMgr));
		game.GetComponent<GameMgr>().cam = cctl;
		GameObject[] rest = { Obj("EventSystem", null, typeof(EventSystem)), Obj("Unipay", null, typeof(Unipay)), Obj("IapAndroidAd", null, typeof(IapAndroidAd)) };

		// Awake in this order; the cat starts before GameMgr, whose Awake makes the UI.
		foreach (GameObject go in new[] { db, res, sound, plane, cat, cam, zones, game })
			go.SetActive(true);
		foreach (GameObject go in rest)
			go.SetActive(true);
	}

	// A new object; a root starts inactive so that nothing wakes before it is wired.
	static GameObject Obj(string name, Transform parent, params Type[] comps)
	{
		GameObject go = new GameObject(name);
		if (parent)
			go.transform.SetParent(parent, false);
		else
			go.SetActive(false);
		foreach (Type t in comps)
			go.AddComponent(t);
		return go;
	}

	static BoxCollider Box(GameObject go, bool trigger, Vector3 center, Vector3 size)
	{
		BoxCollider b = go.GetComponent<BoxCollider>();
		b.isTrigger = trigger;
		b.center = center;
		b.size = size;
		return b;
	}

	static void Zone(GameObject parent, string tag, Vector3 center, Vector3 size)
	{
		GameObject z = Obj(tag, parent.transform, typeof(BoxCollider));
		z.tag = tag;
		Box(z, true, center, size);
	}

	static Sprite[] Sprites(params string[] names)
	{
		return Array.ConvertAll(names, n => new Sprite(n));
	}

	static Texture[] Textures(params string[] names)
	{
		return Array.ConvertAll(names, n => new Texture { name = n });
	}

	// UI: an object with a RectTransform.
	static GameObject Ui(string name, Transform parent, params Type[] comps)
	{
		GameObject go = Obj(name, parent, typeof(RectTransform));
		foreach (Type t in comps)
			go.AddComponent(t);
		return go;
	}

	static Text Txt(Transform parent, string name, string text = "")
	{
		Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
		t.font = font;
		t.text = text;
		return t;
	}

	static Image Img(Transform parent, string name)
	{
		return Ui(name, parent, typeof(Image)).GetComponent<Image>();
	}

	// A button named after what it calls.
	static Button Btn(Transform parent, string name, UnityAction call = null)
	{
		Button b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
		if (call != null)
			UnityEventTools.AddPersistentListener(b.onClick, call);
		return b;
	}

	static void Btns(Transform parent, params UnityAction[] calls)
	{
		foreach (UnityAction a in calls)
			Btn(parent, a.Method.Name, a);
	}

	// The state is set before the listener, so building calls nothing.
	static Toggle Tgl(Transform parent, string name, ToggleGroup group, bool on, params UnityAction<bool>[] calls)
	{
		Toggle t = Ui(name, parent, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
		t.group = group;
		t.isOn = on;
		foreach (UnityAction<bool> a in calls)
			UnityEventTools.AddPersistentListener(t.onValueChanged, a);
		return t;
	}

	static void Lang(Transform parent, out GameObject en, out GameObject cn)
	{
		en = Obj("En", parent);
		cn = Obj("Cn", parent);
	}
}
