/*
 * Marks a property with the name and EnumPropertyType an editor shows for it. Both are set once by
 * the constructor and are only read after that.
 */
using System;

namespace JALMEDEX
{
    /// <summary>
    /// 属性在编辑器中的名字与类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EditorPropertyAttribute : Attribute
    {
        private string m_name;
        private EnumPropertyType m_type;

        public string att_name { get { return m_name; } }

        public EnumPropertyType att_type { get { return m_type; } }

        public EditorPropertyAttribute(string name, EnumPropertyType type)
        {
            m_name = name;
            m_type = type;
        }
    }
}
