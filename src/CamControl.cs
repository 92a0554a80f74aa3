using UnityEngine;

/// <summary>
/// The main camera: behind and above target, pitched by angleY (negative looks down), distance
/// away, with fov; it follows the cat's lane.
/// </summary>
public class CamControl : MonoBehaviour
{
    // The cat's camAniTrans.
    public Transform target;
    public float angleY = -15f;
    public float distance = 2.7f;
    public float fov = 120f;
    public ParticleSystem spdLine;

    Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    void LateUpdate()
    {
        if (!target)
            return;
        Quaternion q = Quaternion.Euler(-angleY, 0, 0);
        transform.rotation = q;
        transform.position = target.position - q * Vector3.forward * distance;
        cam.fieldOfView = fov;
    }
}
