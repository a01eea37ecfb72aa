/*
 * Two bloom blend modes, with Screen as 0 and Add as 1.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum BloomScreenBlendMode
	{
		Screen = 0,
		Add = 1,
	}
}
