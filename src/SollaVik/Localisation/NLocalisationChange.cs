/*
 * Declares an empty Message subclass that carries no data of its own.
 */
using UnityEngine;

namespace SollaVik.Localisation
{
    public class NLocalisationChange : Message
    {
    }
}
