/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

namespace SollaVik.Helpers
{
    public class TimescaleCheater : MonoBehaviour
    {
    }
}
