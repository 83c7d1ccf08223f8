/*
 * Empty subclass of the marker base, marked obsolete in favour of a rectangular VuMark.
 */
using System;
using UnityEngine;

namespace Vuforia
{
    [Obsolete("This class is deprecated. The same functionality is provided by using a rectangular VuMark.")]
    public class MarkerBehaviour : MarkerAbstractBehaviour
    {
    }
}
