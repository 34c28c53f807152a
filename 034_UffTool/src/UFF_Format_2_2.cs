/*
 * Defines enums for map direction and kind, parameter type ids and the result of adding to a
 * section. All of them are numbered implicitly from zero in declaration order.
 */
namespace UffTool
{
    public enum MapDirection
    {
        input,
        output
    }

    public enum MapType
    {
        value,
        value_pointer,
        bit_pointer,
        Unknown
    }

    public enum eParameterTypeIds
    {
        virtual_real,
        virtual_real_with_16_bit_ext_scale_factors,
        virtual_real_with_common_attrib,
        general_int,
        general_int_with_common_attrib,
        packed_bool,
        value_p,
        bit_p,
        raw_32_bit,
        raw_16_bit,
        floating_p,
        floating_p_with_common_attrib,
        general_int_16_bit,
        general_int_16_bit_with_common_attrib
    }

    /// <summary>
    /// Ok is 0, so a default eUffSecRetVal equals Ok.
    /// </summary>
    public enum eUffSecRetVal
    {
        Ok,
        SectionFull,
        incorrect_flag_section_type
    }
}
