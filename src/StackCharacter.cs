/*
 * A character asset, creatable from the asset menu, that adds the top, side, background and shop
 * textures for a tower skin.
 */
using JalreTo;
using UnityEngine;

[CreateAssetMenu]
public class StackCharacter : JalreTo.Character
{
    public Texture TopLeftTexture;
    public Texture TopRightTexture;

    public Texture SideLeftTexture;
    public Texture SideRightTexture;

    public Texture Background;
    public Texture shopBackground;
}
