using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The distance in the 3D view: a row of digit children, each named after its digit.
/// </summary>
public class ScoreShower : MonoBehaviour
{
    // Sprites "0".."9".
    public Sprite[] digits;
    public float space = 0.3f;

    List<SpriteRenderer> rs = new List<SpriteRenderer>();
    string shown;
    bool ended;

    public void SetScore(float distance)
    {
        string s = ((int)distance).ToString();
        if (ended || s == shown)
            return;
        shown = s;
        for (int i = 0; i < s.Length || i < rs.Count; i++)
        {
            if (i == rs.Count)
            {
                GameObject go = new GameObject();
                go.layer = gameObject.layer;
                go.transform.SetParent(transform, false);
                rs.Add(go.AddComponent<SpriteRenderer>());
            }
            rs[i].gameObject.SetActive(i < s.Length);
            if (i < s.Length)
            {
                rs[i].gameObject.name = s[i].ToString();
                rs[i].sprite = digits[s[i] - '0'];
                rs[i].transform.localPosition = new Vector3((i - (s.Length - 1) * 0.5f) * space, 0, 0);
            }
        }
    }

    public void ScoreRest()
    {
        ended = false;
        SetScore(0);
    }

    // The run is over: the shown distance stays.
    public void PlayEnd()
    {
        ended = true;
    }
}
