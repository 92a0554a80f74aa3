using UnityEngine;

/// <summary>
/// The rolling ground: a cylinder of radius round this transform's X axis. It rolls at
/// currentSpeed all the time (before a run and in the guides too), so what lies on it moves
/// toward -z, toward the cat.
/// </summary>
public class RunPlane : MonoBehaviour
{
    private static RunPlane me;
    public static RunPlane Me { get { return me; } }

    public float radius = 100;
    // Degrees of roll per unit of distance.
    public float wFactor;
    public float trackWidth = 2.4f;
    public GameObject[] grounds;
    public float currentSpeed;
    public float currentDis;
    // The forest set lets the ground tint.
    public bool canChangeColor;

    float baseSpeed;
    float boostTime;

    void Awake()
    {
        me = this;
        wFactor = 180f / (Mathf.PI * radius);
    }

    public void Reset()
    {
        currentDis = 0;
        ChangeSpeed(CatInfoMgr.Me.speed, 0, 0);
    }

    /// <summary>
    /// baseSpeed + add for duration seconds, then baseSpeed; duration 0 gives baseSpeed at once.
    /// </summary>
    public void ChangeSpeed(float baseSpeed, float add, float duration)
    {
        this.baseSpeed = baseSpeed;
        boostTime = duration;
        currentSpeed = duration > 0 ? baseSpeed + add : baseSpeed;
    }

    void Update()
    {
        // A boost that runs out ends the speed-up view too.
        if (boostTime > 0 && (boostTime -= Time.deltaTime) <= 0)
        {
            currentSpeed = baseSpeed;
            GameMgr.Me.SpdDownView();
        }
        currentDis += currentSpeed * Time.deltaTime;
        transform.Rotate(-currentSpeed * wFactor * Time.deltaTime, 0, 0);
    }
}
