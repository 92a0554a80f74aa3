using UnityEngine;
using System.Collections;

public class UvAni : MonoBehaviour {

    
    public MeshRenderer meshRenderer;
    private float xOffset;
    
    // Use this for initialization
    void Awake () {
        xOffset = 0;
        StartCoroutine(xMove());
	}

    IEnumerator xMove()
    {
        while (true)
        {
            xOffset += Time.deltaTime;
            if(xOffset > 1.0f)
            {
                xOffset--;
            }
            meshRenderer.material.mainTextureOffset = new Vector2(0,-xOffset);
            yield return null;
        }
    }
}
