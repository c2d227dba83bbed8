/*
 * Lists the value kinds an editor field can take: int, Vector3, float or string list.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 属性在编辑器中的类型
    /// </summary>
    public enum EnumPropertyType
    {
        e_Pt_Int,
        e_Pt_Vector3,
        e_Pt_Float,
        e_Pt_StringList,
    }
}
