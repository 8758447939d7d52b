// Stand-in for the ProgressBar package's radial progress bar: a value from 0 to 100.
using UnityEngine;

namespace ProgressBar
{
    public class ProgressRadialBehaviour : MonoBehaviour
    {
        public float Value { get; set; }
    }
}
