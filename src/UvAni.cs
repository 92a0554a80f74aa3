/*
 * Scrolls the main texture of meshRenderer vertically at one unit per second, forever.
 */
using UnityEngine;
using System.Collections;

public class UvAni : MonoBehaviour {

    
    public MeshRenderer meshRenderer;
    private float yOffset;
    
    // Use this for initialization
    void Awake () {
        yOffset = 0;
        StartCoroutine(yMove());
	}

    IEnumerator yMove()
    {
        while (true)
        {
            yOffset += Time.deltaTime;
            // Subtracting 1 keeps the offset between 0 and 1, so it never grows without bound.
            if(yOffset > 1.0f)
            {
                yOffset--;
            }
            meshRenderer.material.mainTextureOffset = new Vector2(0,-yOffset);
            yield return null;
        }
    }
}
