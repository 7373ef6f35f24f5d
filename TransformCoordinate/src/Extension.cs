/*
 * Reads the Description attribute text of an enum member, used to turn a coordinate system into
 * its identifier, e.g. ETRSTM35FIN gives ETRS-TM35FIN.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace TransformCoordinate
{
    public static class Extension
    {
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            // GetName gives null for a value with no named member, so such a value returns null,
            // as does a member without the attribute.
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    DescriptionAttribute attr =
                           Attribute.GetCustomAttribute(field,
                             typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attr != null)
                    {
                        return attr.Description;
                    }
                }
            }
            return null;
        }
    }
}
