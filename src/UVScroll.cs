/*
 * Scrolls a renderer's main texture each frame by adding the U and V speeds, scaled by frame time,
 * to its material's texture offset.
 */
using UnityEngine;

public class UVScroll : MonoBehaviour {
    public float UScrollSpeed;
    public float VScrollSpeed;
    
	// Use this for initialization
	void Awake () {
    }
	
	// Update is called once per frame
	void  Update () {
        Vector2 offsetValue = new Vector2(gameObject.GetComponent<Renderer>().material.mainTextureOffset.x,
                                          gameObject.GetComponent<Renderer>().material.mainTextureOffset.y);
        offsetValue.x += UScrollSpeed * Time.deltaTime;
        offsetValue.y += VScrollSpeed * Time.deltaTime;
        // Wrapping by 10 keeps the offset from growing without bound. With a repeating texture, a
        // whole-number shift leaves the image unchanged.
        if (offsetValue.x > 10f) {
            offsetValue.x -= 10f;
        }else if (offsetValue.x < -10f) {
            offsetValue.x += 10f;
        }
        if (offsetValue.y > 10f) {
            offsetValue.y -= 10f;
        }else if (offsetValue.y < -10f) {
            offsetValue.y += 10f;
        }
        gameObject.GetComponent<Renderer>().material.mainTextureOffset = offsetValue;
    }
}
