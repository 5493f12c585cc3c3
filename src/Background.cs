/*
 * On reset, shows the current character's background texture, falling back to default_background
 * when the character has none.
 */
using UnityEngine;

public class Background : MonoBehaviour {
    public static Background instance;
    public Renderer background_renderer;

    public Texture default_background;

    void Awake() {
        instance = this;
    }

	public void OnReset() {
		if (GameManager.instance.currentChar.Background != null) {
			background_renderer.material.mainTexture = GameManager.instance.currentChar.Background;
		} else {
			background_renderer.material.mainTexture = default_background;
		}
	}
}
