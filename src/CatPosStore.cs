using UnityEngine;

/// <summary>
/// Where the cat sits on a rideable animal.
/// </summary>
public class CatPosStore : MonoBehaviour
{
    public Transform catPos;
}
