/*
 * Declares the float variable node type, adding no members of its own.
 */
namespace LanroRen {
    public class hkFloatVariable : hkBaseNode {
    }
}
