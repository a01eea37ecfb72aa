/*
 * Names two kinds of light probe volume, Fixed and Float.
 */
using UnityEngine;

namespace SimpleLightProbePlacer
{
    public enum LightProbeVolumeType
    {
        Fixed = 0,
        Float
    }

}
