/*
 * Empty subclass that adds no behaviour to the smart-terrain tracker base.
 */
using UnityEngine;

namespace Vuforia
{
    public class SmartTerrainTrackerBehaviour : SmartTerrainTrackerAbstractBehaviour
    {
    }
}
