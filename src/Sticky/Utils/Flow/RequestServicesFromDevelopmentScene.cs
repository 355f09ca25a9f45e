/*
 * A Unity component class that declares no members of its own.
 */
using UnityEngine;
using Sticky.Utils.Services;

namespace Sticky.Utils.Flow
{
    public class RequestServicesFromDevelopmentScene : MonoBehaviour
    {
    }
}
