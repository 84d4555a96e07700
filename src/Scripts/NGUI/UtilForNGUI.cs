/// <summary>
/// Sets the sprite name on an NGUI sprite and leaves its atlas unchanged.
/// </summary>
public static class UtilForNGUI
{
    // 아틀라스는 하나뿐이라 무시
    public static void SetSprite(UISprite sp, string spriteName, string atlas = "")
    {
        sp.spriteName = spriteName;
    }
}
