/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sticky.Utils
{
    public class UIAudioEventSender : MonoBehaviour
    {
    }
}
