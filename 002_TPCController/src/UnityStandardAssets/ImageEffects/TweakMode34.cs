/*
 * Two tweak levels; Basic is 0 and so the default.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum TweakMode34 
	{
		Basic,
		Complex,
	}
}
