/*
 * A FlowEvent subclass with no members, identified by its type.
 */
using Sticky.Utils.Flow;

namespace WeaveUI
{
    public class LogoutEvent : FlowEvent { }
}
