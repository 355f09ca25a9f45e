/*
 * Exposes a read-only float weight for any item that carries one.
 */
using UnityEngine;

namespace SLinq
{
    public interface IWeighted {
        float Weight{get;}
    }
}
