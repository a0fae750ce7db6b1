/*
 * Declares an empty Message subclass that carries no data of its own.
 */
using UnityEngine;

namespace SollaVik.Loading
{
    public class NLoadPersistentComplete : Message
    {
    }
}
