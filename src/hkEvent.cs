/*
 * Declares the event node type, which adds no members to hkBaseNode.
 */
namespace LanroRen {
    public class hkEvent : hkBaseNode {
    }
}
