/*
 * Kinds of bit pointer. Undefined is 0 and is the default, and the rest count up from 1 in
 * declared order, so inserting a member renumbers every later one.
 */
namespace Core.Lib.BaseClass
{
    public enum BitPointerType
    {
        Undefined = 0,
        BitPointer,
        BooleanType,
        ConstantType,
        ApplicationPointer,
        ParameterPointer,
        DatasetPointer,
        SelectionListItem,
        GroupValuePointer,
        IndexDatatypePointer,
        AdaptiveProgramPointer
    }
}
