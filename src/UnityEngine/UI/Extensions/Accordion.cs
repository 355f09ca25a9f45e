/*
 * Holds an accordion group's settings: a transition mode, either Instant or Tween, and a
 * transition duration that defaults to 0.30. Its required components supply a vertical layout,
 * content-size fitting and a toggle group.
 */
namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/Accordion/Accordion Group")]
    [RequireComponent(typeof (VerticalLayoutGroup))]
    [RequireComponent (typeof (ContentSizeFitter))]
    [RequireComponent(typeof (ToggleGroup))]
    public class Accordion : MonoBehaviour
    {
      public enum Transition { Instant, Tween, }
      [SerializeField] private Transition m_Transition;
      [SerializeField] private float m_TransitionDuration = 0.30f;
      public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
      public float transitionDuration { get { return m_TransitionDuration; } set { m_TransitionDuration = value; } }
    }
}
