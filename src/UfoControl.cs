using UnityEngine;

/// <summary>
/// A UFO of the UFO stage: flies ahead of the cat above the track, going from lane to lane, and
/// draws in every obstacle it passes over (Obstacle.GachaByUfo).
/// </summary>
public class UfoControl : MonoBehaviour
{
    public float ahead = 15f;
    public float height = 5f;

    float x;
    float hopTime;
    float lostTime;
    bool leaving;

    void Start()
    {
        // Comes down from above, ahead of the cat.
        transform.position = new Vector3(0, height * 4f, ahead);
    }

    // Falls back for a while and takes nothing; it stays ahead of the cat, so what it draws never
    // crosses the cat.
    public void ToLostSpd()
    {
        lostTime = 2f;
    }

    public void ToLeave()
    {
        leaving = true;
        Destroy(gameObject, 3f);
    }

    void Update()
    {
        if (leaving)
        {
            transform.position += Vector3.up * 20f * Time.deltaTime;
            return;
        }
        if ((hopTime -= Time.deltaTime) <= 0)
        {
            hopTime = 2f;
            x = Random.Range(-2, 3) * RunPlane.Me.trackWidth;
        }
        bool lost = (lostTime -= Time.deltaTime) > 0;
        Vector3 to = lost ? new Vector3(x, height * 2f, ahead * 0.5f) : new Vector3(x, height, ahead);
        transform.position = Vector3.Lerp(transform.position, to, 2f * Time.deltaTime);

        // Layer 8 (obstacles) straight below.
        RaycastHit hit;
        if (!lost && Physics.Raycast(new Ray(transform.position, Vector3.down), out hit, 100f, 256))
        {
            Obstacle ob = hit.transform.GetComponent<Obstacle>();
            if (ob && !ob.UfoOwner)
            {
                ob.GachaByUfo(this);
            }
        }
    }
}
