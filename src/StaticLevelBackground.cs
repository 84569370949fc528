/*
 * Shows the current level's background texture as a sprite on this object's SpriteRenderer.
 */
using UnityEngine;

public class StaticLevelBackground : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
    {
		Texture2D backgroundTex = PuzzleData.Instance.GetCurrentBackgroundTexture(false);
        // Pivot at bottom centre; at 204.8 pixels per unit a 2048-pixel-wide texture spans 10
        // units.
        Sprite sprite = Sprite.Create(backgroundTex, new Rect(0, 0, backgroundTex.width, backgroundTex.height), new Vector2(0.5f, 0), 204.8f);
        sprite.name = backgroundTex.name;
        GetComponent<SpriteRenderer>().sprite = sprite;
	}
}
