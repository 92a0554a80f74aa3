using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The scene's pool of level tables (DBMgr fills them), prefabs, materials and textures.
/// </summary>
public class ResourceMgr : MonoBehaviour
{
    private static ResourceMgr me;
    public static ResourceMgr Me { get { return me; } }

    public List<List<LevelInfo>> guiderLevelInfos = new List<List<LevelInfo>>();
    public List<List<LevelInfo>> easyLevelInfos = new List<List<LevelInfo>>();
    public List<List<LevelInfo>> normalLevelInfos = new List<List<LevelInfo>>();
    public List<List<LevelInfo>> hardLevelInfos = new List<List<LevelInfo>>();
    public List<List<LevelInfo>> crazeLevelInfos = new List<List<LevelInfo>>();
    public List<List<LevelInfo>> ufoLevelInfos = new List<List<LevelInfo>>();
    public List<List<LevelInfo>> easyBombLevelInfos = new List<List<LevelInfo>>();
    public List<List<LevelInfo>> normalBombLevelInfos = new List<List<LevelInfo>>();
    public List<List<LevelInfo>> hardBombLevelInfos = new List<List<LevelInfo>>();

    // Index = a level cell's value, name = an Animal id.
    public GameObject[] obstacles;
    public GameObject[] forests, crazeForests, ufoForests, bombForests;
    // Per forest: x, y the two ground textures, z = 1 lets the ground tint.
    public Vector3[] forestsTexIndex, crazeForestsTexIndex, ufoForestsTexIndex, bombForestsTexIndex;
    public Material[] groundMaterial;
    public Texture[] groundTexture;
    // Skins: 0 Dog, 1 YangTuo, 2 Monkey, 3 Pig, 4 Tiger, 5-7 the store's rabbit.
    public Texture[] textures;
    // 0 hit, 1 blast, 2 sparkle.
    public GameObject[] efx;
    // By GameItem code.
    public Sprite[] itemIcons;
    public GameObject Ufo;

    void Awake()
    {
        me = this;
    }
}
