/*
 * Builds the 3D prefabs in code, registers each under a Resources path and then hands the same
 * objects to ResourceMgr. RegisterWorld has to run before WireResources, which only copies the
 * static arrays it fills. Load also reads obstacles[i - 1] for the cat's mounts, so it must run
 * before that too. Load keeps this order by calling RegisterWorld first.
 */
using System;
using UnityEngine;

/// <summary>
/// The 3D prefabs: obstacles (the rideable animals among them), forest sets, effects, the UFO.
/// </summary>
public static partial class MainScene
{
	// ResourceMgr.obstacles order: the index is a level cell's value.
	static readonly string[] obstacleIds = { "Dog", "DiShu", "YangTuo", "Rabbit", "Monkey", "HouSaiLei", "Pig", "Panda", "Niu", "Hippo", "Tiger", "Fish_Jump", "Star", "SpeedUp", null, null, null, null, "ZhaDan" };

	static GameObject[] obstacles;
	static GameObject[][] forests;
	static GameObject[] efx;
	static GameObject ufo;

	static void RegisterWorld()
	{
		// The null ids leave null slots 14 to 17, so every later id keeps its position as a level
		// cell value; ZhaDan stays at 18.
		obstacles = Array.ConvertAll(obstacleIds, id => id == null ? null : Obstacle(id));
		// Each of the five sets holds one forest. WireResources joins sets 0 and 1 into the
		// ordinary list and passes the other three on as they are.
		forests = new GameObject[5][];
		string[] sets = { "Forest0", "Forest1", "CrazeForest", "UfoForest", "BombForest" };
		for (int i = 0; i < sets.Length; i++)
			forests[i] = new[] { Forest(sets[i]) };
		// In ResourceMgr.efx order: 0 hit, 1 blast, 2 sparkle.
		efx = Array.ConvertAll(new[] { "Hit", "Blast", "Sparkle" }, n => Prefab("Prefabs/Efx/" + n, Obj(n, null, typeof(ParticleSystem))));
		ufo = Prefab("Prefabs/Ufo", Obj("Ufo", null, typeof(UfoControl), typeof(MeshRenderer)));
	}

	static void WireResources(ResourceMgr r)
	{
		r.obstacles = obstacles;
		r.forests = new[] { forests[0][0], forests[1][0] };
		r.crazeForests = forests[2];
		r.ufoForests = forests[3];
		r.bombForests = forests[4];
		// Ground textures 0 and 1 by turns, 2 for the stages; the craze ground tints.
		r.forestsTexIndex = new[] { new Vector3(0, 1, 0), new Vector3(1, 0, 0) };
		r.crazeForestsTexIndex = new[] { new Vector3(2, 2, 1) };
		r.ufoForestsTexIndex = new[] { new Vector3(2, 0, 0) };
		r.bombForestsTexIndex = new[] { new Vector3(1, 2, 0) };
		r.groundMaterial = new[] { new Material("Ground0"), new Material("Ground1") };
		// The x and y of the tex-index vectors above pick from these: 0 Grass, 1 Sand, 2 Stage.
		r.groundTexture = Textures("Grass", "Sand", "Stage");
		r.textures = Textures("DogSkin", "YangTuoSkin", "MonkeySkin", "PigSkin", "TigerSkin", "RabbitSkin1", "RabbitSkin2", "RabbitSkin");
		r.efx = efx;
		// Indexed by GameItem code, so an in-run slot's index + 1 gives its icon; slot 0 is
		// Invincible at 1.
		r.itemIcons = Sprites("Fish", "Invincible", "Magnet", "Fly", "Sprint");
		r.Ufo = ufo;
	}

	static GameObject Prefab(string path, GameObject go)
	{
		// Returns the registered object itself, so the array entry and the registered prefab are
		// one object.
		Resources.Register(path, go);
		return go;
	}

	// Rigidbody (ObstacleMgr sets its gravity), box, the model first (renderer and animator);
	// animals have a hidden crosshair and a seat, the bomb a hidden model and shadow.
	static GameObject Obstacle(string id)
	{
		Type kind = id == "Monkey" ? typeof(Monkey) : id == "Hippo" ? typeof(Hippo) : typeof(Obstacle);
		GameObject go = Obj(id, null, typeof(Rigidbody), typeof(BoxCollider), kind);
		// Layer 8 is the one UfoControl's ray mask 256 (1 << 8) looks for.
		go.layer = 8;
		go.GetComponent<Rigidbody>().useGravity = false;
		GameObject model = Obj(id, go.transform, typeof(MeshRenderer), typeof(Animator));
		int index = Array.IndexOf(obstacleIds, id);
		// Ids before ConfigMgr.animalCt are the rideable animals.
		if (index < ConfigMgr.animalCt)
		{
			// A solid box, unlike the triggers below; Niu's is larger at 2.6 by 1.6 by 2.
			Box(go, false, new Vector3(0, 0.6f, 0), id == "Niu" ? new Vector3(2.6f, 1.6f, 2) : new Vector3(1.2f, 1.2f, 1.6f));
			GameObject aim = Obj("ZhunXing", go.transform, typeof(SpriteRenderer));
			aim.transform.localPosition = new Vector3(0, 2, 0);
			aim.GetComponent<SpriteRenderer>().sprite = new Sprite("ZhunXing");
			aim.SetActive(false);
			Transform seat = Obj("CatPos", go.transform).transform;
			seat.localPosition = new Vector3(0, 1.2f, 0);
			// The seat sits 1.2 up and is turned 180 degrees round y; CatPosStore gives the cat
			// this spot.
			seat.localRotation = Quaternion.Euler(0, 180, 0);
			go.AddComponent<CatPosStore>().catPos = seat;
		}
		else if (id == "ZhaDan")
		{
			Box(go, true, new Vector3(0, 0.6f, 0), new Vector3(1.2f, 1.2f, 1.2f));
			// The model and the shadow start switched off.
			model.GetComponent<Renderer>().enabled = false;
			Obj("Shadow", go.transform, typeof(Projector)).GetComponent<Projector>().enabled = false;
		}
		else
		{
			Box(go, true, new Vector3(0, 0.5f, 0), new Vector3(0.8f, 0.8f, 0.8f));
		}
		return Prefab("Prefabs/Obstacles/" + id, go);
	}

	// Leaf pieces by z (0..100): fences (LiBa) at lane 3 either side, trees beyond them.
	static GameObject Forest(string name)
	{
		GameObject f = Obj(name, null);
		// Five rows at z 0, 25, 50, 75 and 100, with one piece on each side, make ten pieces. Rows
		// at 0, 50 and 100 are fences at x ±3, and rows at 25 and 75 are trees at x ±10.
		for (int z = 0; z <= 100; z += 25)
			for (int side = -1; side <= 1; side += 2)
			{
				bool fence = z % 50 == 0;
				GameObject piece = Obj(fence ? "Fence" : "Tree", f.transform, typeof(MeshRenderer));
				piece.transform.localPosition = new Vector3(side * (fence ? 3 : 10), 0, z);
				if (fence)
					piece.tag = "LiBa";
			}
		return Prefab("Prefabs/Forests/" + name, f);
	}
}
