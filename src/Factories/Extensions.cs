/*
 * Creates a new T through its parameterless constructor and copies each public property value from
 * the source onto the property of T with the same name. Names are matched exactly and
 * case-sensitively.
 */
using System;
using System.Linq;
using System.Reflection;

namespace VALSANEX.CheckIn.Factories
{
    public static class Extensions
    {
        public static T Build<T>(this object source)
        {
            var target = Activator.CreateInstance<T>();

            var sourceProperties = source.GetType().GetTypeInfo().GetProperties();
            var targetProperties = target.GetType().GetTypeInfo().GetProperties();

            foreach (var sourceProperty in sourceProperties)
            {
                // Source properties with no same-named target are skipped, and unmatched target
                // properties keep their constructor defaults. A matched pair whose types do not
                // fit makes SetValue throw.
                var targetProperty = targetProperties.FirstOrDefault(item => item.Name == sourceProperty.Name);

                if (targetProperty != null)
                {
                    targetProperty.SetValue(target, sourceProperty.GetValue(source));
                }
            }

            return target;
        }
    }
}
