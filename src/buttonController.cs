using UnityEngine;

/// <summary>
/// Chapter and level select button: alphas of its background, lock and tick sprites, and the
/// colour of its inside sprite.
/// </summary>
public class buttonController : MonoBehaviour {
	
	public SpriteRenderer background;
	public SpriteRenderer lockSprite;
	public SpriteRenderer tickSprite;
	public SpriteRenderer insideSprite;
	
	public void ButtonAlpha(float alpha) {
		SetAlpha(background, alpha);
	}
	
	public void LockAlpha(float alpha) {
		SetAlpha(lockSprite, alpha);
	}
	
	public void TickAlpha(float alpha) {
		SetAlpha(tickSprite, alpha);
	}
	
	public void InsideColour(Color colour) {
		insideSprite.color = colour;
	}
	
	public void SetAlpha(SpriteRenderer sprite, float alpha) {
		Color tempColour = sprite.color;
		tempColour.a = alpha;
		sprite.color = tempColour;
	}
}
