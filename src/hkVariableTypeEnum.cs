/*
 * Declares a variable type enumeration whose only member is Unpinned.
 */
namespace LanroRen {
    public enum hkVariableTypeEnum {
        Unpinned
    }
}
