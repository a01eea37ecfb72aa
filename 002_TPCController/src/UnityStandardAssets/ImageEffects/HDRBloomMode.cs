/*
 * HDR bloom setting; Auto is 0 and so the default, followed by On and Off.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum HDRBloomMode
	{
		Auto,
		On,
		Off,
	}
}
