/*
 * Empty subclass that adds no behaviour to the word base class.
 */
using UnityEngine;

namespace Vuforia
{
    public class WordBehaviour : WordAbstractBehaviour
    {
    }
}
