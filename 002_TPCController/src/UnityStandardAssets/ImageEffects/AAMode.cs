/*
 * Lists the selectable anti-aliasing techniques, numbered from 0 in declaration order.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum AAMode 
	{
		FXAA2,
		FXAA3Console,
		FXAA1PresetA,
		FXAA1PresetB,
		NFAA,
		SSAA,
		DLAA,
	}
}
